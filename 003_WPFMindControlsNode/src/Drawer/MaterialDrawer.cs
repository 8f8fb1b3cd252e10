/*
 * Thin wrappers over DrawingContext: the corner radius is used for both axes, and the image is
 * drawn into rect.
 */
using System.Windows;
using System.Windows.Media;

namespace FormulaTextEditor.Drawer
{
    public class MaterialDrawer
    {
        public void DrawRoundedRectangle(Rect rect, double radius, Brush brush, Pen pen, DrawingContext context)
        {
            context.DrawRoundedRectangle(brush, pen, rect, radius, radius);
        }

        public void DrawImage(ImageSource image, Rect rect, DrawingContext context)
        {
            context.DrawImage(image, rect);
        }
    }
}
