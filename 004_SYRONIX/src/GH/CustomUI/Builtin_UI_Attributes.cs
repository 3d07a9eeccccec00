/*
 * Extends a Grasshopper component's box with groups of built-in controls (sliders, dropdowns,
 * checklists, switches, colour swatches, calendars and buttons), laying them out under the
 * component body, drawing them, routing mouse input to them and saving their state with the
 * document. Layout widens the box to the widest group, gives every element one shared label width,
 * then lets each group grow a running rectangle downward. Mouse down, move and up share the flags
 * and the active slider and button fields: a press sets a flag and captures the mouse, moves drag,
 * and the release commits and clears. Write and Read address groups and elements by list index, so
 * Read only overwrites state in a group list that already has the saved shape and order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper;
using SYRONIX.GH.CustomUI.Containers;
using System.Windows.Forms;
using Grasshopper.GUI;
using SYRONIX.GH.Params;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using System.Diagnostics;

namespace SYRONIX.GH.CustomUI
{
    public class Builtin_UI_Attributes : Grasshopper.Kernel.Attributes.GH_ComponentAttributes
    {
        /// <summary>
        /// Group list handed in by the owner component and stored as the same reference. Its order
        /// sets the vertical layout order and the indices used in the saved chunk names.
        /// </summary>
        private List<Builtin_UI_Group> uiGroups;
        /// <summary>
        /// Slider picked up by the last left press on a grab area; mouse move and mouse up use it
        /// only while sliderFlag is true.
        /// </summary>
        Builtin_Slider_UI activeSlider;
        /// <summary>
        /// Button pressed by the last left press on a button rail; mouse up resets it while
        /// buttonFlag is true.
        /// </summary>
        Builtin_Button_UI activeButton;

        /// <summary>
        /// True from a left press on a slider grab area until the left release. While it is set,
        /// every mouse move is treated as a drag of activeSlider.
        /// </summary>
        private bool sliderFlag;

        /// <summary>
        /// Set when a hover over a slider grab, dropdown box or switch rail changes the cursor. The
        /// next move outside all of those clears it, resets the cursor and releases the mouse, so
        /// the reset happens once.
        /// </summary>
        private bool changeFlag;

        /// <summary>
        /// True from a left press on a button rail until the left release.
        /// </summary>
        private bool buttonFlag;

        public Builtin_UI_Attributes(GH_Component owner, List<Builtin_UI_Group> _UI_Groups) : base(owner)
        {
            uiGroups = _UI_Groups;
        }
        /// <summary>
        /// Widest MinWidth over all groups, or 0 when there are no groups. FixLayout compares it
        /// with the current body width.
        /// </summary>
        private float MinimumBoundsWidth
        {
            get
            {
                float r = 0;

                foreach (var item in uiGroups)
                {
                    r = Math.Max(item.MinWidth, r);
                }
                return r;
            }

        }
        /// <summary>
        /// Finds the widest NameWidth among elements that have a left label and gives that width to
        /// every element, labelled or not, so controls in all groups line up in one column.
        /// Example: labelled names 40 and 65 wide give all elements 65; with no labelled elements
        /// every element gets 0.
        /// </summary>
        protected void Set_Minimum_LeftLabel_Bounds_Width()
        {
            List<UI_Element> allElements = uiGroups.Select(group => group.UIElements).SelectMany(x => x).ToList();
            float maxW = 0;
            foreach (var item in allElements)
            {
                if (item.HasLeftLabel)
                {
                    maxW = Math.Max(item.NameWidth, maxW);
                }
            }
            foreach (var item in allElements)
            {
                item.MinimumLabelWidth = maxW;
            }
        }
        /// <summary>
        /// Order matters: base layout sets the body, label widths are shared, FixLayout widens it
        /// (a dropdown's minimum width counts the shared label), then each group is placed below
        /// the previous one. Each group takes the running rectangle and returns the grown one.
        /// </summary>
        protected override void Layout()
        {
            base.Layout();
            Set_Minimum_LeftLabel_Bounds_Width();
            FixLayout();
            // Starts from the bounds after FixLayout, so every group is laid out at the widened
            // width.
            RectangleF r = Bounds;
            for (int m = 0; m < uiGroups.Count; m++)
            {
                // Each group receives the rectangle returned by the one before, so groups stack in
                // list order.
                r = uiGroups[m].Layout(r);
            }
            // Adds a 4 unit margin under the last group before the result becomes the component
            // bounds.
            r.Height += 4;
            Bounds = r;
            

        }
        /// <summary>
        /// Draws the standard component first so the controls paint over it. Only the Objects
        /// channel draws controls; the selected, locked and hidden states are passed on for each
        /// group to pick its look.
        /// </summary>
        protected override void Render(Grasshopper.GUI.Canvas.GH_Canvas canvas, System.Drawing.Graphics graphics, Grasshopper.GUI.Canvas.GH_CanvasChannel channel)
        {
            base.Render(canvas, graphics, channel);

            if (channel == Grasshopper.GUI.Canvas.GH_CanvasChannel.Objects)
            {
                for (int i = 0; i < uiGroups.Count; i++)
                {
                    uiGroups[i].Render(graphics, Selected, Owner.Locked, Owner.Hidden);
                }
            }
        }

        #region Event handlers
        /// <summary>
        /// Ends a slider drag or a button press started in RespondToMouseDown. Only left releases
        /// are handled here; anything else, or a left release with neither flag set, goes to the
        /// base class.
        /// </summary>
        public override GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            if (e.Button == MouseButtons.Left)
            {
                GH_Component component = Owner as GH_Component;
                if (sliderFlag)
                {
                    // Folds the drag offset into ScrollStartX so the next drag starts where this
                    // one ended. Example: ScrollStartX 10 and a final DeltaX of 25 give 35, and
                    // DeltaX returns to 0.
                    activeSlider.ScrollStartX += activeSlider.DeltaX;
                    activeSlider.DeltaX = 0;
                    sliderFlag = false;
                    activeSlider.isBeingChanged = sliderFlag;
                    // Recomputes once more with the slider's final position now that
                    // isBeingChanged is false.
                    component.ExpireSolution(true);
                    // Release hands back the mouse capture taken on the press.
                    return GH_ObjectResponse.Release;
                }

                if (buttonFlag)
                {
                    // Calls ResetValues on the pressed button, clears the flag and recomputes,
                    // closing the press that set a value through ChangeValues.
                    activeButton.ResetValues();
                    buttonFlag = false;
                    component.ExpireSolution(true);
                    return GH_ObjectResponse.Release;
                }


            }

            return base.RespondToMouseUp(sender, e);
        }

        /// <summary>
        /// Left presses on an unlocked component are tested against the groups in list order, and
        /// the first hit wins. In each group the header toggle is tested first, and elements are
        /// tested only when the group is open.
        /// </summary>
        public override GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            if (e.Button == MouseButtons.Left)
            {
                GH_Component component = Owner as GH_Component;

                if (!Owner.Locked)
                {
                    foreach (var uiGroup in uiGroups)
                    {
                        if (uiGroup.ButtonSpacerBounds.Contains(e.CanvasLocation))
                        {
                            // Toggles the group open or closed and expires the solution, which
                            // leads to a new layout with the group's new height.
                            uiGroup.Openflag = !uiGroup.Openflag;
                            component.ExpireSolution(true);
                            return GH_ObjectResponse.Handled;
                        }
                        if (uiGroup.Openflag)
                        {
                            for (int j = 0; j < uiGroup.UIElements.Count; j++)
                            {
                                // A press on a slider's grab area records the canvas X where the
                                // drag began and returns Capture, so later moves and the release
                                // come to this object even outside its bounds.
                                if (uiGroup.UIElements[j] is Builtin_Slider_UI slider1 && slider1.SliderGrabBounds.Contains(e.CanvasLocation))
                                {
                                    activeSlider = slider1;
                                    activeSlider.DragMouseStartX = e.CanvasLocation.X;
                                    sliderFlag = true;
                                    activeSlider.isBeingChanged = sliderFlag;
                                    component.ExpireSolution(true);
                                    return GH_ObjectResponse.Capture;
                                }
                                else if (uiGroup.UIElements[j] is Builtin_Dropdown_UI dropDown1)
                                {

                                    // A dropdown has one box per entry and a context menu at the
                                    // same index; the menu opens at the screen cursor position. No
                                    // solution is expired here.
                                    for (int k = 0; k < dropDown1.ContentBorderBound.Count; k++)
                                    {
                                        if (dropDown1.ContentBorderBound[k].Contains(e.CanvasLocation))
                                        {
                                            dropDown1.ContextMenus[k].Show(Cursor.Position);
                                            return GH_ObjectResponse.Handled;
                                        }
                                    }


                                }
                                else if (uiGroup.UIElements[j] is Builtin_CheckList_UI enumlist)
                                {
                                    // A checklist has a single box and a single context menu.
                                    if (enumlist.ContentBorderBound.Contains(e.CanvasLocation))
                                    {
                                        enumlist.ContextMenus.Show(Cursor.Position);
                                        return GH_ObjectResponse.Handled;
                                    }
                                }
                                else if (uiGroup.UIElements[j] is Builtin_Switch_UI switch1)
                                {
                                    // The index of the rail that was hit goes to ChangeValues, and
                                    // the solution is recomputed at once.
                                    for (int k = 0; k < switch1.Switch_Rail_Bounds.Count; k++)
                                    {
                                        if (switch1.Switch_Rail_Bounds[k].Contains(e.CanvasLocation))
                                        {
                                            switch1.ChangeValues(k);
                                            component.ExpireSolution(true);
                                            return GH_ObjectResponse.Handled;
                                        }
                                    }
                                }
                                else if (uiGroup.UIElements[j] is Builtin_ColourSwatch_UI colourSwatch)
                                {
                                    // Each colour box opens its own context menu at the same
                                    // index.
                                    for (int k = 0; k < colourSwatch.SwatchColourBox_Bounds.Count; k++)
                                    {
                                        if (colourSwatch.SwatchColourBox_Bounds[k].Contains(e.CanvasLocation))
                                        {
                                            colourSwatch.ContextMenus[k].Show(Cursor.Position);
                                            return GH_ObjectResponse.Handled;

                                        }
                                    }
                                }
                                else if (uiGroup.UIElements[j] is Builtin_Calendar_UI calendar)
                                {
                                    // The loop runs over ContextMenus but indexes
                                    // ContentBorderBound, so the calendar needs at least as many
                                    // bounds as menus.
                                    for (int k = 0; k < calendar.ContextMenus.Count; k++)
                                    {
                                        if (calendar.ContentBorderBound[k].Contains(e.CanvasLocation))
                                        {
                                            calendar.ContextMenus[k].Show(Cursor.Position);
                                            return GH_ObjectResponse.Handled;

                                        }
                                    }
                                }
                                else if (uiGroup.UIElements[j] is Builtin_Button_UI button)
                                {
                                    // A button press sets its value through ChangeValues and
                                    // captures the mouse, so RespondToMouseUp sees the release and
                                    // resets it.
                                    for (int k = 0; k < button.Button_Rail_Bounds.Count; k++)
                                    {
                                        if (button.Button_Rail_Bounds[k].Contains(e.CanvasLocation))
                                        {
                                            buttonFlag = true;
                                            activeButton = button;
                                            button.ChangeValues(k);
                                            component.ExpireSolution(true);
                                            return GH_ObjectResponse.Capture;

                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            // Presses that hit no control, or that come while the component is locked, go to the
            // base class, which handles parameter grips and selection.
            return base.RespondToMouseDown(sender, e);
        }

        /// <summary>
        /// While a slider drag is active every move updates the drag. Otherwise, on an unlocked
        /// component, hovering over a slider grab, dropdown box or switch rail in an open group
        /// changes the cursor.
        /// </summary>
        public override GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            if (sliderFlag)
            {
                GH_Component owner = (GH_Component)Owner;
                // DeltaX is the offset from the press point in canvas units; ScrollStartX stays
                // unchanged until release. Example: a press at X 100 and a move to 130 give a
                // DeltaX of 30.
                activeSlider.DeltaX = e.CanvasLocation.X - activeSlider.DragMouseStartX;
                Instances.CursorServer.AttachCursor(sender, nameof(Grasshopper));
                // Expires the solution on every move so outputs follow the drag live.
                owner.ExpireSolution(true);
                return GH_ObjectResponse.Ignore;
            }
            if (!Owner.Locked)
            {
                foreach (var uiElement in uiGroups)
                {
                    if (uiElement.Openflag)
                    {
                        for (int j = 0; j < uiElement.UIElements.Count; j++)
                        {
                            // On a hover over a grab area the cursor is set through the cursor
                            // server; dropdowns and switches use the hand cursor.
                            if (uiElement.UIElements[j] is Builtin_Slider_UI slider1 && slider1.SliderGrabBounds.Contains(e.CanvasLocation))
                            {
                                changeFlag = true;
                                Instances.CursorServer.AttachCursor(sender, "Build by Grasshopper");
                                return GH_ObjectResponse.Capture;
                            }
                            else if (uiElement.UIElements[j] is Builtin_Dropdown_UI dropDown1)
                            {
                                for (int k = 0; k < dropDown1.ContentBorderBound.Count; k++)
                                {
                                    if (dropDown1.ContentBorderBound[k].Contains(e.CanvasLocation))
                                    {
                                        changeFlag = true;
                                        sender.Cursor = Cursors.Hand;
                                        return GH_ObjectResponse.Capture;
                                    }
                                }
                            }
                            else if (uiElement.UIElements[j] is Builtin_Switch_UI switch1)
                            {
                                for (int k = 0; k < switch1.Switch_Rail_Bounds.Count; k++)
                                {
                                    if (switch1.Switch_Rail_Bounds[k].Contains(e.CanvasLocation))
                                    {
                                        changeFlag = true;
                                        sender.Cursor = Cursors.Hand;
                                        return GH_ObjectResponse.Capture;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached only when the pointer is over none of the controls above, so the changed
            // cursor is restored once and the capture released.
            if (changeFlag)
            {
                changeFlag = false;
                Instances.CursorServer.ResetCursor(sender);
                return GH_ObjectResponse.Release;
            }

            return base.RespondToMouseMove(sender, e);
        }

        /// <summary>
        /// Left double clicks are handled here for sliders in open groups only. A left double click
        /// that hits no slider returns Ignore and does not reach the base class.
        /// </summary>
        public override GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            if (e.Button == MouseButtons.Left)
            {
                GH_Component component = Owner as GH_Component;
                foreach (var uiGroup in uiGroups)
                {
                    if (uiGroup.Openflag)
                    {

                        for (int j = 0; j < uiGroup.UIElements.Count; j++)
                        {
                            if (uiGroup.UIElements[j] is Builtin_Slider_UI uI_Slider)
                            {
                                // Double click on the slider's label text opens Grasshopper's
                                // number slider popup. A temporary GH_NumberSlider carries the
                                // range, digits and value in and out.
                                if (uI_Slider.SliderLabelTxtBounds.Contains(e.CanvasLocation))
                                {
                                    GH_NumberSlider slider = new GH_NumberSlider();
                                    slider.NickName = uI_Slider.Name;
                                    slider.Slider.Maximum = (decimal)uI_Slider.MaxValue;
                                    slider.Slider.Minimum = (decimal)uI_Slider.MinValue;
                                    slider.Slider.DecimalPlaces = uI_Slider.Digits;
                                    // Zero digits maps to integer accuracy; any other count uses
                                    // float accuracy with that many decimal places.
                                    slider.Slider.Type = uI_Slider.Digits == 0 ? Grasshopper.GUI.Base.GH_SliderAccuracy.Integer : Grasshopper.GUI.Base.GH_SliderAccuracy.Float;
                                    slider.Slider.Value = (decimal)uI_Slider.CurrentValue;
                                    GH_NumberSliderPopup popup = new GH_NumberSliderPopup();
                                    GH_EtoUtil.CenterFormOnCursor(popup, true);
                                    popup.Setup(slider);
                                    var result = popup.ShowModal();

                                    // On OK the edited range, value and digits are copied back,
                                    // and ResetSliderFlag is set. An integer type stores 0 digits
                                    // whatever DecimalPlaces says.
                                    if (result)
                                    {
                                        uI_Slider.ResetSliderFlag = true;
                                        uI_Slider.MaxValue = (double)slider.Slider.Maximum;
                                        uI_Slider.MinValue = (double)slider.Slider.Minimum;
                                        uI_Slider.CurrentValue = (double)slider.Slider.Value;
                                        uI_Slider.Digits = slider.Slider.Type == Grasshopper.GUI.Base.GH_SliderAccuracy.Integer ? 0 : slider.Slider.DecimalPlaces;
                                        // Redraws the component and recomputes with the new slider
                                        // settings.
                                        Owner.OnDisplayExpired(false);
                                        component.ExpireSolution(true);
                                        return GH_ObjectResponse.Handled;
                                    }
                                    else
                                    {
                                        // Cancelling still reports the click as handled, so the
                                        // slider keeps its old settings.
                                        return GH_ObjectResponse.Handled;
                                    }
                                }
                                // Double click on the slider body opens an inline text box over
                                // the slider bounds, filled with the current value and drawn with
                                // the canvas view transform.
                                if (uI_Slider.SliderBounds.Contains(e.CanvasLocation))
                                {
                                    string value = uI_Slider.CurrentValue.ToString();

                                    TextBox_Slider textbox = new TextBox_Slider(this, uI_Slider, uI_Slider.SliderBounds);
                                    textbox.ShowTextInputBox(sender, value, true, true, sender.Viewport.XFormMatrix(Grasshopper.GUI.Canvas.GH_Viewport.GH_DisplayMatrix.View));
                                    return GH_ObjectResponse.Handled;
                                }
                            }
                        }
                    }

                }
                return GH_ObjectResponse.Ignore;
            }

            return base.RespondToMouseDoubleClick(sender, e);
        }

        /// <summary>
        /// Keeps the base tooltip except over a dropdown's left label, where a fixed title and text
        /// with the owner's 24x24 icon replace it. The first dropdown label that contains the point
        /// wins.
        /// </summary>
        public override void SetupTooltip(PointF canvasPoint, GH_TooltipDisplayEventArgs e)
        {
            base.SetupTooltip(canvasPoint, e);
            for (int i = 0; i < uiGroups.Count; i++)
            {
                for (int j = 0; j < uiGroups[i].UIElements.Count; j++)
                {
                    if (uiGroups[i].UIElements[j] is Builtin_Dropdown_UI uiElement)
                    {

                        if (uiElement.LeftLabel.Contains(canvasPoint))
                        {
                            e.Icon = Owner.Icon_24x24;
                            e.Title = "Disciplined Parameter";
                            e.Text = ": Assigning a certain value to that Parameter.";
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Widens the body when the widest group needs more room, then lays the input and output
        /// parameters out again against the new edges. Example: width 100 and MinimumBoundsWidth
        /// 140 give a difference of 40, so X moves left by 20 and the width becomes 140, keeping
        /// the box centred.
        /// </summary>
        protected void FixLayout()
        {
            float originalWidth = Bounds.Width;
            float tempw = MinimumBoundsWidth;

            float neww = 0;

            if (tempw > originalWidth)
            {
                neww = tempw - originalWidth;
                Bounds = new RectangleF(Bounds.X - neww / 2, Bounds.Y, tempw, Bounds.Height);
            }

            // Inner rectangle between the input and output parameter columns with 5 units of gap
            // on each side, shrunk by 2 at top and bottom before the parameter grips are placed.
            RectangleF rectangleF = new RectangleF
            {
                X = Bounds.X + Owner.Params.InputWidth + 5,
                Y = Bounds.Y,
                Width = Bounds.Width - Owner.Params.InputWidth - Owner.Params.OutputWidth - 10,
                Height = Bounds.Height,

            };
            rectangleF.Inflate(0, -2f);
            Grasshopper.Kernel.Attributes.GH_ComponentAttributes.LayoutInputParams(Owner, rectangleF);
            Grasshopper.Kernel.Attributes.GH_ComponentAttributes.LayoutOutputParams(Owner, rectangleF);
        }
        /// <summary>
        /// Saves a group count, then one chunk per group named by appending the index, holding the
        /// open flag, the element count and one nested chunk per element. Indices are appended as
        /// plain decimal text, so group 0 element 2 uses the chunk "SYRONIX.UIMessage02". Dropdown,
        /// checklist, slider, switch and colour elements write a type tag; other elements get an
        /// empty chunk, which Read skips.
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            //total group count
            writer.SetInt32("SYRONIX.UIMessage.Count", uiGroups.Count);

            for (int i = 0; i < uiGroups.Count; i++)
            {
                var uiGroup = writer.CreateChunk("SYRONIX.UIMessage" + i.ToString());
                uiGroup.SetBoolean("SYRONIX.UIMessage.UIGroup.Openflag" + i.ToString(), uiGroups[i].Openflag);
                //element count in group
                uiGroup.SetInt32("SYRONIX.UIMessage.UIGroup.UIElements.Count" + i.ToString(), uiGroups[i].UIElements.Count);
                for (int j = 0; j < uiGroups[i].UIElements.Count; j++)
                {
                    var uiElement = uiGroup.CreateChunk("SYRONIX.UIMessage" + i.ToString() + j.ToString());
                    if (uiGroups[i].UIElements[j] is Builtin_Dropdown_UI dropDown)
                    {
                        uiElement.SetString("UIElementType", "DropDown");
                        // The key ending in "ID" holds the number of dropdown boxes. For each box
                        // the selected text, selected index, option count and every option are
                        // stored, with the box and option indices appended to the key.
                        uiElement.SetInt32("SYRONIX.UIMessage.UIGroup.UIElements.DropDown.ID" + i.ToString() + j.ToString(), dropDown.Contents.Count);

                        for (int k = 0; k < dropDown.Contents.Count; k++)
                        {
                            uiElement.SetString("SYRONIX.UIMessage.UIElement.DropDown.Content.Seletion" + i.ToString() + j.ToString() + k.ToString(), dropDown.Selections[k]);
                            uiElement.SetInt32("SYRONIX.UIMessage.UIElement.DropDown.ContentSelectionID" + i.ToString() + j.ToString() + k.ToString(), dropDown.SelectionsID[k]);
                            uiElement.SetInt32("SYRONIX.UIMessage.UIElement.DropDown.ContentCount" + i.ToString() + j.ToString() + k.ToString(), dropDown.Contents[k].Count);
                            for (int l = 0; l < dropDown.Contents[k].Count; l++)
                            {
                                uiElement.SetString("SYRONIX.UIMessage.UIElement.DropDown.Content" + i.ToString() + j.ToString() + k.ToString() + l.ToString(), dropDown.Contents[k][l]);
                            }

                        }
                    }
                    else if (uiGroups[i].UIElements[j] is Builtin_CheckList_UI enumList)
                    {
                        uiElement.SetString("UIElementType", "EnumList");
                        uiElement.SetInt32("SYRONIX.UIMessage.UIGroup.UIElements.EnumList.ID.Selection.Count" + i.ToString() + j.ToString(), enumList.SelectionsDic.Count);
                        uiElement.SetInt32("SYRONIX.UIMessage.UIGroup.UIElements.EnumList.ID.Content.Count" + i.ToString() + j.ToString(), enumList.Contents.Count);

                        for (int k = 0; k < enumList.SelectionsDic.Count; k++)
                        {
                            // Checklist entries are written in the dictionary's key order, each
                            // key and its text under the same k, followed by every content string.
                            uiElement.SetString("SYRONIX.UIMessage.UIElements.EnumList.IDSelection" + i.ToString() + j.ToString() + k.ToString(), enumList.SelectionsDic[enumList.SelectionsDic.Keys.ToList()[k]]);
                            uiElement.SetInt32("SYRONIX.UIMessage.UIElements.EnumList.ID" + i.ToString() + j.ToString() + k.ToString(), enumList.SelectionsDic.Keys.ToList()[k]);
                        }

                        for (int k = 0; k < enumList.Contents.Count; k++)
                        {
                            uiElement.SetString("SYRONIX.UIMessage.UIElements.EnumList.Content" + i.ToString() + j.ToString() + k.ToString(), enumList.Contents[k]);
                        }
                    }
                    else if (uiGroups[i].UIElements[j] is Builtin_Slider_UI slider)
                    {

                        // Slider keys have no index suffix; they stay distinct because each
                        // element has its own chunk.
                        uiElement.SetString("UIElementType", "Slider");
                        uiElement.SetBoolean("SYRONIX.UIMessage.UIElements.Slider.ResetSliderFlag", slider.ResetSliderFlag);
                        uiElement.SetDouble("SYRONIX.UIMessage.UIElements.Slider.MaxValue", slider.MaxValue);
                        uiElement.SetDouble("SYRONIX.UIMessage.UIElements.Slider.MinValue", slider.MinValue);
                        uiElement.SetDouble("SYRONIX.UIMessage.UIElements.Slider.CurrentValue", slider.CurrentValue);
                        uiElement.SetInt32("SYRONIX.UIMessage.UIElements.Slider.Digits", slider.Digits);
                    }
                    else if (uiGroups[i].UIElements[j] is Builtin_Switch_UI switch1)
                    {
                        uiElement.SetString("UIElementType", "Switch");
                        uiElement.SetInt32("SYRONIX.UIMessage.UIGroup.UIElements.Switch.Count" + i.ToString() + j.ToString(), switch1.Values.Count);
                        for (int k = 0; k < switch1.Values.Count; k++)
                        {
                            uiElement.SetBoolean("SYRONIX.UIMessage.UIElements.Switch" + i.ToString() + j.ToString() + k.ToString(), switch1.Values[k]);
                        }
                    }
                    else if (uiGroups[i].UIElements[j] is Builtin_ColourSwatch_UI colourSwatch)
                    {
                        uiElement.SetString("UIElementType", "Colour");
                        uiElement.SetInt32("SYRONIX.UIMessage.UIGroup.UIElements.ColourSwatch.Count" + i.ToString() + j.ToString(), colourSwatch.Colours.Count);
                        for (int k = 0; k < colourSwatch.Colours.Count; k++)
                        {
                            uiElement.SetDrawingColor("SYRONIX.UIMessage.UIGroup.UIElements.ColourSwatch.Color" + i.ToString() + j.ToString() + k.ToString(), colourSwatch.Colours[k]);
                        }
                    }


                }
            }
            // The base class then writes the standard component attribute data.
            return base.Write(writer);
        }
        /// <summary>
        /// Restores saved state into the existing groups and elements by index. Any exception, such
        /// as a missing key or a count larger than the current lists, is shown as a warning on the
        /// owner; items restored before it keep their new values, and base.Read runs in every case.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            try
            {
                
				var totalCount = reader.GetInt32("SYRONIX.UIMessage.Count");
				for (int i = 0; i < totalCount; i++)
				{
					var uiGroup = reader.FindChunk("SYRONIX.UIMessage" + i.ToString());
					uiGroups[i].Openflag = uiGroup.GetBoolean("SYRONIX.UIMessage.UIGroup.Openflag" + i.ToString());
					for (int j = 0; j < uiGroup.GetInt32("SYRONIX.UIMessage.UIGroup.UIElements.Count" + i.ToString()); j++)
					{
						GH_IO.Serialization.GH_IReader uiElement = uiGroup.FindChunk("SYRONIX.UIMessage" + i.ToString() + j.ToString());
						// Chunks without a type tag, written for calendars and buttons, are
						// skipped.
						if (!uiElement.ItemExists("UIElementType"))
						{
							continue;
						}
						if (uiElement.GetString("UIElementType") == "DropDown")
						{
							var uiElement_A = uiGroups[i].UIElements[j] as Builtin_Dropdown_UI;
							// Rebuilds a dropdown's selections, selection indices and context
							// menus from the saved data. Each Contents list is cleared and
							// refilled in place, so the dropdown must already hold at least as
							// many content lists as were saved.
							uiElement_A.Selections.Clear();
							uiElement_A.SelectionsID.Clear();
							uiElement_A.ContextMenus.Clear();
							for (int k = 0; k < uiElement.GetInt32("SYRONIX.UIMessage.UIGroup.UIElements.DropDown.ID" + i.ToString() + j.ToString() ); k++)
							{
								uiElement_A.Contents[k].Clear();
								uiElement_A.Selections.Add(uiElement.GetString("SYRONIX.UIMessage.UIElement.DropDown.Content.Seletion" + i.ToString() + j.ToString() + k.ToString()));
								uiElement_A.SelectionsID.Add(uiElement.GetInt32("SYRONIX.UIMessage.UIElement.DropDown.ContentSelectionID" + i.ToString() + j.ToString() + k.ToString()));
								var menu = new ContextMenuStrip();
								for (int l = 0; l < uiElement.GetInt32("SYRONIX.UIMessage.UIElement.DropDown.ContentCount" + i.ToString() + j.ToString() + k.ToString()); l++)
								{
									uiElement_A.Contents[k].Add(uiElement.GetString("SYRONIX.UIMessage.UIElement.DropDown.Content" + i.ToString() + j.ToString() + k.ToString() + l.ToString()));
									// The option at the saved selected index is appended enabled
									// and checked; every other option gets the default menu item.
									// All items use the dropdown's MenuItem_Click handler.
									if (l != uiElement_A.SelectionsID[k])
									{
										GH_DocumentObject.Menu_AppendItem(menu, uiElement_A.Contents[k][l], uiElement_A.MenuItem_Click);
									}
									else
									{
										GH_DocumentObject.Menu_AppendItem(menu, uiElement_A.Contents[k][l], uiElement_A.MenuItem_Click, true, true);
									}

								}
								uiElement_A.ContextMenus.Add(menu);

							}

						}
						else if (uiElement.GetString("UIElementType") == "EnumList")
						{
							var uiElement_B = uiGroups[i].UIElements[j] as Builtin_CheckList_UI;
							// Rebuilds the checklist's selection dictionary, then brings the
							// existing menu items into line: item k is checked exactly when key k
							// is present. Example: saved keys 0 and 2 with three contents leave
							// items 0 and 2 checked and item 1 unchecked.
							uiElement_B.SelectionsDic.Clear();

							for (int k = 0; k < uiElement.GetInt32("SYRONIX.UIMessage.UIGroup.UIElements.EnumList.ID.Selection.Count" + i.ToString() + j.ToString()); k++)
							{
								uiElement_B.SelectionsDic.Add(uiElement.GetInt32("SYRONIX.UIMessage.UIElements.EnumList.ID" + i.ToString() + j.ToString() + k.ToString()), uiElement.GetString("SYRONIX.UIMessage.UIElements.EnumList.IDSelection" + i.ToString() + j.ToString() + k.ToString()));
							}
							for (int k = 0; k < uiElement_B.Contents.Count; k++)
							{
								// Only items that are ToolStripMenuItem are touched; other kinds
								// of entries are left as they are.
								ToolStripMenuItem menuItem = uiElement_B.ContextMenus.Items[k] as ToolStripMenuItem;

								if (menuItem != null)
								{
									if (menuItem.Checked && !uiElement_B.SelectionsDic.ContainsKey(k))
									{
										menuItem.Checked = false;
									}
									else if (!menuItem.Checked && uiElement_B.SelectionsDic.ContainsKey(k))
									{
										menuItem.Checked = true;
									}

								}
							}

						}
						else if (uiElement.GetString("UIElementType") == "Slider")
						{
							var uiElement_C = uiGroups[i].UIElements[j] as Builtin_Slider_UI;
							// Restores the saved range, value, digits and reset flag; the drag
							// fields such as ScrollStartX are not touched here.
							uiElement_C.ResetSliderFlag = uiElement.GetBoolean("SYRONIX.UIMessage.UIElements.Slider.ResetSliderFlag");
							uiElement_C.MaxValue =  uiElement.GetDouble("SYRONIX.UIMessage.UIElements.Slider.MaxValue");
							uiElement_C.MinValue = uiElement.GetDouble("SYRONIX.UIMessage.UIElements.Slider.MinValue");
							uiElement_C.CurrentValue =  uiElement.GetDouble("SYRONIX.UIMessage.UIElements.Slider.CurrentValue");
							uiElement_C.Digits = uiElement.GetInt32("SYRONIX.UIMessage.UIElements.Slider.Digits");
						}
						else if (uiElement.GetString("UIElementType") == "Switch")
						{
							var uiElement_D = uiGroups[i].UIElements[j] as Builtin_Switch_UI;
                            // Replaces the switch values with the saved list, in order.
                            uiElement_D.Values.Clear();

                            for (int k = 0; k < uiElement.GetInt32("SYRONIX.UIMessage.UIGroup.UIElements.Switch.Count" + i.ToString() + j.ToString()); k++)
							{
                                uiElement_D.Values.Add(uiElement.GetBoolean("SYRONIX.UIMessage.UIElements.Switch" + i.ToString() + j.ToString() + k.ToString()));
							}
						}
						else if (uiElement.GetString("UIElementType") == "Colour")
						{
							var uiElement_E = uiGroups[i].UIElements[j] as Builtin_ColourSwatch_UI;
                            // Rebuilds the colours, and for each one a new context menu with a
                            // colour picker that starts at the saved colour and reports to
                            // Colour_changed.
                            uiElement_E.Colours.Clear();
                            uiElement_E.ContextMenus.Clear();
							for (int k = 0; k < uiElement.GetInt32("SYRONIX.UIMessage.UIGroup.UIElements.ColourSwatch." + "Count" + i.ToString() + j.ToString()); k++)
							{
                                uiElement_E.Colours.Add(uiElement.GetDrawingColor("SYRONIX.UIMessage.UIGroup.UIElements.ColourSwatch.Color" + i.ToString() + j.ToString() + k.ToString()));
								var menu = new ContextMenuStrip();
								GH_DocumentObject.Menu_AppendColourPicker(menu, uiElement.GetDrawingColor( "SYRONIX.UIMessage.UIGroup.UIElements.ColourSwatch.Color" + i.ToString() + j.ToString() + k.ToString()), uiElement_E.Colour_changed);
								uiElement_E.ContextMenus.Add(menu);
							}
						}

					}
				}
			}
            catch (Exception exception)
            {
                // The exception message becomes a warning on the owner component instead of
                // failing the whole read.
                Owner.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, exception.Message);
            }
			return base.Read(reader);
		}
        #endregion
    }

}
