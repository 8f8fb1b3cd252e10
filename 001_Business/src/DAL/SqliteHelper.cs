using System;
using System.IO;
using Common;
using Microsoft.Data.Sqlite;

namespace DAL
{
    /// <summary>
    /// 本地数据库：one SQLite file in the application's data folder, made on first use.
    /// </summary>
    public static class SqliteHelper
    {
        public static SqliteConnection OpenConnection()
        {
            string folder = ImageUtil.DataFolder;
            Directory.CreateDirectory(folder);
            SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(folder, "MindNet.db"));
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Every value goes in as a parameter, named $p0, $p1, … in order.
        /// </summary>
        public static SqliteCommand CreateCommand(SqliteConnection connection, SqliteTransaction transaction, string sql, params object[] values)
        {
            SqliteCommand command = new SqliteCommand(sql, connection, transaction);
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("$p" + i, values[i] ?? DBNull.Value);
            }
            return command;
        }

        public static int Execute(SqliteConnection connection, SqliteTransaction transaction, string sql, params object[] values)
        {
            using (SqliteCommand command = CreateCommand(connection, transaction, sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }
    }
}
