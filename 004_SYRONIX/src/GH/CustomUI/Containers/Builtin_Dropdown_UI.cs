using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SYRONIX.GH.CustomUI.Containers
{
    /// <summary>
    /// Row of dropdowns; for index i, _contents[i] holds the choices, _draggables[i] the menu, and
    /// _selections[i] and _selectionsID[i] the current choice.
    /// </summary>
    public class Builtin_Dropdown_UI : UI_Element
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public Builtin_Dropdown_UI()
        {

        }

        #region fields
        // Stores the current name (the name of the corresponding creator)
        private string _name;

        // Public Getter and Setter of _name
        public string Name { get => _name; set => _name = value; }
        protected GH_Component _comp;


        private List<string> _innerLabels;
        private List<List<string>> _contents;

        // Initial inner labels
        private List<string> _initialLabels;

        
        private List<string> _selections;
        private List<int> _selectionsID;

        private List<ContextMenuStrip> _draggables;

        // The context menus of the dropdowns
        public List<ContextMenuStrip> ContextMenus {get => _draggables; set => _draggables =  value;}

        // Getter and Setter of _innerLabels
        public List<string> InnerLabels {get => _innerLabels; set => _innerLabels = value;}

        // Getter and Setter of _initialLabels
        public List<string> InitialLabels {get => _initialLabels; set => _initialLabels = value;}
        // Getter and Setter of _contents
        public List<List<string>> Contents {get => _contents; set => _contents =  value;}

        // Getter and Setter of _selections
        public List<string> Selections {get => _selections; set => _selections = value;}

        // Getter and Setter of _selectionsID
        public List<int> SelectionsID {get => _selectionsID; set => _selectionsID = value;}
        
        // Indicating whether this dropdown list has a left label
        private bool _hasLeftLabel = false;

        public override float MinimumLabelWidth
            {
                get { return _minimum_leftlabel_width; }
                set { _minimum_leftlabel_width = value; }
            }
        private float _minimum_leftlabel_width = 0;

        // Returns the width of _name
        public override float NameWidth
        {
            get
            {
                Font font = new Font(GH_FontServer.FamilyStandard, _font.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
                int nameWidth = GH_FontServer.StringWidth(_name, font);
                return nameWidth;
            }
        }

        public override float MinWidth
        {
            get {
                Font font = new Font(GH_FontServer.FamilyStandard, _font.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
                // Max width is based on the inner labels and all contents
                System.Collections.Generic.IEnumerable<string> _innerLabelByName = _innerLabels.Concat(_contents.SelectMany(inner => inner));
                float boxWidth = 0;
                foreach (string label in _innerLabelByName)
                {
                    int width = GH_FontServer.StringWidth(label, font);
                    boxWidth = Math.Max(boxWidth, width);
                }
                // Each column is the widest text plus the right button and two paddings, times the
                // number of inner labels rather than the number of dropdowns.
                boxWidth += _dropDownRightButtonWidth + 2 * _padding;
                boxWidth *= _innerLabels.Count;

                // A left label adds its own width plus two paddings before the outer margins.
                if (_hasLeftLabel)
                    boxWidth += _minimum_leftlabel_width + 2 * _padding;

                boxWidth += 2 * _padding + 2 * _innerMarigin;

                return boxWidth;
            }
        }

        public override bool IsValid
        {
            get { return true; }
        }

        public override bool HasLeftLabel => _hasLeftLabel;

        // Public Getter of _leftlabelbounds
        public RectangleF LeftLabel
        {
            get { return _leftlabelbounds; }
        }

        private readonly Font _font = new Font(GH_FontServer.FamilyStandard, 7f);
        private RectangleF _leftlabelbounds;
        public List<RectangleF> ContentBorderBound;
        private readonly List<RectangleF> _dropDownInnerLabelBounds;
        private readonly List<RectangleF> _dropDownRightButtonBounds;

        private readonly int _padding = 2;
        private readonly int _innerMarigin = 4;
        private readonly int _dropDownRightButtonWidth = 15;
        private readonly int _dropDownHeight = 15;
        #endregion

        /// <summary>
        /// Constructor (Creates a UI (Dropdown) created by a corresponding creator, without a selection)
        /// </summary>
        #region constructors
        public Builtin_Dropdown_UI(GH_Component _comp, List<string> innerlabels, List<List<string>> contents, string name = "", bool hasleftlabel = false, EventHandler additionalevents = null)
        {
            this._name = name;
            this._comp = _comp;

            this._innerLabels = innerlabels;
            this._contents = contents;

            _draggables = new List<ContextMenuStrip>();
            this._selections = new List<string>();
            this._selectionsID = new List<int>();

            // Extra handlers run after every menu click, even when the clicked item was already
            // ticked.
            _ev += additionalevents;

            // Without initial selections every dropdown starts with an empty text and index -1.
            for (int i = 0; i < contents.Count; i++)
            {
                ContextMenuStrip dropdowns = new ContextMenuStrip();
                for (int j = 0; j < contents[i].Count; j++)
                {
                    ToolStripMenuItem item = GH_DocumentObject.Menu_AppendItem(dropdowns, contents[i][j], new EventHandler(MenuItem_Click));
                }

                _draggables.Add(dropdowns);
                // Stores the init and current selections in to lists
                _selections.Add("");
                _selectionsID.Add(-1);
            }

            _hasLeftLabel = hasleftlabel;
            _leftlabelbounds = new RectangleF();  // Stores the bounds of the left label
            ContentBorderBound = new List<RectangleF>();    // Stores the border bounds of each dropdown content
            _dropDownInnerLabelBounds = new List<RectangleF>();
            _dropDownRightButtonBounds = new List<RectangleF>();
        }
        
        // Constructor with initial labels
        public Builtin_Dropdown_UI(GH_Component _comp, List<string> innerlabels, List<string> initiallabels, List<List<string>> contents, string name = "", bool hasleftlabel = false, EventHandler additionalevents = null)
        {
            this._name = name;
            this._comp = _comp;

            this._innerLabels = innerlabels;
            this._contents = contents;

            _draggables = new List<ContextMenuStrip>();
            this._selections = new List<string>();
            this._selectionsID = new List<int>();

            _ev += additionalevents;

            for (int i = 0; i < contents.Count; i++)
            {
                ContextMenuStrip dropdowns = new ContextMenuStrip();
                for (int j = 0; j < contents[i].Count; j++)
                {
                    ToolStripMenuItem item = GH_DocumentObject.Menu_AppendItem(dropdowns, contents[i][j], new EventHandler(MenuItem_Click));
                }

                _draggables.Add(dropdowns);
                // Stores the init and current selections in to lists
                _selections.Add("");
                _selectionsID.Add(-1);
            }

            this._initialLabels = initiallabels;
            _hasLeftLabel = hasleftlabel;
            _leftlabelbounds = new RectangleF();  // Stores the bounds of the left label
            ContentBorderBound = new List<RectangleF>();    // Stores the border bounds of each dropdown content
            _dropDownInnerLabelBounds = new List<RectangleF>();
            _dropDownRightButtonBounds = new List<RectangleF>();
        }
        
        /// <summary>
        /// CONSTRUCTOR for Interactible UI (**with selections**) that controls 1 single input component
        /// </summary>

        public Builtin_Dropdown_UI(GH_Component _comp, List<string> innerlabels, List<int> initselections, List<List<string>> contents, string name = "", bool hasleftlabel = false, EventHandler additionalevents = null)       // CONSTRUCTOR for Interactible UI (**with selections**) that controls 1 single input component
        {
            this._name = name;
            this._comp = _comp;

            this._innerLabels = innerlabels;
            this._contents = contents;

            _draggables = new List<ContextMenuStrip>();
            this._selections = new List<string>();
            this._selectionsID = new List<int>();
            _ev += additionalevents;

            for (int i = 0; i < contents.Count; i++)
            {
                ContextMenuStrip dropdowns = new ContextMenuStrip();
                for (int j = 0; j < contents[i].Count; j++)
                {
                    // initselections[i] must be a valid index into contents[i]; an out-of-range
                    // value throws at the _selections.Add call below.
                    if (j == initselections[i]) 
                    {// Check the initially selected option
                        // The two trailing flags enable the item and mark it ticked, so the menu
                        // opens with the initial choice shown.
                        ToolStripMenuItem item = GH_DocumentObject.Menu_AppendItem(dropdowns, contents[i][j], new EventHandler(MenuItem_Click), true, true);
                    }
                    else
                        GH_DocumentObject.Menu_AppendItem(dropdowns, contents[i][j], new EventHandler(MenuItem_Click));
                }

                _draggables.Add(dropdowns);
                // Stores the init and current selections in to lists
                _selections.Add(contents[i][initselections[i]]);
                _selectionsID.Add(initselections[i]);
            }
            

            _hasLeftLabel = hasleftlabel;
            _leftlabelbounds = new RectangleF();  // Stores the bounds of the left label
            ContentBorderBound = new List<RectangleF>();    // Stores the border bounds of each dropdown content
            _dropDownInnerLabelBounds = new List<RectangleF>();
            _dropDownRightButtonBounds = new List<RectangleF>();
        }

        /// <summary>
        /// Constructor (Copy Constructor)
        /// </summary>
        /// <param name="original"></param>
        public Builtin_Dropdown_UI(Builtin_Dropdown_UI original)
        {
            // The copy shares the lists, menus and component with the original, so changing one
            // changes the other; the extra handlers are not copied.
            this._name = original.Name;
            this._comp = original._comp;
            this._draggables = original.ContextMenus;
            this._innerLabels = original.InnerLabels;
            this._contents = original.Contents; 
            this._selections = original.Selections;
            this._selectionsID = original.SelectionsID;
            this._initialLabels = original.InitialLabels;
            this._hasLeftLabel = original.HasLeftLabel;
            this.ContentBorderBound = original.ContentBorderBound;
            this._dropDownInnerLabelBounds = original._dropDownInnerLabelBounds;
            this._dropDownRightButtonBounds = original._dropDownRightButtonBounds;
        }

        // Additional events
        private EventHandler _ev;

        public void RunAdditionalEvents()
        {
            _ev?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region methods
        /// <summary>
        /// Callback function for mouse clicking
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// 

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void MenuItem_Click(object sender, EventArgs e)
        {
            // Retrieve the ToolStripMenuItem
            ToolStripMenuItem item = sender as ToolStripMenuItem;

            // Select upon click
            if (!item.Checked)
            {
                // The undo step is recorded before the tick changes so undo can return to the
                // previous choice.
                var id = _comp.RecordUndoEvent("Changed value of " + item.Text);
                item.Checked = true;
                // Uncheck the other ToolStripMenuItems
                for (int i = 0; i < _draggables.Count; i++)
                {
                    // The clicked item is found by searching each menu, because the handler only
                    // receives the item itself.
                    if (_draggables[i].Items.Contains(item))
                    {
                        _selections[i] = item.Text;
                        for (int j = 0; j < _draggables[i].Items.Count; j++)
                        {
                            var tmp = _draggables[i].Items[j] as ToolStripMenuItem;
                            // Items are matched by text, so duplicate choice texts in one dropdown
                            // all stay ticked and the index becomes the last match.
                            if (tmp.Text != item.Text)
                            {
                                tmp.Checked = false;
                                
                            }
                            else
                                _selectionsID[i] = j;


                        }

                        // Recalculation runs only when a new choice is made; clicking the ticked
                        // item changes nothing.
                        _comp.ExpireSolution(true);
                        
                    }
                }
            }
           
            RunAdditionalEvents();
        }

        // Duplicates
        public override UI_Element Duplicate()
        {
            return new Builtin_Dropdown_UI(this);
        }

        /// <summary>
        /// Arranges current dropdown menu
        /// </summary>
        /// <param name="currentBounds"></param>
        /// <returns>A rectangular box for the current dropdown menu</returns>

        public override RectangleF Layout(RectangleF currentBounds)
        {
            // For all contents, get the border, inner label and right button accordingly 
            float dropDownInnerLabelBoxWidth = (currentBounds.Width - 2 * _padding - 2 * _innerMarigin) / _contents.Count;

            if (_hasLeftLabel)
            {
                // The left label takes its width plus three paddings before the dropdowns are
                // split.
                dropDownInnerLabelBoxWidth = (currentBounds.Width - 2 * _padding - 2 * _innerMarigin - (3 * _padding + _minimum_leftlabel_width)) / _contents.Count;
                // ADDITIONAL LABEL
                _leftlabelbounds = new RectangleF(currentBounds.X + 2 * _padding + _innerMarigin, currentBounds.Bottom + _padding, _minimum_leftlabel_width, _dropDownHeight);

                for (int i = 0; i < _contents.Count; i++)
                {
                    // Dropdowns start two paddings to the right of the left label.
                    RectangleF _dropDownInnerLabelBoxBound = new RectangleF(
                        _leftlabelbounds.Right + _padding * 2 + dropDownInnerLabelBoxWidth * i,
                        currentBounds.Bottom + _padding, dropDownInnerLabelBoxWidth, _dropDownHeight);

                    // Bounds lists grow on first layout and are overwritten afterwards, keeping
                    // indices aligned with _contents.
                    if (ContentBorderBound.Count == i)
                        ContentBorderBound.Add(_dropDownInnerLabelBoxBound);
                    else
                        ContentBorderBound[i] = _dropDownInnerLabelBoxBound;

                    // Inner label, offset by 1/4 of the right button width
                    RectangleF _dropDownRightButtonBoxBound = new RectangleF(ContentBorderBound[i].X + _dropDownRightButtonWidth * 0.25f, ContentBorderBound[i].Y,
                        dropDownInnerLabelBoxWidth - _dropDownRightButtonWidth, _dropDownHeight);

                    if (_dropDownInnerLabelBounds.Count == i)
                        _dropDownInnerLabelBounds.Add(_dropDownRightButtonBoxBound);
                    else
                        _dropDownInnerLabelBounds[i] = _dropDownRightButtonBoxBound;

                    // Square right button
                    RectangleF _dropDownRightButtonBound = new RectangleF(ContentBorderBound[i].Right - _dropDownRightButtonWidth, ContentBorderBound[i].Y,
                        _dropDownRightButtonWidth, _dropDownHeight);


                    if (_dropDownRightButtonBounds.Count == i)
                        _dropDownRightButtonBounds.Add(_dropDownRightButtonBound);
                    else
                        _dropDownRightButtonBounds[i] = _dropDownRightButtonBound;
                }
            }
            else
            {
                for (int i = 0; i < _contents.Count; i++)
                {
                    RectangleF _dropDownInnerLabelBoxBound = new RectangleF(
                        currentBounds.X + _padding + _innerMarigin + dropDownInnerLabelBoxWidth * i,
                        currentBounds.Bottom + _padding, dropDownInnerLabelBoxWidth, _dropDownHeight);

                    if (ContentBorderBound.Count == i)
                        ContentBorderBound.Add(_dropDownInnerLabelBoxBound);
                    else
                        ContentBorderBound[i] = _dropDownInnerLabelBoxBound;

                    // Inner label, offset by 1/4 of the right button width
                    RectangleF _dropDownRightButtonBoxBound = new RectangleF(ContentBorderBound[i].X + _dropDownRightButtonWidth * 0.25f, ContentBorderBound[i].Y,
                        dropDownInnerLabelBoxWidth - _dropDownRightButtonWidth, _dropDownHeight);

                    if (_dropDownInnerLabelBounds.Count == i)
                        _dropDownInnerLabelBounds.Add(_dropDownRightButtonBoxBound);
                    else
                        _dropDownInnerLabelBounds[i] = _dropDownRightButtonBoxBound;

                    // Square right button
                    RectangleF _dropDownRightButtonBound = new RectangleF(ContentBorderBound[i].Right - _dropDownRightButtonWidth, ContentBorderBound[i].Y,
                        _dropDownRightButtonWidth, _dropDownHeight);


                    if (_dropDownRightButtonBounds.Count == i)
                        _dropDownRightButtonBounds.Add(_dropDownRightButtonBound);
                    else
                        _dropDownRightButtonBounds[i] = _dropDownRightButtonBound;
                }
            }

            // The row adds one dropdown height plus padding above and below under the incoming
            // bounds.
            currentBounds = new RectangleF(currentBounds.X,
                                            currentBounds.Y,
                                            currentBounds.Width,
                                            currentBounds.Height + _dropDownHeight + 2 * _padding);
            return currentBounds;
        }

        /// <summary>
        /// Draws the left label and, per dropdown, its box, the current choice (else the initial
        /// or inner label) and the arrow button.
        /// </summary>
        public override void Render(Graphics graphics, bool locked)
        {
            Font font = new Font(GH_FontServer.FamilyStandard, _font.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
            Brush textBrush = locked ? UIColors.GrayBrush : UIColors.CustomForeground;
            if (_hasLeftLabel)
                graphics.DrawString(_name, font, textBrush, _leftlabelbounds, GH_TextRenderingConstants.FarCenter);
            for (int i = 0; i < ContentBorderBound.Count; i++)
            {
                string text = _selections[i] != "" ? _selections[i]
                    : _initialLabels != null && i < _initialLabels.Count ? _initialLabels[i]
                    : i < _innerLabels.Count ? _innerLabels[i] : "";
                using (GH_Capsule box = GH_Capsule.CreateCapsule(ContentBorderBound[i], GH_Palette.White, 2, 0))
                    box.Render(graphics, false, locked, false);
                graphics.DrawString(text, font, textBrush, _dropDownInnerLabelBounds[i], GH_TextRenderingConstants.NearCenter);
                RectangleF button = _dropDownRightButtonBounds[i];
                DrawDropDownButton(graphics, new PointF(button.X + button.Width / 2, button.Y + button.Height / 2), locked ? UIColors.GrayColor : UIColors.NormalText, _dropDownHeight, true);
            }
        }

        /// <summary>
        /// Draws Dropdown Button
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="center">The center point of the button</param>
        /// <param name="colour">The fill colour of the button</param>
        /// <param name="rectanglesize">The length of the size of the button</param>
        /// <param name="isDownward">Determines whether the current capsule is a Downward one</param>
        protected static void DrawDropDownButton(Graphics graphics, PointF center, Color colour, int rectanglesize, bool isDownward)
        {
            Pen pen = new Pen(new SolidBrush(colour));
            // Integer division: a size below 8 gives a zero-width pen, which GDI+ draws as one
            // pixel.
            pen.Width = rectanglesize / 8;
            Pen shapeOutlinePen = pen;

            if (isDownward)
            {
                // A chevron pointing down: the arms rise a quarter of the size to each side and
                // the tip drops a sixth below the centre; the else branch mirrors it upward.
                PointF[] Shape = {new PointF(center.X - rectanglesize / 4, center.Y - rectanglesize / 8),
                                new PointF(center.X , center.Y + rectanglesize / 6),
                                new PointF(center.X + rectanglesize / 4, center.Y - rectanglesize / 8) };
                // Outline shape.
                graphics.DrawLines(shapeOutlinePen, Shape);
            }
            else
            {
                PointF[] Shape = {new PointF(center.X - rectanglesize / 4, center.Y + rectanglesize / 8),
                                new PointF(center.X , center.Y - rectanglesize / 6),
                                new PointF(center.X + rectanglesize / 4, center.Y + rectanglesize / 8) };
                // Outline shape.
                graphics.DrawLines(shapeOutlinePen, Shape);
            }
        }
        #endregion

    }
}
