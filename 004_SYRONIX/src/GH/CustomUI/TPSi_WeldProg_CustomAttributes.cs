/*
 * Draws a Grasshopper component with extra rows below its body and saves those rows' state in the
 * document. The upper rows are drop-downs that open context menus, and the lower rows are
 * read-only label/value pairs. All labels, items, selections and menus come from a shared
 * TPSi_XML_Dropdown_UI object. Layout first widens the body to fit the longest texts, which also
 * sets the label column widths. It then stacks the rows under the body, and Render and the mouse
 * handlers use the rectangles it stores. Write and Read store and rebuild the selections, menu
 * items and lower values under indexed keys.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using GH_IO.Serialization;

namespace SYRONIX.GH.CustomUI
{
    public class TPSi_WeldProg_CustomAttributes : GH_ComponentAttributes
    {
        private TPSi_XML_Dropdown_UI _dropdownUi;
        /// <summary>
        /// One menu per drop-down. RespondToMouseDown opens the menu whose index matches the
        /// clicked box.
        /// </summary>
        private readonly List<ContextMenuStrip> _contextMenus;
        /// <summary>
        /// The bounds lists below run parallel to the label lists. Layout adds an entry when the
        /// index equals the list's count and overwrites it otherwise, so the lists are reused
        /// across layouts.
        /// </summary>
        private List<RectangleF> _labelBounds;
        private List<RectangleF> _dropdownBounds;
        private List<RectangleF> _dropdownTextBounds;
        private List<RectangleF> _dropdownButtonBounds;
        private List<RectangleF> _extraBounds;
        private RectangleF _separatorBounds;
        private RectangleF _lowerAreaBounds;
        private List<RectangleF> _lowerLabelBounds;
        private List<RectangleF> _lowerContentBounds;
        /// <summary>
        /// These lists are taken from the drop-down UI object at construction and are read here,
        /// not rebuilt.
        /// </summary>
        private readonly List<string> _labels;
        private readonly List<List<string>> _contents;
        private readonly List<string> _initialLabels;
        private List<string> _selections;
        private readonly List<string> _lowerLabels;
        private readonly List<string> _lowerContents;
        private bool _isHovering;
        private float _labelWidth;
        private float _lowerLabelWidth;
        /// <summary>
        /// Sizes are in points; Render and MaxTextWidth_Dual divide them by GH_GraphicsUtil.UiScale
        /// before use.
        /// </summary>
        private readonly Font _font = new Font(GH_FontServer.FamilyStandard, 7f);
        private readonly Font _lowerFont = new Font(GH_FontServer.FamilyStandard, 6f);
        private readonly int _margin = 2;
        private readonly int _padding = 5;
        private readonly int _buttonWidth = 15;

        public TPSi_WeldProg_CustomAttributes(GH_Component owner, TPSi_XML_Dropdown_UI dropdownUi) : base(owner)
        {
            // Every list below comes from the same UI object, which Write and Read also reach
            // through _dropdownUi.
            _dropdownUi = dropdownUi;
            _contextMenus = _dropdownUi.ContextMenus;
            _contents = _dropdownUi.Contents;
            var initialLabels = _dropdownUi.InitialLabels;
            _initialLabels = initialLabels ?? null;
            _selections = _dropdownUi.Selections;
            _labels = _dropdownUi.Labels;
            _lowerLabels = _dropdownUi.LowerLabels;
            _lowerContents = _dropdownUi.LowerContents;
        }

        /// <summary>
        /// Has side effects: reading it sets _labelWidth and _lowerLabelWidth through the out
        /// parameters, and Layout needs those values.
        /// </summary>
        private float MinimumWidth
        {
            get
            {
                // All drop-down items are flattened into one list, so the widest item across every
                // menu sets the width. Example: widest label 40 and widest item 60 give 40 + (60 +
                // 15 button) + 3*2 margins = 121, plus 2*5 padding = 131.
                float upperWidth = MaxTextWidth_Dual(_labels, _contents.SelectMany(x => x).ToList(), _font, _margin, out _labelWidth) + 2 * _padding;
                float lowerWidth = MaxTextWidth_Dual(_lowerLabels, _lowerContents, _lowerFont, _margin, out _lowerLabelWidth) - _buttonWidth + 2 * _padding;
                // The result never drops below 90 so that a row with short texts still has a
                // usable box.
                float width = Math.Max(upperWidth, 90f);
                return width;
            }
        }

        protected override void Layout()
        {
            // ResizeBaseLayoutWidth must run right after base.Layout and before the widths below
            // are worked out, because it sets _labelWidth and _lowerLabelWidth through
            // MinimumWidth.
            base.Layout();
            ResizeBaseLayoutWidth();
            if (_labelBounds == null)
            {
                _labelBounds = new List<RectangleF>();
            }

            if (_dropdownBounds == null)
            {
                _dropdownBounds = new List<RectangleF>();
            }

            if (_dropdownTextBounds == null)
            {
                _dropdownTextBounds = new List<RectangleF>();
            }

            if (_dropdownButtonBounds == null)
            {
                _dropdownButtonBounds = new List<RectangleF>();
            }

            if (_extraBounds == null)
            {
                _extraBounds = new List<RectangleF>();
            }

            if (_lowerLabelBounds == null)
            {
                _lowerLabelBounds = new List<RectangleF>();
            }

            if (_lowerContentBounds == null)
            {
                _lowerContentBounds = new List<RectangleF>();
            }

            // The drop-down box fills the width left after the label column, three margins and
            // both paddings. Example: a width of 131 with a label width of 40 leaves 131 - (40 + 6
            // + 10) = 75.
            float dropdownWidth = Bounds.Width - (_labelWidth + 3 * _margin + 2 * _padding);
            float lowerContentWidth = Bounds.Width - (_lowerLabelWidth + 3 * _margin + 2 * _padding);
            int rowHeight = 15;
            int lowerRowHeight = 10;
            // Each row is placed at the current Bounds.Bottom, and the body then grows by 15 + 2*2
            // = 19. The next row therefore starts just below the previous one.
            for (int i = 0; i < _labels.Count; i++)
            {
                RectangleF labelRect = new RectangleF(Bounds.X + _margin + _padding, Bounds.Bottom + _margin, _labelWidth, rowHeight);
                if (_labelBounds.Count == i)
                {
                    _labelBounds.Add(labelRect);
                }
                else
                {
                    _labelBounds[i] = labelRect;
                }

                RectangleF dropdownRect = new RectangleF(_labelBounds[i].Right + _margin, _labelBounds[i].Y, dropdownWidth, rowHeight);
                if (_dropdownBounds.Count == i)
                {
                    _dropdownBounds.Add(dropdownRect);
                }
                else
                {
                    _dropdownBounds[i] = dropdownRect;
                }

                // The text area starts a quarter of the button width into the box and stops where
                // the button begins. With a 75-wide box it starts 3.75 in and is 60 wide.
                RectangleF textRect = new RectangleF(_dropdownBounds[i].X + _buttonWidth * 0.25f, _dropdownBounds[i].Y, dropdownWidth - _buttonWidth, rowHeight);
                if (_dropdownTextBounds.Count == i)
                {
                    _dropdownTextBounds.Add(textRect);
                }
                else
                {
                    _dropdownTextBounds[i] = textRect;
                }

                // The arrow button takes the rightmost 15 units of the box.
                RectangleF buttonRect = new RectangleF(_dropdownBounds[i].Right - _buttonWidth, _dropdownBounds[i].Y, _buttonWidth, rowHeight);
                if (_dropdownButtonBounds.Count == i)
                {
                    _dropdownButtonBounds.Add(buttonRect);
                }
                else
                {
                    _dropdownButtonBounds[i] = buttonRect;
                }

                Bounds = new RectangleF(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height + rowHeight + 2 * _margin);
            }

            Bounds = new RectangleF(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height + 2 * _margin);

            // The separator is a 10-high band, and the body grows by 10 + 3*2 = 16 to hold it.
            _separatorBounds = new RectangleF(Bounds.X + _margin, Bounds.Bottom + 2 * _margin, Bounds.Width - 2 * _margin, 10f);
            Bounds = new RectangleF(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height + 10f + 3 * _margin);

            // _margin / 2 is integer division and gives 1. The background height is the lower row
            // count times 14, matching the growth of 10 + 2*2 per lower row below.
            _lowerAreaBounds = new RectangleF(
                Bounds.X + _margin + _padding,
                Bounds.Bottom + _margin / 2,
                Bounds.Width - 2 * _margin - 2 * _padding,
                _lowerLabels.Count * (lowerRowHeight + 2 * _margin)
            );

            for (int i = 0; i < _lowerLabels.Count; i++)
            {
                // Lower labels sit one margin further right than the upper labels and use the
                // label width measured with the smaller font.
                RectangleF labelRect = new RectangleF(
                    Bounds.X + 2 * _margin + _padding,
                    Bounds.Bottom + _margin,
                    _lowerLabelWidth,
                    lowerRowHeight
                );
                if (_lowerLabelBounds.Count == i)
                {
                    _lowerLabelBounds.Add(labelRect);
                }
                else
                {
                    _lowerLabelBounds[i] = labelRect;
                }

                RectangleF contentRect = new RectangleF(_lowerLabelBounds[i].Right + _margin, _lowerLabelBounds[i].Y, lowerContentWidth, lowerRowHeight);
                if (_lowerContentBounds.Count == i)
                {
                    _lowerContentBounds.Add(contentRect);
                }
                else
                {
                    _lowerContentBounds[i] = contentRect;
                }

                Bounds = new RectangleF(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height + lowerRowHeight + 2 * _margin);
            }

            // A final margin of 8 is added at the bottom so the last lower row does not touch the
            // edge.
            Bounds = new RectangleF(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height + 4 * _margin);
        }

        /// <summary>
        /// Draws the rows laid out above: the drop-down rows (label, box, choice or initial label,
        /// arrow), the separator band and the read-only lower rows on their background.
        /// </summary>
        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            base.Render(canvas, graphics, channel);
            // Custom content is drawn only on the Objects channel, after the standard body from
            // base.Render.
            if (channel != GH_CanvasChannel.Objects) return;
            var font = new Font(_font.FontFamily, _font.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
            var lowerFont = new Font(_lowerFont.FontFamily, _lowerFont.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
            // A locked component draws its text in gray.
            Brush brush = Owner.Locked ? UIColors.GrayBrush : UIColors.CustomForeground;
            // The shown text is the row's selection if it is non-empty, otherwise the initial
            // label at that index if one exists, otherwise an empty string.
            for (int i = 0; i < _labelBounds.Count; i++)
                TPS_WeldProg_CustomAttributes.RenderRow(graphics, font, brush, Selected, Owner.Locked, _labels[i], _labelBounds[i], _dropdownBounds[i], _dropdownTextBounds[i], _dropdownButtonBounds[i], _buttonWidth,
                    i < _selections.Count && _selections[i] != "" ? _selections[i] : _initialLabels != null && i < _initialLabels.Count ? _initialLabels[i] : "");
            graphics.FillRectangle(UIColors.GrayBrush, _separatorBounds);
            // The lower rows are drawn on a dimmed white background, and the background brush is
            // disposed after use.
            using (var background = new SolidBrush(UIColors.DimmedWhite))
                graphics.FillRectangle(background, _lowerAreaBounds);
            for (int i = 0; i < _lowerLabelBounds.Count; i++)
            {
                graphics.DrawString(_lowerLabels[i], lowerFont, brush, _lowerLabelBounds[i], GH_TextRenderingConstants.FarCenter);
                // A lower row with no matching value shows an empty string.
                graphics.DrawString(i < _lowerContents.Count ? _lowerContents[i] : "", lowerFont, brush, _lowerContentBounds[i], GH_TextRenderingConstants.NearCenter);
            }
        }

        public override GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            // Only a left click on an unlocked component opens a menu. Any other click falls
            // through to the base handler.
            if (e.Button == MouseButtons.Left)
            {
                if (!Owner.Locked)
                {
                    // The loop counts drop-downs from _contents but tests _dropdownBounds, so it
                    // expects Layout to have made one box per content list.
                    for (int i = 0; i < _contents.Count; i++)
                    {
                        if (_dropdownBounds[i].Contains(e.CanvasLocation))
                        {
                            // The menu opens at the screen cursor, not at a canvas position, and
                            // Handled stops the base handler from also acting on the click.
                            _contextMenus[i].Show(Cursor.Position);
                            return GH_ObjectResponse.Handled;
                        }
                    }
                }
            }

            return base.RespondToMouseDown(sender, e);
        }

        public override GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            // While the pointer is over any drop-down box, the canvas is captured and shows a hand
            // cursor.
            for (int i = 0; i < _dropdownBounds.Count; i++)
            {
                if (_dropdownBounds[i].Contains(e.CanvasLocation))
                {
                    _isHovering = true;
                    sender.Cursor = Cursors.Hand;
                    return GH_ObjectResponse.Capture;
                }
            }

            // _isHovering lets the cursor reset and capture release happen once, on the move that
            // leaves a box. Later moves go to the base handler.
            if (_isHovering)
            {
                _isHovering = false;
                Instances.CursorServer.ResetCursor(sender);
                return GH_ObjectResponse.Release;
            }

            return base.RespondToMouseMove(sender, e);
        }

        public override bool Write(GH_IWriter writer)
        {
            // For each drop-down i, Read needs these keys in this form: the selected text, its
            // item index, the item count and each item under "MenuItems" + i + j.
            for (int i = 0; i < _dropdownUi.Contents.Count; i++)
            {
                writer.SetString("SelectionReference" + i.ToString(), _dropdownUi.Selections[i]);
                writer.SetInt32("SelectionReferenceID" + i.ToString(), _dropdownUi.SelectionsID[i]);

                writer.SetInt32("SelectionReferenceCount" + i.ToString(), _dropdownUi.Contents[i].Count);
                for (int j = 0; j < _dropdownUi.Contents[i].Count; j++)
                {
                    writer.SetString("MenuItems" + i.ToString() + j.ToString(), _dropdownUi.Contents[i][j]);
                }
            }

            for (int i = 0; i < _lowerLabels.Count; i++)
            {
                // Lower values are stored one per lower label, so the lower label count at save
                // time sets how many are written.
                writer.SetString("SelectionReferenceLower" + i.ToString(), _dropdownUi.LowerContents[i]);
            }

            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            // The selection, ID, menu and lower value lists are emptied and refilled from the
            // file. The outer Contents list is kept, so its current count decides how many
            // drop-downs are read.
            _dropdownUi.Selections.Clear();
            _dropdownUi.SelectionsID.Clear();
            _dropdownUi.ContextMenus.Clear();
            _dropdownUi.LowerContents.Clear();


            for (var i = 0; i < _dropdownUi.Contents.Count; i++)
            {
                _dropdownUi.Contents[i].Clear();
                var j = reader.GetInt32("SelectionReferenceID" + i.ToString());
                _dropdownUi.Selections.Add(reader.GetString("SelectionReference" + i.ToString()));
                _dropdownUi.SelectionsID.Add(j);
                var drop = new ContextMenuStrip();
                // Each saved item is added back to its content list and to a new menu that sends
                // clicks to MenuItem_Click. The item whose index equals the saved ID is added
                // enabled and checked.
                for (var k = 0; k < reader.GetInt32("SelectionReferenceCount" + i.ToString()); k++)
                {
                    _dropdownUi.Contents[i].Add(reader.GetString("MenuItems" + i.ToString() + k.ToString()));
                    if (k != _dropdownUi.SelectionsID[i])
                    {
                        GH_DocumentObject.Menu_AppendItem(drop, _dropdownUi.Contents[i][k], _dropdownUi.MenuItem_Click);
                    }
                    else
                    {
                        GH_DocumentObject.Menu_AppendItem(drop, _dropdownUi.Contents[i][k], _dropdownUi.MenuItem_Click, true, true);
                    }
                }

                // Menus are added in drop-down order, so menu i stays paired with box i in
                // RespondToMouseDown.
                _dropdownUi.ContextMenus.Add(drop);
            }

            for (var i = 0; i < _lowerLabels.Count; i++)
            {
                _dropdownUi.LowerContents.Add(reader.GetString("SelectionReferenceLower" + i.ToString()));
            }

            return base.Read(reader);
        }

        /// <summary>
        /// Widens the body only when the text needs more room, and never narrows it. Half of the
        /// extra width goes to each side so the body stays centred. Example: from 100 to 131 the
        /// growth is 31, so X moves left by 15.5.
        /// </summary>
        protected void ResizeBaseLayoutWidth()
        {
            float currentWidth = Bounds.Width;
            float targetWidth = Math.Max(MinimumWidth, currentWidth);
            float growth = 0f;
            if (targetWidth > currentWidth)
            {
                growth = targetWidth - currentWidth;
                Bounds = new RectangleF(Bounds.X - growth / 2f, Bounds.Y, targetWidth, Bounds.Height);
            }

            // The parameter area lies between the input and output parameter widths, with 5 units
            // of gap on each side, and is inset 2 units top and bottom. Laying out the parameters
            // again keeps their grips at the new edges.
            RectangleF paramBounds =
                new RectangleF(Bounds.X + Owner.Params.InputWidth + 5f, Bounds.Y, Bounds.Width - Owner.Params.InputWidth - Owner.Params.OutputWidth - 10f, Bounds.Height);
            paramBounds.Inflate(0f, -2f);
            GH_ComponentAttributes.LayoutInputParams(Owner, paramBounds);
            GH_ComponentAttributes.LayoutOutputParams(Owner, paramBounds);
        }

        /// <summary>
        /// Returns the widest label plus the widest content plus the button width plus three
        /// margins, and gives the widest label back through _label_width. The font is scaled by
        /// UiScale first.
        /// </summary>
        protected float MaxTextWidth_Dual(List<string> _labelTxts, List<string> _contentTxts, Font _font, int _margin_size,
            out float _label_width)
        {
            float maxLabelWidth = 0f;
            float maxContentWidth = 0f;
            _font = new Font(_font.FontFamily, _font.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
            float totalWidth;
            // With equal counts one loop measures both lists, and otherwise each list is measured
            // on its own. Both paths give the same two maxima, and empty lists give 0.
            if (_labelTxts.Count == _contentTxts.Count)
            {
                for (int n = 0; n < _labelTxts.Count; n++)
                {
                    int labelWidth = GH_FontServer.StringWidth(_labelTxts[n], _font);
                    if (labelWidth > maxLabelWidth)
                    {
                        maxLabelWidth = labelWidth;
                    }

                    int contentWidth = GH_FontServer.StringWidth(_contentTxts[n], _font);
                    if (contentWidth > maxContentWidth)
                    {
                        maxContentWidth = contentWidth;
                    }
                }
            }
            else
            {
                for (int n = 0; n < _labelTxts.Count; n++)
                {
                    int labelWidth = GH_FontServer.StringWidth(_labelTxts[n], _font);
                    if (labelWidth > maxLabelWidth)
                    {
                        maxLabelWidth = labelWidth;
                    }
                }

                for (int n = 0; n < _contentTxts.Count; n++)
                {
                    int contentWidth = GH_FontServer.StringWidth(_contentTxts[n], _font);
                    if (contentWidth > maxContentWidth)
                    {
                        maxContentWidth = contentWidth;
                    }
                }
            }

            maxContentWidth += _buttonWidth;
            _label_width = maxLabelWidth;
            totalWidth = maxLabelWidth + maxContentWidth + _margin_size * 3;
            return totalWidth;
        }

        /// <summary>
        /// Draws a three-point chevron around center that points down when isDownward is true and
        /// up otherwise. The divisions are integer divisions: for a size of 16 the points lie 4 to
        /// each side, 2 above and 2 below, and the pen is 2 wide.
        /// </summary>
        protected static void DrawDropDownButton(Graphics graphics, PointF center, Color colour, int rectanglesize,
            bool isDownward)
        {
            Pen pen = new Pen(new SolidBrush(colour));
            pen.Width = rectanglesize / 8;
            Pen pen2 = pen;
            if (isDownward)
            {
                graphics.DrawLines(pen2, new PointF[3]
                {
                    new PointF(center.X - rectanglesize / 4, center.Y - rectanglesize / 8),
                    new PointF(center.X, center.Y + rectanglesize / 6),
                    new PointF(center.X + rectanglesize / 4, center.Y - rectanglesize / 8),
                });
            }
            else
            {
                graphics.DrawLines(pen2, new PointF[3]
                {
                    new PointF(center.X - rectanglesize / 4, center.Y + rectanglesize / 8),
                    new PointF(center.X, center.Y - rectanglesize / 6),
                    new PointF(center.X + rectanglesize / 4, center.Y + rectanglesize / 8)
                });
            }
        }

        /// <summary>
        /// Draws a tick made of a short left stroke and a longer rising right stroke. For a size of
        /// 12 the points are (-3, 0), (0, +3) and (+6, -4) from center, and the pen is 1.5 wide.
        /// </summary>
        protected static void DrawCheckSymbol(Graphics graphics, PointF center, Color colour, int rectanglesize)
        {
            Pen pen = new Pen(new SolidBrush(colour));
            pen.Width = rectanglesize / 8f;
            Pen pen2 = pen;
            graphics.DrawLines(pen2, new PointF[3]
            {
                new PointF(center.X - rectanglesize / 4f, center.Y),
                new PointF(center.X, center.Y + rectanglesize / 4f),
                new PointF(center.X + rectanglesize / 2f, center.Y - rectanglesize / 3f)
            });
        }
    }
}
