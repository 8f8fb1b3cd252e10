using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Business.BusinessModel;
using Business.BusinessModel.Repository;
using Business.Enum;
using WPFMindControls.Data;

namespace WPFMindControls.Node
{
    /// <summary>
    /// 导图节点的基类：a visual on the map canvas that draws one NodeModel. Size is the whole node,
    /// the content plus margin on each side.
    /// </summary>
    public abstract class MindBaseNode : DrawingVisual
    {
        public static double _BorderRadius = 5;
        protected double _hoverGap = 4;
        protected Point margin = new Point(5, 5);

        protected MindBaseNode(NodeModel nodeModel, SkinInfo skin)
        {
            NodeModel = nodeModel;
            Skin = skin;
            ChildNodes = new List<MindBaseNode>();
        }

        public NodeModel NodeModel { get; set; }
        public SkinInfo Skin { get; set; }
        public List<MindBaseNode> ChildNodes { get; private set; }
        public new MindBaseNode Parent { get; set; }
        public MapCanvas Map { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public bool Horvered { get; private set; }
        public bool Selected { get; private set; }
        /// <summary>
        /// 为真时不绘制
        /// </summary>
        public bool DisableRender { get; set; }

        public double Width
        {
            get { return Size.Width; }
        }

        public double Height
        {
            get { return Size.Height; }
        }

        public Rect ContentRect
        {
            get { return new Rect(Location, Size); }
        }

        /// <summary>
        /// Subclasses draw the node; the base has nothing of its own to draw.
        /// </summary>
        public virtual void Render()
        {
        }

        public virtual void RenderInContext(DrawingContext context)
        {
        }

        public virtual void SetSkinInfo(SkinInfo skinInfo)
        {
            Skin = skinInfo;
        }

        public virtual void Select()
        {
            Selected = true;
        }

        public virtual void UnSelect()
        {
            Selected = false;
        }

        public virtual void Hover()
        {
            Horvered = true;
        }

        public virtual void UnHover()
        {
            Horvered = false;
        }

        public abstract Point GetDrawLineStartPoint();

        public abstract Point GetDrawLineEndPoint();

        /// <summary>
        /// 内容大小加上两边的边距
        /// </summary>
        public Size CalculateTotalSize(Size contentSize)
        {
            return new Size(contentSize.Width + margin.X * 2, contentSize.Height + margin.Y * 2);
        }

        /// <summary>
        /// Stores the node with the map's database and marks the map's modify priority.
        /// </summary>
        public void SaveData(ModifyPriority priority)
        {
            Map.MapModel.ModifyPriority = priority;
            new NodeRepository(Map.DatabaseType).SaveToDatabase(NodeModel);
        }

        /// <summary>
        /// Guidelines on the four edges, half a pixel in, so that one-pixel lines stay sharp.
        /// </summary>
        public GuidelineSet GenerateGuidelines(Point location, Size size)
        {
            GuidelineSet guidelines = new GuidelineSet();
            guidelines.GuidelinesX.Add(location.X + 0.5);
            guidelines.GuidelinesX.Add(location.X + size.Width + 0.5);
            guidelines.GuidelinesY.Add(location.Y + 0.5);
            guidelines.GuidelinesY.Add(location.Y + size.Height + 0.5);
            return guidelines;
        }

        /// <summary>
        /// The node's frame grown by half the pen width, so that a pen of that width lies outside it.
        /// </summary>
        public Rect getBorderRect(double gap)
        {
            return Rect.Inflate(ContentRect, gap / 2, gap / 2);
        }
    }
}
