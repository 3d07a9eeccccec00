/*
 * Draws a Grasshopper component row with an optional left label and a single box that opens a
 * context menu of checkable text items, followed by a Confirm button. Checked items are tracked in
 * a dictionary from item index to text, which Render joins into one line; when nothing is checked
 * it shows the display text instead. Clicking an item toggles it, updates the dictionary, raises
 * the event passed to the constructor and expires the owning component's solution. Layout must run
 * before Render to set the label, box and button rectangles, and it appends the row below the
 * incoming bounds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using SYRONIX.GH.CustomUI;
using System.Linq;


namespace SYRONIX.GH.CustomUI.Containers
{
    /// <summary>
    /// BuiltinCheckListUI().
    /// </summary>
    public class Builtin_CheckList_UI : UI_Element
    {
        protected GH_Component _comp;

        /// <summary>
        /// Label font at 7 points and a smaller content font at 6 points; every measurement and
        /// draw divides the size by the UI scale.
        /// </summary>
        Font label_font = new Font(GH_FontServer.FamilyStandard, 7F);
        Font content_font = new Font(GH_FontServer.FamilyStandard, 6F);


        string _name;
        List<string> _contents;
        /// <summary>
        /// Text drawn in the box when no item is checked; MinWidth also measures it.
        /// </summary>
        string _displayupdate;
        List<string> _initalcontents;
        /// <summary>
        /// Indices checked at construction; the Confirm button resets the checks to exactly this
        /// set.
        /// </summary>
        List<int> _selectedindex;
        /// <summary>
        /// Maps item index to item text for each checked item. The keys match positions in both
        /// _contents and the menu, because the items are appended in content order before the
        /// button.
        /// </summary>
        Dictionary<int, string> _selectedItemsDic;

        /// <summary>
        /// Raised by RunAdditionalEvents after each item click; the constructor subscribes
        /// runSolverMethod to it, and a null handler leaves it with no subscribers.
        /// </summary>
        event EventHandler ConfirmValueChanged;

        //check-box
        float minimumLabelWidth;
        ContextMenuStrip _contextMenus;
        bool HasLabel = false; //left label

        static readonly int _SPACING = 2; //minimum space between elements, also the space between border and elements
        static readonly int _INDENT = 4; //space between label and content
        RectangleF LeftLabelBound; //left label
        public RectangleF ContentBorderBound;
        RectangleF DropDownTextBorderBound;
        RectangleF DropDownButtonBorderBound;
        /// <summary>
        /// Width of the arrow button at the right end of the box.
        /// </summary>
        static readonly int _DROPDOWNSPACE = 15;
        static readonly int _ELEMENT_HEIGHT = 15;

        public Builtin_CheckList_UI()
        {
           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Builtin_CheckList_UI(GH_Component owner, string name, List<int> selectedindex, List<string> contents, string displayupdate = "", bool hasleftlabel = false, EventHandler runSolverMethod = null)
        {
            // The selectedindex and contents lists are kept by reference, so later changes to them
            // by the caller show up here.
            _name = name;
            _comp = owner;

            _displayupdate = displayupdate;
            _selectedindex = selectedindex;
            _contents = contents;

            _contextMenus = new ContextMenuStrip();
            _selectedItemsDic = new Dictionary<int, string>();

            //events
            this.ConfirmValueChanged += runSolverMethod;

            // While the pointer is over the menu, AutoClose is turned off so that clicking several
            // items doesn't close it; leaving the menu turns it back on.
            _contextMenus.MouseHover += _contextMenus_MouseHover;
            _contextMenus.MouseLeave += _contextMenus_MouseLeave;

            //content items
            for (int i = 0; i < contents.Count; i++)
            {
                // Indices listed in selectedindex start checked and are added to the dictionary;
                // an index beyond the contents never matches and is ignored.
                if (selectedindex.Contains(i))
                {
                    _contextMenus.Menu_AppendItem(contents[i], new EventHandler(MenuItem_Click), true, true);
                    _selectedItemsDic.Add(i,contents[i]);
                }

                else
                {
                    _contextMenus.Menu_AppendItem(contents[i], new EventHandler(MenuItem_Click));
                }
            }

            //checking buttons
            var btn = new Button();
            // The Confirm button is hosted as the last menu entry, after all content items.
            btn.Text = "Confirm";
            btn.Click += (o, e) =>
            {
                // Looks up items by position i, which lines up with _contents because the contents
                // were appended first. Any check that differs from _selectedindex is reverted and
                // the dictionary is updated to match; then the solution is expired.
                for (int i = 0; i < _contents.Count; i++)
                {
                    var item = _contextMenus.Items[i] as ToolStripMenuItem;

                    if (item != null)
                    {
                        if (item.Checked && !_selectedindex.Contains(i))
                        {
                            item.Checked = false;
                            _selectedItemsDic.Remove(i);
                        }
                        else if (!item.Checked && _selectedindex.Contains(i))
                        {
                            item.Checked = true;
                            _selectedItemsDic.Add(i, _contents[i]);
                        }
                    }
                }
                owner.ExpireSolution(true);
            };
            _contextMenus.Menu_AppendCustomItem(btn);

            // The label is off unless hasleftlabel is passed as true.
            HasLabel = hasleftlabel;

            LeftLabelBound = new RectangleF();
            ContentBorderBound = new RectangleF();
            DropDownTextBorderBound = new RectangleF();
            DropDownButtonBorderBound = new RectangleF();

        }

        private void _contextMenus_MouseLeave(object sender, EventArgs e)
        {
            ContextMenus.AutoClose = true;
        }
        private void _contextMenus_MouseHover(object sender, EventArgs e)
        {
            ContextMenus.AutoClose = false;
        }

        /// <summary>
        /// Takes the same contents list, menu, index list and dictionary instances as the source,
        /// so the copy and the source share their selection state. The rectangles are struct values
        /// and are recomputed by the next Layout.
        /// </summary>
        public Builtin_CheckList_UI(Builtin_CheckList_UI source)
        {
            _name = source.Name;
            _displayupdate = source.InnerLabels;
            _contents = source.Contents;
            _comp = source._comp;
            _selectedindex = source._selectedindex;
            _contextMenus = source._contextMenus;
            _selectedItemsDic = source._selectedItemsDic;
            HasLabel = source.HasLeftLabel;
            ContentBorderBound = source.ContentBorderBound;

            DropDownTextBorderBound = source.DropDownTextBorderBound;
            DropDownButtonBorderBound = source.DropDownButtonBorderBound;
        }

        public void RunAdditionalEvents()
        {
            // Does nothing when no handler was subscribed.
            ConfirmValueChanged?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void MenuItem_Click(object sender, EventArgs e)
        {
            
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;

            // Checking an item records an undo event before changing any state.
            if (!menuItem.Checked)
            {
                //Record the undo event
                _comp.RecordUndoEvent("Value Changed to " + menuItem.Text);

                menuItem.Checked = true;

                //additions selected items through dictionary with keys as the index of the items and value as the contents
                _selectedItemsDic.Add(_contextMenus.Items.IndexOf(menuItem), menuItem.Text);
                // The key is the item's menu position, which equals its index in _contents. The
                // dictionary is rebuilt in key order so Render lists items by index: after
                // checking index 2 and then 0 of contents a, b, c, it shows "a, c".
                _selectedItemsDic = _selectedItemsDic.OrderBy(p => p.Key).ToDictionary(p => p.Key, o => o.Value);
            }
            else
            {
                menuItem.Checked = false;
                // Unchecking clears the check and removes that index from the dictionary.
                _selectedItemsDic.Remove(_contextMenus.Items.IndexOf(menuItem));
            }

            // The caller's event runs before the solution is expired.
            this.RunAdditionalEvents();
            _comp.ExpireSolution(true);
        }

        public override UI_Element Duplicate()
        {
            return new Builtin_CheckList_UI(this);
        }
        /// <summary>
        /// Layouts the element, positioning, resizing and setting up it's internal layout state.
        /// </summary>
        /// <param name="currentBounds"></param>
        /// <returns></returns>
        public override RectangleF Layout(RectangleF currentBounds)
        {
            //UI dimension
            var nameWidth = currentBounds.Width - ((2 * _SPACING) + (2 * _INDENT));

            // The box width is the bounds width minus margins (12). With a label it also loses
            // three spacings and the label width, e.g. width 200 and label 40 give 200 - 12 - 46 =
            // 142.
            if (HasLabel)
            {
                nameWidth -= (3 * _SPACING) + minimumLabelWidth;
                    
                // The label starts 8 in from the left, below the incoming bounds; the box follows
                // two spacings after it, so with label width 40 it starts at X + 52.
                LeftLabelBound = new RectangleF(
                    (currentBounds.X + (2 * _SPACING) + _INDENT),
                    (currentBounds.Bottom + _SPACING),
                    minimumLabelWidth,
                    _ELEMENT_HEIGHT);

                ContentBorderBound = new RectangleF((LeftLabelBound.Right) + (2 * _SPACING),
                       LeftLabelBound.Y,
                       nameWidth,
                       _ELEMENT_HEIGHT);

                // The text field starts one spacing into the box; Render computes its own text
                // rectangle in the same way.
                DropDownTextBorderBound = new RectangleF((ContentBorderBound.X) + _SPACING,
                   ContentBorderBound.Y,
                   nameWidth - _DROPDOWNSPACE,
                   _ELEMENT_HEIGHT);

                DropDownButtonBorderBound = new RectangleF(ContentBorderBound.Right - _DROPDOWNSPACE,
                    ContentBorderBound.Y,
                    _DROPDOWNSPACE,
                    _ELEMENT_HEIGHT);

            } 
            else
            {
                // Without a label the box starts at X + 6. No text rectangle is set here, because
                // Render derives it from the box.
                ContentBorderBound = new RectangleF(currentBounds.X + _SPACING + _INDENT,
                       currentBounds.Bottom + _SPACING,
                       nameWidth,
                       _ELEMENT_HEIGHT);


                DropDownButtonBorderBound = new RectangleF(ContentBorderBound.Right - _DROPDOWNSPACE,
                    ContentBorderBound.Y,
                    _DROPDOWNSPACE,
                    _ELEMENT_HEIGHT);
            }



            // Grows the bounds by one row (15 + 4 = 19) so the next element is placed under this
            // one.
            currentBounds = new RectangleF(currentBounds.X, currentBounds.Y, currentBounds.Width, currentBounds.Height +  _ELEMENT_HEIGHT + (_SPACING * 2));

            return currentBounds;
        }

        #region Rendering Methods

        /// <summary>
        /// Draws the left label, the box with the checked items in one line (else the display
        /// text) and the arrow button.
        /// </summary>
        public override void Render(Graphics graphics, bool locked)
        {
            Brush textBrush = locked ? UIColors.GrayBrush : UIColors.CustomForeground;
            var labelFont = new Font(label_font.FontFamily, label_font.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
            var contentFont = new Font(content_font.FontFamily, content_font.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
            if (HasLabel)
                graphics.DrawString(_name, labelFont, textBrush, LeftLabelBound, GH_TextRenderingConstants.FarCenter);
            using (GH_Capsule box = GH_Capsule.CreateCapsule(ContentBorderBound, GH_Palette.White, 2, 0))
                box.Render(graphics, false, locked, false);
            // The text area runs from one spacing inside the box to the button width short of its
            // right edge.
            var textBound = new RectangleF(ContentBorderBound.X + _SPACING, ContentBorderBound.Y, ContentBorderBound.Width - _DROPDOWNSPACE, _ELEMENT_HEIGHT);
            // Checked items are joined with ", " in dictionary order, using the smaller content
            // font.
            if (_selectedItemsDic.Count > 0)
                graphics.DrawString(string.Join(", ", _selectedItemsDic.Values), contentFont, textBrush, textBound, GH_TextRenderingConstants.NearCenter);
            else
                graphics.DrawString(_displayupdate, labelFont, textBrush, textBound, GH_TextRenderingConstants.NearCenter);
            var center = new PointF(DropDownButtonBorderBound.X + DropDownButtonBorderBound.Width / 2, DropDownButtonBorderBound.Y + DropDownButtonBorderBound.Height / 2);
            DrawDropDownButton(graphics, center, locked ? UIColors.GrayColor : UIColors.NormalText, _ELEMENT_HEIGHT, true);
        }

        /// <summary>
        /// Convenience method for drawing a dropdown button
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="center"></param>
        /// <param name="colour"></param>
        /// <param name="rectanglesize"></param>
        /// <param name="isDownward"></param>
        protected static void DrawDropDownButton(Graphics graphics, PointF center, Color colour, int rectanglesize, bool isDownward)
        {
            Pen downArrow = new Pen(new SolidBrush(colour));
            // For size 15 the integer divisions give a pen width of 1 and arrow offsets of 3, 1
            // and 2 around the centre.
            downArrow.Width = (rectanglesize / 8);

            //button scheme
            if (isDownward)
            {
                graphics.DrawLines(downArrow, new PointF[] {
                    new PointF(center.X - (rectanglesize /4),center.Y - (rectanglesize /8)),
                    new PointF(center.X, center.Y + (rectanglesize /6)), //center
                    new PointF(center.X + (rectanglesize / 4),center.Y - (rectanglesize /8))});
            }
            else
            {
                graphics.DrawLines(downArrow, new PointF[] {
                    new PointF(center.X - (rectanglesize /4),center.Y + (rectanglesize /8)),
                    new PointF(center.X, center.Y - (rectanglesize /6)), //center
                    new PointF(center.X + (rectanglesize / 4),center.Y + (rectanglesize /8))});
            }
        }


        #endregion

        #region Properties

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        public ContextMenuStrip ContextMenus
        {
            get => _contextMenus;
            set => _contextMenus = value;
        }

        public string InnerLabels
        {
            get => _displayupdate;
            set => _displayupdate = value;
        }
        public List<string> InitialLabels
        {
            get => _initalcontents;
            set => _initalcontents = value;
        }

        /// <summary>
        /// Contents
        /// </summary>
        public List<string> Contents
        {
            get => _contents;
            set => _contents = value;
        }

        /// <summary>
        /// Identified by the index on the list, the tooltipcontents are the contents
        /// </summary>
        public Dictionary<int, string> SelectionsDic
        {
            get {
                _selectedItemsDic.OrderBy(p => p.Key);
                return _selectedItemsDic; }
            set => _selectedItemsDic = value;
        }

        public override float MinimumLabelWidth { get => minimumLabelWidth; set => minimumLabelWidth = value; }
        public override float NameWidth {
            get 
            {
                var smallerfont = new Font(
                label_font.FontFamily,
                label_font.Size / GH_GraphicsUtil.UiScale,
                FontStyle.Regular);

                var nameWidth = GH_FontServer.StringWidth(_name, smallerfont);

                return nameWidth;               
            }
        }

        public override float MinWidth
        {
            get
            {
                var smallerfont = new Font(
                    label_font.FontFamily,
                    label_font.Size / GH_GraphicsUtil.UiScale,
                    FontStyle.Regular);

                var contentfont = new Font(
                    content_font.FontFamily,
                    content_font.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);

                // Starts from the display text width, then compares it with the width of all
                // contents laid out in a row with a spacing before each, as if every item were
                // checked.
                float nameWidth = 0;

                // go through each of the contents buttons
                nameWidth = Math.Max(nameWidth, GH_FontServer.StringWidth(_displayupdate, smallerfont)); //displaying
                // For example, content widths 20 and 30 give 2 + (20 + 2) + (30 + 2) = 56.
                float temp_contentWidth = _SPACING;
                foreach (string _content in _contents)
                    temp_contentWidth += GH_FontServer.StringWidth(_content, contentfont) + _SPACING;


                nameWidth = Math.Max(nameWidth, temp_contentWidth);

                // Adds the button and two spacings, then the label when present, then the outer
                // margins (12).
                nameWidth += _DROPDOWNSPACE + (2 * _SPACING);

                if (HasLabel)
                    nameWidth += minimumLabelWidth + (2 * _SPACING);

                nameWidth += ((2 * _SPACING) + (2 * _INDENT));

                return nameWidth;
            }
        }

        public override bool IsValid => true;

        public override bool HasLeftLabel => HasLabel;

        /// <summary>
        /// Label rectangle set by the last labelled Layout.
        /// </summary>
        public RectangleF LeftLabel => LeftLabelBound;

        #endregion
    }
}
