// 004 custom UI: the built-in controls under a component, worked with the mouse through the
// Grasshopper stand-in's canvas, drawn with System.Drawing, kept in the document archive; the TPS
// and TPSi weld-program dropdowns cascading over the XML files shipped beside the plug-in.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using SYRONIX.GH;
using SYRONIX.GH.ABB_Instructions;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.Robots;
using SYRONIX.GH.Robots.ABB;
using Xunit;
using static SYRONIX.Tests.RobotProgramTests;

namespace SYRONIX.Tests
{
    /// <summary>
    /// Each test loads the plug-in in the constructor before building components.
    /// </summary>
    public class CustomUITests
    {
        public CustomUITests() => Plugin.Load();

        /// <summary>
        /// One shared canvas serves only as the target of mouse events; drawing uses a new canvas
        /// over each bitmap's graphics.
        /// </summary>
        private static readonly GH_Canvas Canvas = new GH_Canvas();

        /// <summary>
        /// MouseEventArgs takes integer pixels, so the float point is rounded with banker's
        /// rounding: 2.5 becomes 2 and 3.5 becomes 4. The event is always a single left-button
        /// click.
        /// </summary>
        private static GH_CanvasMouseEvent At(float x, float y) =>
            new GH_CanvasMouseEvent(Canvas.Viewport, new MouseEventArgs(MouseButtons.Left, 1, (int)System.Math.Round(x), (int)System.Math.Round(y), 0));

        /// <summary>
        /// For a box at (10, 20) of size 40 × 10 this gives (30, 25).
        /// </summary>
        private static PointF Middle(RectangleF box) => new PointF(box.X + box.Width / 2, box.Y + box.Height / 2);

        /// <summary>Draws the component as the canvas does, on a bitmap of its size.</summary>
        private static Bitmap Draw(GH_Component component)
        {
            // Layout runs first so that Bounds matches the current controls and values.
            component.Attributes.PerformLayout();
            RectangleF bounds = component.Attributes.Bounds;
            // The bitmap is 2 pixels wider and taller than the truncated bounds, leaving a
            // one-pixel margin. The translation moves the bounds' top-left to (1, 1); with
            // bounds.X = 100 the shift is -99.
            var bitmap = new Bitmap((int)bounds.Width + 2, (int)bounds.Height + 2);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                graphics.TranslateTransform(1 - bounds.X, 1 - bounds.Y);
                // Only the Objects channel is drawn, so pixel comparisons cover the component body
                // and its controls.
                component.Attributes.RenderToCanvas(new GH_Canvas(graphics), GH_CanvasChannel.Objects);
            }
            return bitmap;
        }

        /// <summary>Presses the slider's grab, moves the mouse by dx, lets the canvas lay it out, releases.</summary>
        private static void Drag(IGH_Attributes attributes, Builtin_Slider_UI slider, float dx)
        {
            PointF grab = Middle(slider.SliderGrabBounds);
            // A press that does not capture the mouse means the grab was missed, and the drag
            // fails here rather than later.
            Assert.Equal(GH_ObjectResponse.Capture, attributes.RespondToMouseDown(Canvas, At(grab.X, grab.Y)));
            attributes.RespondToMouseMove(Canvas, At(grab.X + dx, grab.Y));
            // Layout between the move and the release lets the grab bounds follow the new value
            // before the mouse is released.
            attributes.PerformLayout();
            attributes.RespondToMouseUp(Canvas, At(grab.X + dx, grab.Y));
        }

        /// <summary>Clicks the menu item with that text, as the user does in an opened dropdown.</summary>
        private static void Pick(ToolStripDropDown menu, string text) =>
            menu.Items.OfType<ToolStripMenuItem>().First(item => item.Text == text).PerformClick();

        /// <summary>
        /// Sizes are compared first, so differently sized bitmaps are never scanned pixel by pixel.
        /// </summary>
        private static bool SamePixels(Bitmap a, Bitmap b) =>
            a.Size == b.Size && Enumerable.Range(0, a.Width).All(x => Enumerable.Range(0, a.Height).All(y => a.GetPixel(x, y) == b.GetPixel(x, y)));

        [Fact]
        public void ClicksOnSwitchAndSliderChangeTheSolutionAndTheDrawing()
        {
            var wait = new ABB_WaitTime();
            Solve(wait);
            // Before any click, the switch on and a slider value of 5 give the \InPos form.
            Assert.Equal("WaitTime \\InPos, 5;", Out(wait, 0)[0].ToString());
            Bitmap before = Draw(wait);

            var attributes = wait.Attributes;
            var switch1 = (Builtin_Switch_UI)Element(wait, 0, 0);
            PointF rail = Middle(switch1.Switch_Rail_Bounds[0]);
            // A press and release on the first rail's middle turns the switch off, and the next
            // output lacks \InPos.
            attributes.RespondToMouseDown(Canvas, At(rail.X, rail.Y));
            attributes.RespondToMouseUp(Canvas, At(rail.X, rail.Y));
            Assert.Equal("WaitTime 5;", Out(wait, 0)[0].ToString());

            // A drag of the grab past the rail's right end pins the slider at its maximum.
            var slider = (Builtin_Slider_UI)Element(wait, 0, 1);
            // A 500 px move overshoots the rail, and the value clamps at 10.
            Drag(attributes, slider, 500);
            Assert.Equal(10, slider.CurrentValue);
            Assert.Equal("WaitTime 10;", Out(wait, 0)[0].ToString());

            Bitmap after = Draw(wait);
            // Both the switch change and the slider change must show in the drawing.
            Assert.False(SamePixels(before, after));

            // On a component that a dropdown's left label widens, a press on the grab without
            // moving keeps the value, fresh and read back from the archive.
            var positioner = new ABB_IRBPA_Positioner();
            // Group 1, element 1 of the positioner is the joint slider.
            var ja1 = (Builtin_Slider_UI)Element(positioner, 1, 1);
            ja1.ChangeCurrentValue(30);
            // After the value is set in code, layout moves the grab, so a zero-distance drag
            // presses exactly where the grab now is.
            positioner.Attributes.PerformLayout();
            Drag(positioner.Attributes, ja1, 0);
            Assert.Equal(30, ja1.CurrentValue);
            var archive = new GH_Archive();
            positioner.Write(archive.CreateTopLevelNode("positioner"));
            var positioner2 = new ABB_IRBPA_Positioner();
            // The component is read back from the archive root and laid out before its grab is
            // pressed.
            positioner2.Read(archive.GetRootNode);
            var ja1Read = (Builtin_Slider_UI)Element(positioner2, 1, 1);
            positioner2.Attributes.PerformLayout();
            Drag(positioner2.Attributes, ja1Read, 0);
            Assert.Equal(30, ja1Read.CurrentValue);
        }
    
        [Fact]
        public void ControlValuesComeBackFromTheDocumentArchive()
        {
            var wait = new ABB_WaitTime();
            ((Builtin_Switch_UI)Element(wait, 0, 0)).ChangeValues(0);
            ((Builtin_Slider_UI)Element(wait, 0, 1)).ChangeCurrentValue(2.5);
            var robot = new ABB_IRB_Robots();
            // The robot model is chosen by clicking its text in the dropdown's first menu.
            Pick(((Builtin_Dropdown_UI)Element(robot, 0, 0)).ContextMenus[0], "IRB1600_6kg_1450mm");
            var swatch = (Builtin_ColourSwatch_UI)Element(robot, 0, 1);
            ((GH_ColourPicker)((ToolStripControlHost)swatch.ContextMenus[0].Items[0]).Control).Colour = Color.FromArgb(255, 200, 30, 30);
            // Setting the picker's colour updates the swatch at once, without closing the menu.
            Assert.Equal(Color.FromArgb(255, 200, 30, 30), swatch.Colours[0]);

            var archive = new GH_Archive();
            // Both components are written as named chunks under one root and read back by chunk
            // name into fresh instances.
            GH_IWriter root = archive.CreateTopLevelNode("Definition");
            wait.Write(root.CreateChunk("wait"));
            robot.Write(root.CreateChunk("robot"));
            var wait2 = new ABB_WaitTime();
            var robot2 = new ABB_IRB_Robots();
            wait2.Read(archive.GetRootNode.FindChunk("wait"));
            robot2.Read(archive.GetRootNode.FindChunk("robot"));

            Solve(wait2);
            // Reading back the switch off (ChangeValues(0)) and the slider at 2.5 gives "WaitTime
            // 2.5;" with no \InPos.
            Assert.Equal("WaitTime 2.5;", Out(wait2, 0)[0].ToString());
            var dropdown2 = (Builtin_Dropdown_UI)Element(robot2, 0, 0);
            Assert.Equal("IRB1600_6kg_1450mm", dropdown2.Selections[0]);
            // The menu item at the restored selection index is checked, not only the selection
            // text.
            Assert.True(((ToolStripMenuItem)dropdown2.ContextMenus[0].Items[dropdown2.SelectionsID[0]]).Checked);
            Assert.Equal(Color.FromArgb(255, 200, 30, 30), ((Builtin_ColourSwatch_UI)Element(robot2, 0, 1)).Colours[0]);
            // Controls that match the archive restore with no warning.
            Assert.Empty(robot2.RuntimeMessages(GH_RuntimeMessageLevel.Warning));

            // Controls that differ from the archive's stop the restore with a warning.
            var move = new ABB_Move();
            // ABB_Move reading a chunk written by ABB_WaitTime finds different controls and
            // reports a warning.
            move.Read(archive.GetRootNode.FindChunk("wait"));
            Assert.NotEmpty(move.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
        }

        /// <summary>
        /// Six kinds of control are each duplicated in order. The copy must render pixel for pixel
        /// like the original when laid out in an identical group.
        /// </summary>
        [Fact]
        public void DuplicatedControlsDrawAsTheOriginals()
        {
            var owner = new ABB_WaitTime();
            var originals = new List<UI_Element>
            {
                new Builtin_Button_UI(new List<string> { "Go", "Stop" }, new List<bool> { true, false }),
                new Builtin_Calendar_UI(owner, "Dates"),
                new Builtin_CheckList_UI(owner, "Filter", new List<int> { 0 }, new List<string> { "A", "B" }, "None", true),
                new Builtin_ColourSwatch_UI(owner, new List<string> { "Colour" }, new List<Color> { Color.Red }),
                new Builtin_Slider_UI("Speed", 0, 10, 3, 1),
                new Builtin_Switch_UI(new List<string> { "On" }, new List<bool> { true }),
            };
            owner.Attributes = new Builtin_UI_Attributes(owner, new List<Builtin_UI_Group> { new Builtin_UI_Group("Controls", originals, true) });
            var copy = new ABB_WaitTime();
            // ConvertAll keeps the list order, so each duplicate sits in the same place as its
            // original.
            copy.Attributes = new Builtin_UI_Attributes(copy, new List<Builtin_UI_Group> { new Builtin_UI_Group("Controls", originals.ConvertAll(element => element.Duplicate()), true) });
            Assert.True(SamePixels(Draw(owner), Draw(copy)));
        }

        [Fact]
        public void ControlsAfterAButtonComeBackFromTheDocumentArchive()
        {
            // Writer and reader get the same layout: a button followed by a slider.
            Builtin_Slider_UI Build(GH_Component owner)
            {
                var slider = new Builtin_Slider_UI("Speed", 0, 10, 3, 1);
                var controls = new List<UI_Element> { new Builtin_Button_UI(new List<string> { "Go" }, new List<bool> { false }), slider };
                owner.Attributes = new Builtin_UI_Attributes(owner, new List<Builtin_UI_Group> { new Builtin_UI_Group("Controls", controls, true) });
                return slider;
            }
            var wait = new ABB_WaitTime();
            Build(wait).ChangeCurrentValue(7);
            var archive = new GH_Archive();
            wait.Write(archive.CreateTopLevelNode("wait"));
            var wait2 = new ABB_WaitTime();
            var slider2 = Build(wait2);
            // The controls are built before Read, so Read fills existing controls. The slider's 7
            // has to come back even with the button's data stored ahead of it.
            wait2.Read(archive.GetRootNode);
            Assert.Equal(7, slider2.CurrentValue);
            Assert.Empty(wait2.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void SetupClickedAgainKeepsTheWiresOfItsParameters()
        {
            var owner = new ABB_WaitTime();
            var tool = new Param_Number { Name = "Tool" };
            // The attributes take a "Tool" name and an input and output parameter, which the Setup
            // circle adds to the owner.
            var attributes = new Robots_CustomAttributes(owner, "Tool", new IGH_Param[] { tool, new Param_Number { Name = "Tool Out" } });
            owner.Attributes = attributes;
            attributes.PerformLayout();
            // The Setup circle sits 4 in from the left and 47 up from the bottom of the panel.
            GH_CanvasMouseEvent Setup() => At(attributes.Bounds.X + 10, attributes.Bounds.Bottom - 41);
            // The first click on Setup adds the Tool parameter to the owner's inputs.
            attributes.RespondToMouseDown(Canvas, Setup());
            Assert.Contains(tool, owner.Params.Input);
            var source = new Param_Number();
            tool.AddSource(source);
            attributes.PerformLayout();
            // A second click after wiring leaves the same parameter with exactly the one source,
            // so the wire survives.
            attributes.RespondToMouseDown(Canvas, Setup());
            Assert.Equal(new IGH_Param[] { source }, tool.Sources);
        }

        [Fact]
        public void TpsDropdownCascadesOverTheShippedFileAndComesBackFromTheArchive()
        {
            var owner = new ABB_WaitTime();
            // Four labels, one for each cascading list.
            var labels = new List<string> { "Arc", "LIFTarc_Start", "FastArc", "LIFTarc_Motion" };
            var tps = new TPS_XML_Dropdown_UI(owner, labels);
            // The device list is read from the XML file next to the plug-in.
            Assert.Equal(new[] { "TPS 1", "TPS 2" }, tps.Contents[0]);
            // Until a method is chosen the schedule list holds a placeholder that clicks ignore.
            Pick(tps.ContextMenus[2], SYRONIXLang.NotFound);
            Assert.Equal("", tps.Selections[2]);

            // Each pick fills only the next list down: device, then method, then schedule, then
            // mode.
            Pick(tps.ContextMenus[0], "TPS 1");
            Assert.Equal(new[] { "MIG", "TIG" }, tps.Contents[1]);
            Pick(tps.ContextMenus[1], "MIG");
            Assert.Equal(new[] { "Sch 1", "Sch 2" }, tps.Contents[2]);
            Pick(tps.ContextMenus[2], "Sch 1");
            Assert.Equal(new[] { "Pulse", "Standard" }, tps.Contents[3]);
            Pick(tps.ContextMenus[3], "Pulse");
            Assert.Equal(new[] { "TPS 1", "MIG", "Sch 1", "Pulse" }, tps.Selections);
            // Every selection is the first item of its list, so every index is 0.
            Assert.Equal(new[] { 0, 0, 0, 0 }, tps.SelectionsID);

            var archive = new GH_Archive();
            // Writing and reading go through the weld-program attributes. The fresh dropdown gets
            // back the selections, every list's contents and the checked mark in the last menu.
            new TPS_WeldProg_CustomAttributes(owner, tps).Write(archive.CreateTopLevelNode("tps"));
            var tps2 = new TPS_XML_Dropdown_UI(owner, labels);
            new TPS_WeldProg_CustomAttributes(owner, tps2).Read(archive.GetRootNode);
            Assert.Equal(tps.Selections, tps2.Selections);
            Assert.Equal(tps.Contents, tps2.Contents);
            Assert.True(((ToolStripMenuItem)tps2.ContextMenus[3].Items[0]).Checked);

            // Another device clears every choice below it.
            Pick(tps.ContextMenus[0], "TPS 2");
            // Picking another device clears the three selections below it, and its method list
            // holds only MIG.
            Assert.Equal(new[] { "TPS 2", "", "", "" }, tps.Selections);
            Assert.Equal(new[] { "MIG" }, tps.Contents[1]);
        }

        [Fact]
        public void TpsiDropdownCascadesOverTheShippedFileAndShowsTheToolDetails()
        {
            var tpsi = new TPSi_XML_Dropdown_UI(new ABB_WaitTime(), new List<string> { "Arc", "LIFTarc" });
            Assert.Equal(new[] { "Make A", "Make B" }, tpsi.Contents[0]);
            Pick(tpsi.ContextMenus[0], "Make A");
            // Picking a make fills the program list. Picking a program then fills the eight lower
            // detail texts read from the file.
            Assert.Equal(new[] { "1", "2" }, tpsi.Contents[1]);
            Pick(tpsi.ContextMenus[1], "2");
            Assert.Equal(new[] { "Value 2", "Make A", "50 to 150 \u00b0", "-160 to -80 \u00b0", "160 to 140 mm/s", "upper-limits", "2_", "Make A" }, tpsi.LowerContents);
            // Another make clears the program and its details.
            Pick(tpsi.ContextMenus[0], "Make B");
            // Another make clears the program selection and blanks every detail text.
            Assert.Equal(new[] { "Make B", "" }, tpsi.Selections);
            Assert.All(tpsi.LowerContents, text => Assert.Equal("", text));
        }
    }
}
