/*
 * Runs a console walk-through of the business layer. It builds a folder map with two item maps,
 * loads them into a TreeView through MapTreeViewMgr and prints the tree, then changes the folder
 * name through the undo manager and undoes and redoes it. It turns a small formula into LaTeX, and
 * finally draws two one-colour PNGs into the images folder, saves their nodes, starts their upload
 * and prints what the database holds for each node afterward.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Business.BusinessModel;
using Business.BusinessModel.Repository;
using Business.Enum;
using Business.Model;
using Common;
using DAL;
using MindNetCommon.Helper;

namespace Example
{
    /// <summary>
    /// Shows each map in a TreeView, under its parent's node.
    /// </summary>
    public class MapTreeViewMgr : BaseTreeViewMgr
    {
        public MapTreeViewMgr(TreeView treeView) : base(treeView)
        {
        }

        /// <summary>
        /// The node is made and registered by identifier before any child is shown, so the
        /// recursion always places a parent ahead of its children.
        /// </summary>
        public void Show(MapModel map)
        {
            TreeNode node = CreateNewNode(map);
            AddNodeToTable(map.Identifier, node);
            AddMap(map);
            AddNodeToTreeView(map, node);
            foreach (MapModel child in map.ChildFileModels)
            {
                Show(child);
            }
        }
    }

    public static class Program
    {
        private static void Print(MapTreeViewMgr treeManager, TreeNodeCollection nodes, string indent)
        {
            foreach (TreeNode node in nodes)
            {
                // Folder nodes get a trailing "/", and each level down adds two spaces of indent.
                Console.WriteLine(indent + node.Text + (treeManager.IsFolderNode(node) ? "/" : ""));
                Print(treeManager, node.Nodes, indent + "  ");
            }
        }

        public static void Main()
        {
            MapModel folder = new MapModel { Name = "Lessons", FileType = MMMapType.Folder };
            foreach (string name in new[] { "Algebra", "Geometry" })
            {
                folder.ChildFileModels.Add(new MapModel { Name = name, FileType = MMMapType.Item, ParentFileModel = folder });
            }
            // The TreeView is never put on a form; it only holds the nodes for printing.
            MapTreeViewMgr treeManager = new MapTreeViewMgr(new TreeView());
            treeManager.Show(folder);
            Console.WriteLine("Map tree:");
            Print(treeManager, treeManager.TargetTreeView.Nodes, "  ");

            MMUndoManager undoManager = new MMUndoManager();
            // The first lambda sets the new name and the second puts back the old one.
            undoManager.RunAndRegisterUndoAction(() => folder.Name = "Courses", () => folder.Name = "Lessons");
            undoManager.Undo();
            Console.WriteLine("After undo: " + folder.Name);
            undoManager.Redo();
            Console.WriteLine("After redo: " + folder.Name);

            // The range 0 to 3 covers the three characters of "a/b".
            ASMatchItem formula = new ASMatchItem("a/b", new Business.Model.Range(0, 3), "a/b");
            formula.AssociationItem = new AssociationItem(@"\S+/\S+", new List<string> { @"\frac{ }{ }" }, new List<string> { "0", "1" });
            formula.ConvertToLatex(false);
            Console.WriteLine("a/b as LaTeX: " + formula.Latex);

            string imagesFolder = ImageUtil.ImagesFolder;
            Directory.CreateDirectory(imagesFolder);
            List<NodeModel> nodes = new List<NodeModel>();
            foreach (Color color in new[] { Color.SteelBlue, Color.Orange })
            {
                // A fresh GUID per node; the file below is named after it, so
                // ImageUtil.GetImageNodeResFile finds it by name.
                NodeModel node = new NodeModel { Identifier = Guid.NewGuid().ToString(), MapIdentifier = folder.ChildFileModels[0].Identifier };
                using (Bitmap bitmap = new Bitmap(64, 48))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(color);
                    // Each picture is 64 by 48 pixels in one colour.
                    bitmap.Save(Path.Combine(imagesFolder, node.Identifier + ".png"), ImageFormat.Png);
                }
                nodes.Add(node);
            }
            NodeRepository repository = new NodeRepository(DatabaseType.SqliteDatabase);
            // Both rows are saved before the upload starts, so the read-back below finds them.
            repository.SaveToDatabase(nodes);
            using (ManualResetEventSlim finished = new ManualResetEventSlim())
            {
                // Set releases the wait below; after 30 seconds the program goes on whether or not
                // the callback came.
                ImageUploader.GetInstance().UploadFinishedCallback = finished.Set;
                ImageUploader.GetInstance().UploadImages2Cloud(nodes);
                finished.Wait(TimeSpan.FromSeconds(30));
            }
            // Rows are read back by the same identifiers; NodeImageUploaded decides whether the
            // URL or the hint is printed.
            foreach (NodeModel node in repository.GetListByIdList(nodes.ConvertAll(n => n.Identifier)))
            {
                Console.WriteLine("Node picture " + node.Identifier + ": " + (node.NodeImageUploaded ? node.ContentImageUrl : "not uploaded (is the image server stand-in running?)"));
            }
        }
    }
}
