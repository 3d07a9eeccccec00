/*
 * Draws an extra panel under a Grasshopper component and turns clicks on it into changes to the
 * component's parameters. Layout grows the component bounds and stores rectangles in fields.
 * Render and drawButton paint those rectangles and the mouse handlers hit-test them, so Layout
 * must have run before either. Double-clicking the bottom strip flips ExpandUI. Clicking the Setup
 * circle registers two dependent parameters on the owner and clicking the Use circle removes them;
 * both set HoldingToolorNot, which chooses the circle that gets a black dot. Write and Read keep
 * both flags in the saved document.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Parameters;
using GH_IO.Serialization;

namespace SYRONIX.GH.CustomUI
{
    /// <summary>
    /// Attributes for one component. The constructor takes the owner, a name appended to saved
    /// keys, and the dependent parameters: index 0 is handled as an input and index 1 as an output,
    /// so the array needs at least two entries.
    /// </summary>
    public class Robots_CustomAttributes : GH_ComponentAttributes
    {
        /// <summary>
        /// True shows the two circles and adds 71 px to the component; false leaves only the 20 px
        /// toggle strip. It is flipped by double-click and saved with the document.
        /// </summary>
        bool ExpandUI = true;
        
        Rectangle workingArea; //The toggle button area
        
        Rectangle setupButton;
        Rectangle setupIdentity;
        Rectangle setupText;
        Rectangle holdingToolButton;
        Rectangle updateButton;
        Rectangle updateIdentity;
        Rectangle updateText;
        Rectangle holdingMeButton;

        IGH_Param[] dependents; // GH params that are controlled by the two buttons on the CustomUI.
        string myName;
        GH_Component myOwner;
        /// <summary>
        /// True when Setup is the selected option, false for Use; it decides which circle gets the
        /// inner dot and is saved with the document.
        /// </summary>
        public bool HoldingToolorNot = true;

        public Robots_CustomAttributes(GH_Component ID, string name, IGH_Param[] dependentlist)
            : base(ID)
        {
            myName = name;
            myOwner = ID;
            dependents = dependentlist;
        }

        protected override void Layout()
        {
            // The base layout sizes the component body first, and the panel is then appended below
            // it by growing the height.
            base.Layout();
            Rectangle bounds = GH_Convert.ToRectangle(this.Bounds);
            if (ExpandUI)
            {
                // 71 px is the 20 px toggle strip plus the 51 px circle area. Example: a body
                // ending at Y=100 puts the toggle at 102–118, the Setup circle at 124–136 and the
                // Use circle at 138–150, and the panel ends at 171.
                bounds.Height += 71;

                //toggle button//
                Rectangle toggleButton = bounds;
                toggleButton.Y = bounds.Bottom - 71;  //toggleButton
                toggleButton.Height = 20; //toggleButton
                toggleButton.Inflate(-2, -2); //toggleButton

                Rectangle surrounding_setup = bounds;
                // 19+2+19+2+9 is 51, so this area starts directly under the 20 px toggle strip.
                surrounding_setup.Y = bounds.Bottom - (19+2+19+2+9); //button area
                surrounding_setup.Height = 51; //button area
                surrounding_setup.Inflate(-2, -2); //button area

                Rectangle setupCircle = surrounding_setup;
                setupCircle.X += 2;
                setupCircle.Y += 2;
                setupCircle.Height = 12;
                setupCircle.Width = 12;

                // The 8x8 rectangle sits 2 px inside the 12x12 circle, so filling it white leaves
                // a black ring.
                Rectangle setupidentity = surrounding_setup;
                setupidentity.X += 4;
                setupidentity.Y += 4;
                setupidentity.Height = 8;
                setupidentity.Width = 8;

                // The label box starts 15 px right of the circle, is raised 2 px and made 15 px
                // tall to line the text up with the circle. Its width is the full component width.
                Rectangle setupbutton_actualsetup = setupCircle;
                setupbutton_actualsetup.X += 15;
                setupbutton_actualsetup.Y -= 2;
                setupbutton_actualsetup.Height += 3;
                setupbutton_actualsetup.Width = bounds.Width;

                Rectangle updatecircle = surrounding_setup;
                updatecircle.X += 2;
                updatecircle.Y += 16;
                updatecircle.Height = 12;
                updatecircle.Width = 12;

                Rectangle updateidentity = surrounding_setup;
                updateidentity.X +=4;
                updateidentity.Y +=18;
                updateidentity.Height = 8;
                updateidentity.Width =8;

                Rectangle updatebutton_actualsetup = updatecircle;
                updatebutton_actualsetup.X += 15;
                updatebutton_actualsetup.Width = bounds.Width;


                // Only the dot rectangle for the selected option is recomputed here; the other
                // keeps its last value, and drawButton reads only the one matching the flag.
                if (HoldingToolorNot)
                {
                    // A 6x6 dot offset 3 px into the 12x12 circle is centred on 6, the same centre
                    // as the white 8x8 ring.
                    Rectangle holdingToolButton1 = setupCircle;
                    holdingToolButton1.X += 3;
                    holdingToolButton1.Y += 3;
                    holdingToolButton1.Height = 6;
                    holdingToolButton1.Width = 6;
                    holdingToolButton = holdingToolButton1;
                }
                else
                {
                    Rectangle holdingMeButton1 = updatecircle;
                    holdingMeButton1.X += 3;
                    holdingMeButton1.Y += 3;
                    holdingMeButton1.Height = 6;
                    holdingMeButton1.Width = 6;
                    holdingMeButton = holdingMeButton1;
                }
                
                // These fields are read by drawButton, Render and the mouse handlers instead of
                // being recomputed there.
                workingArea = toggleButton;
                setupButton = setupCircle;
                setupIdentity = setupidentity;
                setupText = setupbutton_actualsetup;
                updateButton = updatecircle;
                updateIdentity = updateidentity;
                updateText = updatebutton_actualsetup;
            }
            else
            {
                // When collapsed, only the 20 px toggle strip is added and workingArea is the only
                // rectangle set.
                bounds.Height += 20;

                Rectangle smallButton = bounds;
                smallButton.Y = bounds.Bottom - 20;
                smallButton.Height = 20;
                smallButton.Inflate(-2, -2);

                Rectangle smallEnlarged = bounds;
                smallEnlarged.Y = bounds.Bottom - 20;
                smallEnlarged.Height = 20;
                smallEnlarged.Inflate(-2, -2);
                workingArea = smallButton;
            }
            // Writing back the grown bounds makes the component's outline include the panel.
            this.Bounds = bounds;
        }

        public override void ExpireLayout()
        {
            base.ExpireLayout();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void drawButton(Graphics graphics)
        {
            Font buttonFont = new Font("Lao UI", 8, FontStyle.Regular);
            buttonFont = GH_FontServer.StandardAdjusted;
            // Nothing is drawn when collapsed, so Render can call this in both states.
            if (ExpandUI)
            {
                //Draw Circle for Setup//
                graphics.FillEllipse(Brushes.Black, setupButton);
                graphics.FillEllipse(Brushes.White, setupIdentity);
                // The label is only drawn; RespondToMouseDown tests the circle alone, so clicking
                // the text does nothing.
                graphics.DrawString("Setup", buttonFont, Brushes.Black, (RectangleF)setupText);

                //Draw Circle for Update//

                graphics.FillEllipse(Brushes.Black, updateButton);
                graphics.FillEllipse(Brushes.White, updateIdentity);
                graphics.DrawString("Use", buttonFont, Brushes.Black, (RectangleF)updateText);

                //Holding Tool Or Holding Me
                if (HoldingToolorNot)
                    graphics.FillEllipse(Brushes.Black, holdingToolButton);
                else
                    graphics.FillEllipse(Brushes.Black, holdingMeButton);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
              {
            // The base render runs first so the panel paints on top of the component body.
            base.Render(canvas, graphics, channel);
            Font font = new Font("Arial", 7f, FontStyle.Regular);
            font = GH_FontServer.StandardAdjusted;
            // The panel is drawn only in the Objects channel; other channels get just the base
            // render.
            if (channel == GH_CanvasChannel.Objects)
            {
                if (ExpandUI)
                {
                    // The caption names the state a double-click switches to, so it reads False
                    // while the panel is expanded.
                    var capsule = GH_Capsule.CreateTextCapsule(workingArea, workingArea, GH_Palette.Grey, "Expand: False", font, 2, 2);
                    // The capsule follows the owner's locked state and is never drawn as selected.
                    capsule.Render(graphics, false, ((IGH_ActiveObject)base.Owner).Locked, false);
                    drawButton(graphics);
                    capsule.Dispose();
                }
                else
                {
                    var capsule = GH_Capsule.CreateTextCapsule(workingArea, workingArea, GH_Palette.Grey, "Expand: True", font, 2, 2);
                    capsule.Render(graphics, false, ((IGH_ActiveObject)base.Owner).Locked, false);
                    drawButton(graphics);
                    capsule.Dispose();
                }
            }
        }

        public override GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            // Only the left button is handled here, and every click, hit or not, still passes to
            // the base handler at the end.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Hit-testing uses the 12x12 circles only, not their labels.
                RectangleF rec0 = setupButton;
                RectangleF rec1 = updateButton;
                if (rec0.Contains(e.CanvasLocation))
                {
                    HoldingToolorNot = true;
                    IGH_Param toolOrProcess = dependents[0];
                    // Any other existing parameter with the same name is removed first, and an already
                    // registered one is kept, so clicking Setup again does not add a duplicate.
                    if (myOwner.Params.Input.Any(param => param.Name == toolOrProcess.Name && param != toolOrProcess))
                        myOwner.Params.UnregisterInputParameter(myOwner.Params.Input.First(param => param.Name == toolOrProcess.Name && param != toolOrProcess), true);
                    // Inserted at input position 1 and, below, at output position 2, after the
                    // owner's existing leading parameters.
                    if (!myOwner.Params.Input.Contains(toolOrProcess))
                        myOwner.Params.RegisterInputParam(toolOrProcess, 1);
                    toolOrProcess = dependents[1];
                    if (myOwner.Params.Output.Any(param => param.Name == toolOrProcess.Name && param != toolOrProcess))
                        myOwner.Params.UnregisterOutputParameter(myOwner.Params.Output.First(param => param.Name == toolOrProcess.Name && param != toolOrProcess), true);
                    if (!myOwner.Params.Output.Contains(toolOrProcess))
                        myOwner.Params.RegisterOutputParam(toolOrProcess, 2);
                    // OnParametersChanged reports the changed parameter lists, and
                    // ExpireSolution(true) recomputes the owner with the new set.
                    myOwner.Params.OnParametersChanged();
                    myOwner.ExpireSolution(true);
                }
                else if (rec1.Contains(e.CanvasLocation))
                {
                    // Use removes the first input and output whose names match the dependents,
                    // which may be the dependent instances themselves; one of each is removed per
                    // click.
                    HoldingToolorNot = false;
                    IGH_Param toolOrProcess = dependents[0];
                    if (myOwner.Params.Input.Any(param => param.Name == toolOrProcess.Name))
                        myOwner.Params.UnregisterInputParameter(myOwner.Params.Input.First(param => param.Name == toolOrProcess.Name), true);
                    toolOrProcess = dependents[1];
                    if (myOwner.Params.Output.Any(param => param.Name == toolOrProcess.Name))
                        myOwner.Params.UnregisterOutputParameter(myOwner.Params.Output.First(param => param.Name == toolOrProcess.Name), true);
                    myOwner.Params.OnParametersChanged();
                    myOwner.ExpireSolution(true);
                }
            }
            return base.RespondToMouseDown(sender, e);
        }

        public override GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // The toggle strip is the only double-click target, and it lies above the circle
                // area, so the two never overlap.
                RectangleF rec0 = (RectangleF)workingArea;
                if (rec0.Contains(e.CanvasLocation))
                {
                    if (ExpandUI)
                        ExpandUI = false;
                    else
                        ExpandUI = true;
                    // Requests a recompute of the owner after the flag changes.
                    myOwner.ExpireSolution(true);
                }
            }
            return base.RespondToMouseDoubleClick(sender, e);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Keys are suffixed with myName, so attributes built with different names keep
            // separate values in the same chunk. ExpandUI is stored as the text True or False.
            writer.SetString("ExpandUI" + myName, ExpandUI.ToString());
            writer.SetBoolean("holdingToolOrNot" + myName, HoldingToolorNot);
            return base.Write(writer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Read(GH_IO.Serialization.GH_IReader reader)

        {
            string value = null;
            reader.TryGetString("ExpandUI" + myName, ref value);
            // If the key is absent, value stays null, and Convert.ToBoolean returns false for a
            // null string, so the panel then opens collapsed.
            ExpandUI = Convert.ToBoolean(value);

            // Unlike ExpandUI, the holding flag is read directly as a boolean, with no try-style
            // fallback.
            HoldingToolorNot = reader.GetBoolean("holdingToolOrNot" + myName);
            return base.Read(reader);
        }
    }
}
