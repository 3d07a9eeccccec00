// Stand-in for Grasshopper's Instances (Rhino's visual programming host): the servers that
// the host shares with plug-ins.
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace Grasshopper
{
    public static class Instances
    {
        public static GH_ComponentServer ComponentServer { get; } = new GH_ComponentServer();
        public static GH_CursorServer CursorServer { get; } = new GH_CursorServer();
    }

    /// <summary>Named canvas cursors: attaching one marks the canvas, resetting clears it.</summary>
    public class GH_CursorServer
    {
        public void AttachCursor(GH_Canvas canvas, string cursorName) => canvas.AttachedCursor = cursorName;

        public void ResetCursor(GH_Canvas canvas)
        {
            canvas.AttachedCursor = null;
            canvas.Cursor = null;
        }
    }
}
