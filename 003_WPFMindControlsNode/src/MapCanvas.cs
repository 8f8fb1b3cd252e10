using System.Linq;
using System.Windows;
using System.Windows.Media;
using Business.BusinessModel;
using DAL;

namespace WPFMindControls.Node
{
    /// <summary>
    /// 导图画布：the element that holds the visuals of one map, its nodes and their handles.
    /// </summary>
    public class MapCanvas : FrameworkElement
    {
        private readonly VisualCollection _visuals;

        public MapCanvas(MapModel mapModel, DatabaseType databaseType)
        {
            _visuals = new VisualCollection(this);
            MapModel = mapModel;
            DatabaseType = databaseType;
        }

        public MapModel MapModel { get; set; }
        public DatabaseType DatabaseType { get; set; }

        protected override int VisualChildrenCount
        {
            get { return _visuals.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visuals[index];
        }

        public bool ContainVisual(Visual visual)
        {
            return _visuals.Contains(visual);
        }

        /// <summary>
        /// A node added to the canvas gets the canvas as its Map.
        /// </summary>
        public void AddVisual(Visual visual)
        {
            MindBaseNode node = visual as MindBaseNode;
            if (node != null)
            {
                node.Map = this;
            }
            _visuals.Add(visual);
        }

        public void RemoveVisual(Visual visual)
        {
            _visuals.Remove(visual);
        }

        /// <summary>
        /// Draws every node again and brings the focused node into view.
        /// </summary>
        public void RenderWithFocusNode(MindBaseNode focusNode)
        {
            foreach (MindBaseNode node in _visuals.OfType<MindBaseNode>().ToList())
            {
                node.Render();
            }
            BringIntoView(focusNode.ContentRect);
        }
    }
}
