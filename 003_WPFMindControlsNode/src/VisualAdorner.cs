using System.Windows;
using System.Windows.Media;

namespace WPFMindControls.Node
{
    /// <summary>
    /// 调整大小的手柄：a square filled with its brush at Frame; Tag leads back to its node.
    /// </summary>
    public class VisualAdorner : DrawingVisual
    {
        private readonly Brush _brush;

        public VisualAdorner(Rect frame, Brush brush)
        {
            Frame = frame;
            _brush = brush;
        }

        public Rect Frame { get; set; }
        public object Tag { get; set; }

        public void Render()
        {
            using (DrawingContext context = RenderOpen())
            {
                context.DrawRectangle(_brush, null, Frame);
            }
        }
    }
}
