/*
 * Replaces a Grasshopper component's attributes to draw one drop-down row per label below the
 * component body and to handle clicks, hover and saving for those rows. The constructor takes the
 * label, content, selection and menu lists from a TPS_XML_Dropdown_UI. Layout first widens the
 * component to fit the widest label and choice, then stacks one row per label, each with a label,
 * box, text area and arrow area. Render draws those rows, a left click on a box opens that row's
 * context menu, and Write and Read store and restore selections and choice lists. Read refills the
 * dropdown object's lists in place and rebuilds its menus.
 */
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace SYRONIX.GH.CustomUI
{


    public class TPS_WeldProg_CustomAttributes : GH_ComponentAttributes
    {
        /// <summary>
        /// Source of the row data; Write and Read go through it directly rather than through the
        /// fields copied below.
        /// </summary>
        TPS_XML_Dropdown_UI ddl;
        readonly List<ContextMenuStrip> menus;
        List<RectangleF> label_rects;
        List<RectangleF> content_rects;
        List<RectangleF> icon_rects;
        List<RectangleF> dropdown_rects;
        List<RectangleF> control_rects;
        readonly List<string> labels;
        readonly List<List<string>> contents;
        readonly List<string> initial_show;
        List<string> selected_Labels;

        /// <summary>
        /// Widest label text, written as a side effect whenever MaxWidth is read and used by Layout
        /// for the label column.
        /// </summary>
        float labelWidth;
        readonly Font valueFont = new Font(GH_FontServer.FamilyStandard, 7);
        readonly int marginSize = 2;
        readonly int valueMargin = 5;
        readonly int valueWidth = 15;

        public TPS_WeldProg_CustomAttributes(GH_Component component, TPS_XML_Dropdown_UI ddl) : base(component)
        {
            this.ddl = ddl;
            this.menus = ddl.ContextMenus;
            this.contents = ddl.Contents;
            this.initial_show = ddl.InitialLabels ?? null;
            this.selected_Labels = ddl.Selections;

            this.labels = ddl.Labels;

        }

        private float MaxWidth
        {
            get
            {
                // Flattens every row's choices so the value column fits the longest choice of any
                // row, then adds a value margin on both sides; e.g. label 40 and choice 60 give 40
                // + (60 + 15) + 6 + 10 = 131.
                var max_width = MaxTextWidth_Dual(this.labels, this.contents.SelectMany(x => x).ToList(), valueFont, marginSize, out labelWidth) + 2 * valueMargin;
                // The component is never laid out narrower than 90, even with short or empty
                // texts.
                var value = Math.Max(max_width, 90);
                return value;
            }
        }


        protected override void Layout()
        {
            base.Layout();
            // Must run before content_width is computed, because reading MaxWidth there is what
            // sets labelWidth.
            ResizeBaseLayoutWidth();
            //Makes sure all lines have their rectangles but relatively standardized widths
            if (label_rects == null) label_rects = new List<RectangleF>();
            if (content_rects == null) content_rects = new List<RectangleF>();
            if (icon_rects == null) icon_rects = new List<RectangleF>();
            if (dropdown_rects == null) dropdown_rects = new List<RectangleF>();
            if (control_rects == null) control_rects = new List<RectangleF>();

            // The box takes the width left after the label column, three margins and two value
            // margins, e.g. width 131 with label 40 gives 131 - 56 = 75.
            var content_width = this.Bounds.Width - (this.labelWidth + 3 * this.marginSize + 2 * this.valueMargin);
            //Defines rects and positioning
            int base_height = 15;
            for (int i = 0; i < labels.Count; ++i)
            {
                //Name Label Box
                var label_rect = new RectangleF(Bounds.X + marginSize + valueMargin, Bounds.Bottom + marginSize, this.labelWidth, base_height);
                if (label_rects.Count == i) label_rects.Add(label_rect); else label_rects[i] = label_rect;
                //Content Box
                var content_rect = new RectangleF(label_rects[i].Right + marginSize, label_rects[i].Y, content_width, base_height);
                if (content_rects.Count == i) content_rects.Add(content_rect); else content_rects[i] = content_rect;
                //Dropdown icon position
                var icon_rect = new RectangleF(content_rects[i].X + this.valueWidth * 0.25f, content_rects[i].Y, content_width - valueWidth, base_height);
                if (icon_rects.Count == i) icon_rects.Add(icon_rect); else icon_rects[i] = icon_rect;
                //Dropdown position
                var ddown = new RectangleF(content_rects[i].Right - valueWidth, content_rects[i].Y, valueWidth, base_height);
                if (dropdown_rects.Count == i) dropdown_rects.Add(ddown); else dropdown_rects[i] = ddown;

                // Each row adds 15 plus a margin above and below; three rows add 3 * 19 = 57.
                Bounds = new RectangleF(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height + base_height + 2 * marginSize);

            }
            // Extra bottom padding after the last row, so three rows grow the component by 61 in
            // total.
            Bounds = new RectangleF(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height + 2 * marginSize);

        }

        /// <summary>
        /// Draws each row laid out above: label, box, current choice (else the initial label) and
        /// arrow button.
        /// </summary>
        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            base.Render(canvas, graphics, channel);
            // Rows are drawn only on the object channel, after the base component body.
            if (channel != GH_CanvasChannel.Objects) return;
            var font = new Font(valueFont.FontFamily, valueFont.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
            Brush brush = Owner.Locked ? UIColors.GrayBrush : UIColors.CustomForeground;
            for (int i = 0; i < label_rects.Count; ++i)
                RenderRow(graphics, font, brush, Selected, Owner.Locked, labels[i], label_rects[i], content_rects[i], icon_rects[i], dropdown_rects[i], valueWidth,
                    i < selected_Labels.Count && selected_Labels[i] != "" ? selected_Labels[i] : initial_show != null && i < initial_show.Count ? initial_show[i] : "");
        }

        /// <summary>
        /// Draws one drop-down row: label, box, the shown text and the arrow button.
        /// </summary>
        internal static void RenderRow(Graphics graphics, Font font, Brush brush, bool selected, bool locked, string label, RectangleF labelBounds,
            RectangleF boxBounds, RectangleF textBounds, RectangleF buttonBounds, int buttonWidth, string text)
        {
            // Label is right-aligned against the box, while the chosen text is left-aligned inside
            // it.
            graphics.DrawString(label, font, brush, labelBounds, GH_TextRenderingConstants.FarCenter);
            using (var box = GH_Capsule.CreateCapsule(boxBounds, GH_Palette.White, 2, 0))
                box.Render(graphics, selected, locked, false);
            graphics.DrawString(text, font, brush, textBounds, GH_TextRenderingConstants.NearCenter);
            // The arrow is centred in the button area and sized from the button width.
            DrawDropDownButton(graphics, new PointF(buttonBounds.X + buttonBounds.Width / 2, buttonBounds.Y + buttonBounds.Height / 2), UIColors.NormalText, buttonWidth, true);
        }

        public override GH_ObjectResponse RespondToMouseDown(Grasshopper.GUI.Canvas.GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (!Owner.Locked)
                {
                    // Uses content_rects by the same index, so a layout must have happened before
                    // the first click.
                    for (int i = 0; i < contents.Count; ++i)
                    {
                        if (content_rects[i].Contains(e.CanvasLocation))
                        {
                            // The menu opens at the screen cursor position, not at the canvas
                            // point, because ContextMenuStrip works in screen coordinates.
                            menus[i].Show(Cursor.Position);
                            return GH_ObjectResponse.Handled;
                        }
                    }
                }

            }
            return base.RespondToMouseDown(sender, e);
        }
        bool mouse_on = false;
        public override GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            for (int i = 0; i < content_rects.Count; ++i)
            {
                if (content_rects[i].Contains(e.CanvasLocation))
                {
                    mouse_on = true;
                    sender.Cursor = Cursors.Hand;
                    // Capturing keeps mouse moves coming to this object while the pointer is over
                    // a box, so leaving it can be detected.
                    return GH_ObjectResponse.Capture;
                }
            }
            // mouse_on makes the cursor reset and release happen once on leaving, not on every
            // later move.
            if (mouse_on)
            {
                mouse_on = false;
                Instances.CursorServer.ResetCursor(sender);
                return GH_ObjectResponse.Release;
            }
            return base.RespondToMouseMove(sender, e);
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Per row it stores the selected text, its index, the number of choices and each
            // choice under keys built from the row and choice indices.
            for (int i = 0; i < ddl.Contents.Count; ++i)
            {
                writer.SetString("Selected" + i.ToString(), ddl.Selections[i]);
                writer.SetInt32("Selected_ID" + i.ToString(), ddl.SelectionsID[i]);
                writer.SetInt32("Content_Length" + i.ToString(), ddl.Contents[i].Count);
                for (int j = 0; j < ddl.Contents[i].Count; ++j)
                {
                    writer.SetString("Content" + i.ToString() + j.ToString(), ddl.Contents[i][j]);
                }
            }

            return base.Write(writer);
        }
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // The row count comes from the existing Contents lists, not from the file, so those
            // lists must already exist in the same number as when written.
            ddl.Selections.Clear(); ddl.SelectionsID.Clear(); ddl.ContextMenus.Clear();
            for (int i = 0; i < ddl.Contents.Count; ++i)
            {
                ddl.Contents[i].Clear();
                // The saved index is read first so the matching menu item can be checked while the
                // menu is rebuilt.
                int selection_id = reader.GetInt32("Selected_ID" + i.ToString());
                ddl.Selections.Add(reader.GetString("Selected" + i.ToString()));
                ddl.SelectionsID.Add(selection_id);
                var menu = new ContextMenuStrip();
                int length = reader.GetInt32("Content_Length" + i.ToString());
                for (int j = 0; j < length; j++)
                {
                    ddl.Contents[i].Add(reader.GetString("Content" + i.ToString() + j.ToString()));
                    // Every item is wired to the dropdown object's click handler; only the saved
                    // index is appended as enabled and checked.
                    if (j != ddl.SelectionsID[i]) GH_DocumentObject.Menu_AppendItem(menu, ddl.Contents[i][j], ddl.MenuItem_Click);
                    else GH_DocumentObject.Menu_AppendItem(menu, ddl.Contents[i][j], ddl.MenuItem_Click, true, true);
                }
                ddl.ContextMenus.Add(menu);
            }


            // Base data is read after the rows, mirroring Write, which stores its rows before
            // calling the base.
            return base.Read(reader);
        }

        protected void ResizeBaseLayoutWidth()
        {
            float actualWidth = Bounds.Width;

            // Use the larger of the required width and the current width
            float newWidth = Math.Max(MaxWidth, actualWidth);

            // Calculate the difference between the old and new width  
            float widthDifference = 0;
            // The component only grows, never shrinks, to fit the rows.
            if (newWidth > actualWidth)
            {
                widthDifference = newWidth - actualWidth;

                // Adjust the bounds equally on both sides  
                Bounds = new RectangleF(Bounds.X - widthDifference / 2, Bounds.Y, newWidth, Bounds.Height);
            }


            // The body between the input and output parameter columns, with 5 units of padding on
            // each side, is recomputed from the widened bounds.
            var middleBounds = new RectangleF(
                Bounds.X + Owner.Params.InputWidth + 5,
                Bounds.Y,
                Bounds.Width - Owner.Params.InputWidth - Owner.Params.OutputWidth - 10,
                Bounds.Height);


            // Shrinking by a margin top and bottom keeps the parameter grips off the edges; both
            // parameter sides are then laid out against these bounds.
            middleBounds.Inflate(0, -marginSize);
            GH_ComponentAttributes.LayoutInputParams(Owner, middleBounds);
            GH_ComponentAttributes.LayoutOutputParams(Owner, middleBounds);

        }

        protected float MaxTextWidth_Dual( List<string> _labelTxts, List<string> _contentTxts, Font _font, int _margin_size, out float _label_width)
        {
            float maxLabelWidth = 0;
            float maxContentWidth = 0;
            // Measures with the same UI-scaled font that Render draws with, so widths match what
            // is shown.
            _font = new Font(_font.FontFamily, _font.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);

            // Both branches yield the widest label and the widest content independently; equal
            // counts only let one loop cover both lists.
            if (_labelTxts.Count == _contentTxts.Count)
            {
                for (int i = 0; i < _labelTxts.Count; ++i)
                {
                    int labelWidth = GH_FontServer.StringWidth(_labelTxts[i], _font);
                    if (labelWidth > maxLabelWidth) maxLabelWidth = labelWidth;
                    int contentWidth = GH_FontServer.StringWidth(_contentTxts[i], _font);
                    if (contentWidth > maxContentWidth) maxContentWidth = contentWidth;

                }

            }
            else
            {
                for (int i = 0; i < _labelTxts.Count; ++i)
                {
                    int labelWidth = GH_FontServer.StringWidth(_labelTxts[i], _font);
                    if (labelWidth > maxLabelWidth) maxLabelWidth = labelWidth;
                }

                for (int i = 0; i < _contentTxts.Count; ++i)
                {
                    int valWidth = GH_FontServer.StringWidth(_contentTxts[i], _font);
                    if (valWidth > maxContentWidth) maxContentWidth = valWidth;
                }
            }

            // Add value width and additional margin between boxes
            maxContentWidth += valueWidth;
            _label_width = maxLabelWidth;
            // Three margins cover the gaps around the label and box.
            var max_width = maxLabelWidth + maxContentWidth + (_margin_size * 3);

            return max_width;
        }

        protected static void DrawDropDownButton(Graphics graphics, PointF center, Color colour, int rectanglesize, bool isDownward)
        {
            // Sizes use integer division, so a 15-unit button gives pen width 1, a half-span of 3,
            // a top offset of 1 and a tip 2 below centre.
            var pen = new Pen(new SolidBrush(colour)) { Width = rectanglesize / 8 };
            if (isDownward)
            {
                graphics.DrawLines(pen, new PointF[]
                {
                    new PointF(center.X - rectanglesize / 4, center.Y - rectanglesize / 8), // Top-left
                    new PointF(center.X, center.Y + rectanglesize / 6),                    // Bottom-center
                    new PointF(center.X + rectanglesize / 4, center.Y - rectanglesize / 8) // Top-right
                });
            }
            else
            {
                // Draw an upward-pointing chevron  
                graphics.DrawLines(pen, new PointF[]
                {
                    new PointF(center.X - rectanglesize / 4, center.Y + rectanglesize / 8), // Bottom-left
                    new PointF(center.X, center.Y - rectanglesize / 6),                    // Top-center
                    new PointF(center.X + rectanglesize / 4, center.Y + rectanglesize / 8) // Bottom-right
                });
            }


        }
        protected static void DrawCheckSymbol(Graphics graphics, PointF center, Color colour, int rectanglesize)
        {
            // Uses float division, so size 15 gives pen width 1.875 and points at (-3.75, 0), (0,
            // 3.75) and (7.5, -5) from the centre.
            var pen = new Pen(new SolidBrush(colour)) { Width = rectanglesize / 8f };
            // Draw a checkmark symbol  
            graphics.DrawLines(pen, new PointF[]
            {
            new PointF(center.X - rectanglesize / 4f, center.Y), // Start of checkmark  
            new PointF(center.X, center.Y + rectanglesize / 4f), // Middle of checkmark  
            new PointF(center.X + rectanglesize / 2f, center.Y - rectanglesize / 3f) // End of checkmark  
            });
        }
    }
}
