/*
 * One shared instance holds one MaterialDrawer, so every caller draws through the same object.
 */
using FormulaTextEditor.Drawer;

namespace WPFMindControls.Render
{
    public class NodeRender
    {
        private static readonly NodeRender instance = new NodeRender();

        public MaterialDrawer MaterialDrawer { get; } = new MaterialDrawer();

        public static NodeRender GetInstance()
        {
            return instance;
        }
    }
}
