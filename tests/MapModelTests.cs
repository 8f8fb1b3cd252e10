/*
 * Tests MapModel as a tree of folders and maps: a workspace set on a folder flows to its maps,
 * folder and first-map lookups, node counting over a node tree, IsDifferent's comparison, and
 * MapComparer's equality by Identifier. MapImageTests uses the shared LocalData folder to check
 * that SaveImage copies a source picture for a node that names one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Business.BusinessModel;
using Business.Enum;
using Xunit;

public class MapModelTests
{
    /// <summary>
    /// A folder holding two maps, each map's ParentFileModel set.
    /// </summary>
    public static MapModel Folder(out MapModel first, out MapModel second)
    {
        MapModel folder = new MapModel { Name = "folder", FileType = MMMapType.Folder };
        first = new MapModel { Name = "first", FileType = MMMapType.Item, ParentFileModel = folder };
        second = new MapModel { Name = "second", FileType = MMMapType.Item, ParentFileModel = folder };
        // Parent links and the folder's child list are set separately; the helper sets both, so
        // lookups can go up as well as down.
        folder.ChildFileModels.Add(first);
        folder.ChildFileModels.Add(second);
        return folder;
    }

    [Fact]
    public void WorkspaceOfAFolderReachesItsMapsAndNamesTheRoot()
    {
        MapModel first, second;
        MapModel folder = Folder(out first, out second);
        // Without a workspace, the folder at the top counts as the root map.
        Assert.True(folder.IsRootMap);
        Assert.False(first.IsRootMap);

        WorkSpaceModel workSpace = new WorkSpaceModel { identifier = "ws", name = "space", rootFileIdentifier = first.Identifier };
        folder.WorkSpaceIdentifier = "ws";
        // Setting the workspace on the folder gives its identifier and model to each map under it.
        // The root then becomes the map that rootFileIdentifier names.
        folder.WorkSpaceModel = workSpace;

        Assert.All(folder.GetAllMapModel(), map => Assert.Equal("ws", map.WorkSpaceIdentifier));
        Assert.All(folder.GetAllMapModel(), map => Assert.Same(workSpace, map.WorkSpaceModel));
        Assert.True(first.IsRootMap);
        Assert.False(folder.IsRootMap);
    }

    [Fact]
    public void FolderAndMapLookups()
    {
        MapModel first, second;
        MapModel folder = Folder(out first, out second);

        // GetAllMapModel lists the children before the folder itself.
        Assert.Equal(new[] { first, second, folder }, folder.GetAllMapModel());
        Assert.Same(folder, second.GetFirstFolderMap());
        // A folder finds itself; an item with no parent finds no folder.
        Assert.Same(folder, folder.GetFirstFolderMap());
        Assert.Null(new MapModel { FileType = MMMapType.Item }.GetFirstFolderMap());
        Assert.Same(first, folder.GetFirstItemMapModel());
    }

    [Fact]
    public void NodesOfAMapCountTheRootAndAllDescendants()
    {
        NodeModel root = new NodeModel { Identifier = "root" };
        NodeModel child = new NodeModel { Identifier = "child" };
        child.ChildNodeModels.Add(new NodeModel { Identifier = "grandchild" });
        root.ChildNodeModels.Add(child);
        root.ChildNodeModels.Add(new NodeModel { Identifier = "second" });
        MapModel map = new MapModel { RootNodeModel = root };

        // Counting goes depth first from the root: root, child, grandchild, second, which makes
        // four. A map with no root node counts zero.
        Assert.Equal(4, map.GetNodesCount());
        Assert.Equal(new[] { "root", "child", "grandchild", "second" }, map.NodeModels.Select(n => n.Identifier));
        Assert.Equal(0, new MapModel().GetNodesCount());
    }

    [Fact]
    public void IsDifferentComparesNameTypeAndChildren()
    {
        MapModel map = new MapModel { Name = "map" };
        map.ChildsIdentifiers.Add("a");
        map.ChildsIdentifiers.Add("b");
        MapModel alike = new MapModel { Name = "map" };
        alike.ChildsIdentifiers.Add("b");
        alike.ChildsIdentifiers.Add("a");
        MapModel otherChild = new MapModel { Name = "map" };
        otherChild.ChildsIdentifiers.Add("a");
        otherChild.ChildsIdentifiers.Add("c");

        // Child identifiers are compared regardless of order, but a different child makes the maps
        // differ.
        Assert.False(map.IsDifferent(alike));
        Assert.True(map.IsDifferent(new MapModel { Name = "other" }));
        Assert.True(map.IsDifferent(otherChild));
        alike.FileType = MMMapType.Item;
        // FileType counts too: changing only alike's type makes it different.
        Assert.True(map.IsDifferent(alike));
    }

    [Fact]
    public void MapComparerDropsARepeatedIdentifier()
    {
        MapModel map = new MapModel();
        MapModel sameIdentifier = new MapModel { Identifier = map.Identifier, Name = "copy" };

        // Maps with the same Identifier are equal whatever their names, so Distinct keeps one. Two
        // new maps get different identifiers and both stay.
        Assert.Single(new List<MapModel> { map, sameIdentifier }.Distinct(new MapComparer()));
        Assert.Equal(2, new List<MapModel> { map, new MapModel() }.Distinct(new MapComparer()).Count());
    }
}

[Collection("LocalData")]
public class MapImageTests
{
    private readonly LocalData _data;

    public MapImageTests(LocalData data)
    {
        _data = data;
    }

    [Fact]
    public void SaveImageGivesACopiedNodeItsOwnImageFile()
    {
        string source = _data.WritePicture("source-node");
        NodeModel root = new NodeModel { Identifier = "root-node" };
        // The copied node names source-node as its picture source; the root names none.
        root.ChildNodeModels.Add(new NodeModel { Identifier = "copied-node", SourceImageID = "source-node" });
        MapModel first, second;
        MapModel folder = MapModelTests.Folder(out first, out second);
        second.RootNodeModel = root;

        // SaveImage on the folder reaches the node tree of its second map.
        folder.SaveImage();

        string copy = Path.Combine(_data.ImagesFolder, "copied-node.png");
        Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(copy));
        // The root has no source picture, so no file is written for it.
        Assert.False(File.Exists(Path.Combine(_data.ImagesFolder, "root-node.png")));
    }
}
