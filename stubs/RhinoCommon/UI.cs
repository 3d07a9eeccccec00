// Stand-in for RhinoCommon (Rhino.UI.Dialogs): Rhino's message box; with no Rhino window the message is written to the console.
using System;

namespace Rhino.UI
{
    public static class Dialogs
    {
        public static void ShowMessage(string message, string title) => Console.WriteLine(title + ": " + message);
    }
}
