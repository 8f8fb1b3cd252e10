/*
 * Tests NodeRepository on the shared LocalData folder: reading nodes back by a list of identifiers
 * with their fields, updating on a second save, a given modify time, recursive delete of a
 * subtree, and rolling back the last save. Each test uses its own identifier prefix so that tests
 * sharing the data do not meet.
 */
using System.Collections.Generic;
using System.Linq;
using Business.BusinessModel;
using Business.BusinessModel.Repository;
using DAL;
using Xunit;

[Collection("LocalData")]
public class NodeRepositoryTests
{
    private static NodeModel Node(string identifier, string parent = null)
    {
        // Every node gets the same map, source picture and a 120 by 80 image size, so read-back
        // can check each of these fields.
        return new NodeModel { Identifier = identifier, ParentIdentifier = parent, MapIdentifier = "map", SourceImageID = "source", ImageSize = new KeyValuePair<int, int>(120, 80) };
    }

    [Fact]
    public void SavedNodesAreReadBackByIdentifiers()
    {
        NodeRepository repository = new NodeRepository(DatabaseType.SqliteDatabase);
        Assert.True(repository.SaveToDatabase(new List<NodeModel> { Node("read-1"), Node("read-2", "read-1") }));

        // The unknown identifier is skipped rather than given a null entry.
        List<NodeModel> nodes = repository.GetListByIdList(new List<string> { "read-1", "read-2", "unknown" });

        // Sorting makes the check independent of the order the repository returns.
        Assert.Equal(new[] { "read-1", "read-2" }, nodes.Select(n => n.Identifier).OrderBy(id => id));
        NodeModel child = nodes.Single(n => n.Identifier == "read-2");
        Assert.Equal("read-1", child.ParentIdentifier);
        Assert.Equal("map", child.MapIdentifier);
        Assert.Equal("source", child.SourceImageID);
        Assert.Equal(new KeyValuePair<int, int>(120, 80), child.ImageSize);
        Assert.Contains(repository.GetAll(), n => n.Identifier == "read-2");
    }

    [Fact]
    public void SavingAgainUpdatesTheNode()
    {
        // This test uses the DataBaseLocal kind, where the others use SqliteDatabase.
        NodeRepository repository = new NodeRepository(DatabaseType.DataBaseLocal);
        repository.SaveToDatabase(Node("update"));
        NodeModel node = repository.GetModel("update");
        node.ContentImageUrl = "http://127.0.0.1/a.png";
        node.NodeImageUploaded = true;

        // Saving a node whose identifier is already stored replaces its stored fields.
        repository.SaveToDatabase(node);

        NodeModel stored = repository.GetModel("update");
        Assert.Equal("http://127.0.0.1/a.png", stored.ContentImageUrl);
        Assert.True(stored.NodeImageUploaded);
        Assert.Null(repository.GetModel("never-saved"));
    }

    [Fact]
    public void SavingWithATimeSetsTheModifyTime()
    {
        NodeRepository repository = new NodeRepository(DatabaseType.SqliteDatabase);

        // The time string is stored as given and read back unchanged.
        repository.SaveToDatabase(new List<NodeModel> { Node("time-1"), Node("time-2") }, "2026-12-14 10:00:00");

        Assert.All(repository.GetListByIdList(new List<string> { "time-1", "time-2" }), n => Assert.Equal("2026-12-14 10:00:00", n.ModifyTime));
    }

    [Fact]
    public void DeleteByRecursionRemovesTheNodeAndItsDescendants()
    {
        NodeRepository repository = new NodeRepository(DatabaseType.SqliteDatabase);
        repository.SaveToDatabase(new List<NodeModel> { Node("del-root"), Node("del-node", "del-root"), Node("del-child", "del-node"), Node("del-grandchild", "del-child"), Node("del-sibling", "del-root") });

        // The node passed in is new and has no parent set, yet del-node's stored child and
        // grandchild are found through their parent links and removed with it. Its parent and
        // sibling stay.
        repository.DeleteByRecursion(Node("del-node"));

        List<NodeModel> left = repository.GetListByIdList(new List<string> { "del-root", "del-node", "del-child", "del-grandchild", "del-sibling" });
        Assert.Equal(new[] { "del-root", "del-sibling" }, left.Select(n => n.Identifier).OrderBy(id => id));
    }

    [Fact]
    public void RollBackTakesBackTheLastSave()
    {
        NodeRepository repository = new NodeRepository(DatabaseType.SqliteDatabase);
        repository.SaveToDatabase(Node("rollback-old"));
        NodeModel changed = Node("rollback-old");
        changed.ContentImageUrl = "changed";

        repository.SaveToDatabase(new List<NodeModel> { changed, Node("rollback-new") });
        // RollBack undoes the whole last save: the changed node gets its earlier null URL back,
        // and the node that save added is gone.
        repository.RollBack();

        Assert.Null(repository.GetModel("rollback-old").ContentImageUrl);
        Assert.Null(repository.GetModel("rollback-new"));
    }
}
