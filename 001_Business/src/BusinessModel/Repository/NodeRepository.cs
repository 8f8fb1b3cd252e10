/*
 * Keeps NodeModel rows in the Node table of the local SQLite file, opening a fresh connection for
 * every public call through Open, which first makes the table if it is missing. Write and Read
 * share the Columns list, so parameter $pN and reader ordinal N always refer to the same column.
 * SaveToDatabase writes a whole list in one transaction and remembers each row it replaced in
 * _lastSaved, and RollBack restores exactly those rows. A failed save is published as a
 * TrackedMessage on the shared event aggregator and reported as false rather than thrown.
 */
using System.Collections.Generic;
using System.Linq;
using DAL;
using Infrastucture;
using Infrastucture.EventNames;
using Microsoft.Data.Sqlite;

namespace Business.BusinessModel.Repository
{
    /// <summary>
    /// 节点的本地存储 in the Node table of the local SQLite database.
    /// </summary>
    public class NodeRepository : BaseRepository<NodeModel>
    {
        /// <summary>
        /// The order here fixes both the $p0…$p8 values in Write and the ordinals 0…8 in Read;
        /// reordering one without the others swaps columns.
        /// </summary>
        private const string Columns = "Identifier, ParentIdentifier, MapIdentifier, ContentImageUrl, NodeImageUploaded, SourceImageID, ImageWidth, ImageHeight, ModifyTime";

        /// <summary>
        /// What the last SaveToDatabase replaced: each identifier with its row before, or null
        /// where the row was new.
        /// </summary>
        private Dictionary<string, NodeModel> _lastSaved = new Dictionary<string, NodeModel>();

        /// <summary>
        /// The methods below reach the database through SqliteHelper and do not consult this value.
        /// </summary>
        public NodeRepository(DatabaseType database) : base(database)
        {
        }

        private static SqliteConnection Open()
        {
            SqliteConnection connection = SqliteHelper.OpenConnection();
            // Running on every open means the first call of any method on a new database file
            // creates the table.
            SqliteHelper.Execute(connection, null, "CREATE TABLE IF NOT EXISTS Node (Identifier TEXT PRIMARY KEY, ParentIdentifier TEXT, MapIdentifier TEXT, ContentImageUrl TEXT, NodeImageUploaded INTEGER, SourceImageID TEXT, ImageWidth INTEGER, ImageHeight INTEGER, ModifyTime TEXT)");
            return connection;
        }

        private static void Write(SqliteConnection connection, SqliteTransaction transaction, NodeModel node)
        {
            // The primary key is Identifier, so an existing row is replaced whole; ImageSize.Key
            // goes to ImageWidth and Value to ImageHeight, and null text values are stored as NULL
            // by SqliteHelper.
            SqliteHelper.Execute(connection, transaction, "INSERT OR REPLACE INTO Node (" + Columns + ") VALUES ($p0, $p1, $p2, $p3, $p4, $p5, $p6, $p7, $p8)",
                node.Identifier, node.ParentIdentifier, node.MapIdentifier, node.ContentImageUrl, node.NodeImageUploaded, node.SourceImageID, node.ImageSize.Key, node.ImageSize.Value, node.ModifyTime);
        }

        private static List<NodeModel> Read(SqliteConnection connection, SqliteTransaction transaction, string where, params object[] values)
        {
            List<NodeModel> nodes = new List<NodeModel>();
            // where is appended after FROM Node: callers pass "" for every row, or a WHERE clause
            // whose values are named $p0, $p1, … in the order of values.
            using (SqliteCommand command = SqliteHelper.CreateCommand(connection, transaction, "SELECT " + Columns + " FROM Node " + where, values))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // The text columns that may hold NULL come back as null, and the width and
                    // height are rebuilt into the same Key/Value pair that Write split.
                    nodes.Add(new NodeModel
                    {
                        Identifier = reader.GetString(0),
                        ParentIdentifier = reader.IsDBNull(1) ? null : reader.GetString(1),
                        MapIdentifier = reader.IsDBNull(2) ? null : reader.GetString(2),
                        ContentImageUrl = reader.IsDBNull(3) ? null : reader.GetString(3),
                        NodeImageUploaded = reader.GetBoolean(4),
                        SourceImageID = reader.IsDBNull(5) ? null : reader.GetString(5),
                        ImageSize = new KeyValuePair<int, int>(reader.GetInt32(6), reader.GetInt32(7)),
                        ModifyTime = reader.IsDBNull(8) ? null : reader.GetString(8)
                    });
                }
            }
            return nodes;
        }

        public override void RollBack()
        {
            using (SqliteConnection connection = Open())
            using (SqliteTransaction transaction = connection.BeginTransaction())
            {
                // A null value means the last save created the row, so it is deleted; otherwise
                // the earlier row is written back, all inside one transaction.
                foreach (KeyValuePair<string, NodeModel> saved in _lastSaved)
                {
                    if (saved.Value == null)
                    {
                        SqliteHelper.Execute(connection, transaction, "DELETE FROM Node WHERE Identifier = $p0", saved.Key);
                    }
                    else
                    {
                        Write(connection, transaction, saved.Value);
                    }
                }
                transaction.Commit();
            }
            // Clearing the record makes a second RollBack do nothing; only the most recent save
            // can be taken back.
            _lastSaved = new Dictionary<string, NodeModel>();
        }

        public override bool SaveToDatabase(NodeModel obj)
        {
            // The single node goes through the list path, so it too replaces _lastSaved.
            return SaveToDatabase(new List<NodeModel> { obj });
        }

        /// <summary>
        /// Inserts or updates every node in one transaction.
        /// </summary>
        public override bool SaveToDatabase(List<NodeModel> list)
        {
            try
            {
                using (SqliteConnection connection = Open())
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    Dictionary<string, NodeModel> replaced = new Dictionary<string, NodeModel>();
                    foreach (NodeModel node in list)
                    {
                        // With a duplicate identifier only the first read counts: for a list
                        // [A(v1), A(v2)] over a stored A(v0), replaced keeps v0, while a later
                        // read in this transaction would see v1.
                        if (!replaced.ContainsKey(node.Identifier))
                        {
                            replaced.Add(node.Identifier, Read(connection, transaction, "WHERE Identifier = $p0", node.Identifier).FirstOrDefault());
                        }
                        Write(connection, transaction, node);
                    }
                    transaction.Commit();
                    // Set only after Commit, so a save that throws leaves the previous record for
                    // RollBack untouched.
                    _lastSaved = replaced;
                }
                return true;
            }
            catch (SqliteException ex)
            {
                // The transaction is disposed without Commit, so none of the list is kept.
                TrackedMessage msg = new TrackedMessage("保存节点出错", MessageType.Error, ex);
                EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>().Publish(msg);
                return false;
            }
        }

        public override bool SaveToDatabase(List<NodeModel> list, string uploadTime)
        {
            // The passed nodes get the new ModifyTime before the save, and keep it even when the
            // save returns false.
            list.ForEach(node => node.ModifyTime = uploadTime);
            return SaveToDatabase(list);
        }

        public override List<NodeModel> GetAll()
        {
            using (SqliteConnection connection = Open())
            {
                return Read(connection, null, "");
            }
        }

        public override void DeleteByRecursion(NodeModel obj)
        {
            using (SqliteConnection connection = Open())
            {
                // The recursive set starts with the given identifier and adds every row whose
                // ParentIdentifier is already in it, so for A parent of B and B parent of C it
                // deletes A, B and C; UNION drops repeats. This delete is not recorded in
                // _lastSaved.
                SqliteHelper.Execute(connection, null, "WITH RECURSIVE Descendant(Identifier) AS (SELECT $p0 UNION SELECT Node.Identifier FROM Node JOIN Descendant ON Node.ParentIdentifier = Descendant.Identifier) DELETE FROM Node WHERE Identifier IN Descendant", obj.Identifier);
            }
        }

        public override NodeModel GetModel(string identifier)
        {
            using (SqliteConnection connection = Open())
            {
                return Read(connection, null, "WHERE Identifier = $p0", identifier).FirstOrDefault();
            }
        }

        public override List<NodeModel> GetListByIdList(List<string> idlist)
        {
            using (SqliteConnection connection = Open())
            {
                // For three identifiers this builds "$p0, $p1, $p2", matching the names
                // CreateCommand gives the values in order.
                string parameters = string.Join(", ", idlist.Select((id, i) => "$p" + i));
                return Read(connection, null, "WHERE Identifier IN (" + parameters + ")", idlist.ToArray<object>());
            }
        }
    }
}
