/*
 * Drives MapTreeViewMgr over a TreeView that is never displayed: it shows a folder of maps, then
 * queries, renames, selects and removes nodes. The manager answers lookups both by identifier and
 * by node, so each edit is checked through the TreeView and through those lookups. The second test
 * covers showing order and drag rules. The last test checks FileCompare's equality rule on its
 * own.
 */
using System.Linq;
using System.Windows.Forms;
using Business.BusinessModel;
using Business.Enum;
using Example;
using MindNetCommon.Helper;
using Xunit;

/// <summary>
/// Through the example program's BaseTreeViewMgr subclass, as a program joins it.
/// </summary>
public class TreeViewMgrTests
{
    [Fact]
    public void MapsAndFoldersBecomeTreeNodes()
    {
        MapModel first, second;
        // The helper returns a folder holding first and second, which is why the tree has one root
        // node and the manager counts three models.
        MapModel folder = MapModelTests.Folder(out first, out second);
        MapTreeViewMgr manager = new MapTreeViewMgr(new TreeView());

        manager.Show(folder);

        TreeNode folderNode = Assert.Single(manager.TargetTreeView.Nodes.Cast<TreeNode>());
        Assert.Equal("folder", folderNode.Text);
        Assert.Equal(manager.FolderTreeViewNodeImageIndex, folderNode.ImageIndex);
        // Folder nodes take the folder image index and font, while item nodes take the normal
        // image plus a separate image for when they are selected.
        Assert.Same(manager.DefFolderNodeFont, folderNode.NodeFont);
        TreeNode firstNode = manager.GetTreeNode(first.Identifier);
        Assert.Same(folderNode, firstNode.Parent);
        Assert.Equal(manager.NormalTreeViewNodeImageIndex, firstNode.ImageIndex);
        Assert.Equal(manager.NormalTreeViewNodeClickImageIndex, firstNode.SelectedImageIndex);
        Assert.Same(second, manager.GetMapModel(second.Identifier));
        Assert.Same(first, manager.GetMapModel(firstNode));
        Assert.Equal(3, manager.GetAllMapModels().Count);
        Assert.True(manager.IsFolderNode(folderNode));
        Assert.False(manager.IsFolderNode(firstNode));

        first.Name = "renamed";
        // Renaming the model alone does not touch the node; UpdateNodeText copies the new name
        // over.
        manager.UpdateNodeText(first);
        Assert.Equal("renamed", firstNode.Text);
        manager.SetSelectNode(second.Identifier);
        Assert.Same(manager.GetTreeNode(second.Identifier), manager.GetCurrSelectNode());

        // Removal works either by node or by identifier, and both forms also drop the model from
        // the identifier lookup.
        manager.RemoveNode(firstNode);
        manager.RemoveNode(second.Identifier);
        Assert.Null(manager.GetTreeNode(first.Identifier));
        Assert.Null(manager.GetMapModel(second.Identifier));
        // Clear empties the TreeView and the model list together.
        manager.Clear();
        Assert.Empty(manager.TargetTreeView.Nodes);
        Assert.Empty(manager.GetAllMapModels());
    }

    [Fact]
    public void TreeRules()
    {
        MapModel first, second;
        MapModel folder = MapModelTests.Folder(out first, out second);
        MapModel inner = new MapModel { Name = "inner", FileType = MMMapType.Item, ParentFileModel = first };
        first.ChildFileModels.Add(inner);
        MapTreeViewMgr manager = new MapTreeViewMgr(new TreeView());

        // inner sits two levels down, below first; showing it on its own on an empty tree adds no
        // node.
        manager.Show(inner);
        Assert.Empty(manager.TargetTreeView.Nodes);

        manager.Show(folder);
        TreeNode folderNode = manager.GetTreeNode(folder.Identifier);
        // Dropping a node onto itself, or onto a node below it, is refused, but moving first onto
        // its sibling second is allowed.
        Assert.False(manager.CanDrag(folderNode, folderNode));
        Assert.False(manager.CanDrag(folderNode, manager.GetTreeNode(inner.Identifier)));
        Assert.True(manager.CanDrag(manager.GetTreeNode(first.Identifier), manager.GetTreeNode(second.Identifier)));
        // A node whose Tag is not a map model is not treated as a folder.
        Assert.False(manager.IsFolderNode(new TreeNode { Tag = "not a map" }));
    }

    [Fact]
    public void FileCompareNeedsIdentifierNameAndUploadTime()
    {
        MapModel map = new MapModel { Name = "map", UploadTime = "2026-12-14 10:00:00" };
        FileCompare compare = new FileCompare();

        // Equality needs the same identifier, name and upload time; changing any one of them
        // fails.
        Assert.True(compare.Equals(map, new MapModel { Identifier = map.Identifier, Name = "map", UploadTime = "2026-12-14 10:00:00" }));
        Assert.False(compare.Equals(map, new MapModel { Identifier = map.Identifier, Name = "other", UploadTime = "2026-12-14 10:00:00" }));
        Assert.False(compare.Equals(map, new MapModel { Identifier = map.Identifier, Name = "map", UploadTime = "2026-12-15 10:00:00" }));
        // A fresh MapModel gets its own identifier, so an equal name and upload time are not
        // enough.
        Assert.False(compare.Equals(map, new MapModel { Name = "map", UploadTime = "2026-12-14 10:00:00" }));
    }
}
