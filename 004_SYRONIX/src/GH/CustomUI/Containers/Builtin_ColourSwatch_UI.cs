/*
 * Draws a row of labelled colour swatches on a Grasshopper component, one per inner name, each
 * with its own colour-picker context menu. The constructor builds one menu per colour in list
 * order, so a menu's index matches the index of the colour it edits. Colour_changed uses that
 * match to write the picked colour back and expire the component. Layout must run before Render,
 * because Render reads the label and swatch bounds that Layout fills in for each index.
 */
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI;

namespace SYRONIX.GH.CustomUI.Containers
{
    using CanvasColours = UIColors;

    /// <summary>
    /// With a single inner name the element takes that name as its left label; otherwise the labels
    /// sit inside each swatch cell.
    /// </summary>
    public class Builtin_ColourSwatch_UI : UI_Element
    {
        private bool _hasLeftLabel = false;

        public override bool HasLeftLabel => _hasLeftLabel;

        protected GH_Component _comp;

        // Stores the current name (the name of the corresponding creator)
        private string _name;

        // Public Getter and Setter of _name
        public string Name {get => _name; set => _name = value;}
        /// <summary>
        /// Render walks this list and reads _colours, innerLabelBounds and SwatchColourBox_Bounds
        /// at the same index, so those lists need at least as many entries as this one.
        /// </summary>
        private List<string> _innernames;
        private List<Color> _colours;
        private List<ContextMenuStrip> _contextMenus;
        // Getter and setter of _contextMenus
        public List<ContextMenuStrip> ContextMenus {get => _contextMenus; set => _contextMenus =  value;}
        // Getter and setter of _colours
        public List<Color> Colours {get => _colours; set => _colours =  value;}
        private float _minimum_leftlabel_width = 0;

        /// <summary>
        /// Filled by Layout: one label cell per inner name, reused in place on later layouts.
        /// </summary>
        private readonly List<RectangleF> innerLabelBounds;
        public List<RectangleF> SwatchColourBox_Bounds;        

        private readonly int _padding = 2;
        private readonly int _innerMarigin = 4;
        private int _swatchcolourBoxWidth = 40;
        private int _swatchcolourBoxHeight = 12;
        private int _labelheight = 15;

        private readonly Font _font = new Font(GH_FontServer.FamilyStandard, 7f);

        public override float MinimumLabelWidth
        {
            get { return _minimum_leftlabel_width; }
            set { _minimum_leftlabel_width = value; }
        }

        // Returns the width of _name
        public override float NameWidth
        {
            get
            {
                // The font is scaled down by the UI scale so the measured width matches the size
                // Render draws at.
                Font font = new Font(GH_FontServer.FamilyStandard, _font.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
                int nameWidth = GH_FontServer.StringWidth(_name, font);
                return nameWidth;
            }
        }

        public override float MinWidth
        {
            get
            {
                Font font = new Font(GH_FontServer.FamilyStandard, _font.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
                float boxWidth = 0;
                foreach (string label in _innernames)
                {
                    int width = GH_FontServer.StringWidth(label, font);
                    boxWidth = Math.Max(boxWidth, width);
                }
                // Each cell is the widest label plus the swatch box plus six paddings. For
                // example, a widest label of 30 gives 30 + 40 + 12 = 82.
                boxWidth += _swatchcolourBoxWidth + 6 * _padding;
                // Every cell gets the widest label's width. With three names the 82 above becomes
                // 246, and the outer padding and margins below add 12 to give 258.
                boxWidth *= _innernames.Count;
                boxWidth += 2 * _padding + 2 * _innerMarigin;
                return boxWidth;
            }
        }
        public override bool IsValid
        {
            get { return true; }
        }


        // Constructor (Creates a UI (Swatch Colour Box) created by a corresponding creator
        public Builtin_ColourSwatch_UI(GH_Component _comp, List<string> innernames, List<Color> colours, string name = "")
        {
            this._name = name;
            this._comp = _comp;

            // The caller's lists are stored as given, so later edits through Colours change what
            // the caller holds and the other way round.
            this._innernames = innernames;
            this._colours = colours;

            this._contextMenus = new List<ContextMenuStrip>();

            for (int i = 0; i < colours.Count; i++)
            {
                ContextMenuStrip menu = new ContextMenuStrip();
                // Colour_changed is the handler for every menu; it tells them apart by which menu
                // holds the sending picker.
                GH_ColourPicker colourpicker = GH_DocumentObject.Menu_AppendColourPicker(menu, colours[i], Colour_changed);

                _contextMenus.Add(menu);
            }

            // With exactly one inner name, the name shown as the left label becomes that inner
            // name and overrides the name argument.
            if (_innernames.Count == 1)     // If there is exactly 1 child UI in the container
            {
                _hasLeftLabel = true;
                _name = _innernames[0];
            }

            this.innerLabelBounds = new List<RectangleF>();
            SwatchColourBox_Bounds = new List<System.Drawing.RectangleF>();
        }

        // Constructor (Copy Constructor)
        public Builtin_ColourSwatch_UI(Builtin_ColourSwatch_UI original)
        {
            // The copy gets its own colour list, menus and bounds.
            this._name = original.Name;
            this._comp = original._comp;
            this._innernames = new List<string>(original._innernames);
            this._colours = new List<Color>(original._colours);
            // The left-label flag is copied rather than derived again from the inner-name count.
            this._hasLeftLabel = original._hasLeftLabel;
            this._minimum_leftlabel_width = original._minimum_leftlabel_width;

            this._contextMenus = new List<ContextMenuStrip>();
            for (int i = 0; i < _colours.Count; i++)
            {
                ContextMenuStrip menu = new ContextMenuStrip();
                GH_DocumentObject.Menu_AppendColourPicker(menu, _colours[i], Colour_changed);
                _contextMenus.Add(menu);
            }

            this.innerLabelBounds = new List<RectangleF>();
            SwatchColourBox_Bounds = new List<RectangleF>();
        }
        
        // Handles the change of a colour
        public virtual void Colour_changed(object sender, EventArgs e)
        {
            GH_ColourPicker colourpicker = sender as GH_ColourPicker;

            for (int i = 0; i < _contextMenus.Count; i++)
            {
                // The menu index equals the colour index because the constructors add one menu per
                // colour in order.
                if (_contextMenus[i].Contains(colourpicker))
                {
                    _colours[i] = colourpicker.Colour;
                }
                // Expiring makes the component recompute with the updated colour.
                _comp.ExpireSolution(true);
            }

        }

        public override UI_Element Duplicate()
        {
            return new Builtin_ColourSwatch_UI(this);
        }
         
        public override RectangleF Layout(RectangleF currentBounds)
        {
            // For all inner names, get the label box and colour box accordingly 
            float innerBoxWidth = (currentBounds.Width - 2 * _padding - 2 * _innerMarigin) / _innernames.Count;

            for (int i = 0; i < _innernames.Count; i++)
            {
                // Each cell's left edge is offset by padding, margin and padding again, so cell 0
                // starts 8 units right of the container. The cell sits just below the bounds
                // passed in.
                RectangleF innerBoxBound = new RectangleF(currentBounds.X + _padding + _innerMarigin + innerBoxWidth * i + _padding,
                        currentBounds.Bottom + _padding, innerBoxWidth, _labelheight);

                // Bounds lists grow on the first layout and are overwritten afterwards, so
                // repeated layouts never add duplicates.
                if (innerLabelBounds.Count == i)
                    innerLabelBounds.Add(innerBoxBound);
                else
                    innerLabelBounds[i] = innerBoxBound;

                // Defines the Bounds for a colour box
                RectangleF swatchcolourBoxBound = new RectangleF(innerBoxBound.Right - 4 * _padding - _swatchcolourBoxWidth, innerBoxBound.Y + (_labelheight - _swatchcolourBoxHeight) / 2, _swatchcolourBoxWidth, _swatchcolourBoxHeight);

                if (SwatchColourBox_Bounds.Count == i)
                    SwatchColourBox_Bounds.Add(swatchcolourBoxBound);
                else
                    SwatchColourBox_Bounds[i] = swatchcolourBoxBound;
            }

            // Setting the label bounds for one-child-only containers:
            if (_hasLeftLabel)
            {
                // A one-child element moves its label to the container's left edge, with its width
                // fixed at the shared minimum label width.
                innerLabelBounds[0] = new RectangleF(currentBounds.X + 2 * _padding + _innerMarigin, currentBounds.Bottom + _padding, _minimum_leftlabel_width, _labelheight);
            }

            // The element adds one label row plus top and bottom padding (15 + 4 = 19) to the
            // height it was given.
            currentBounds = new RectangleF(currentBounds.X,
                                            currentBounds.Y,
                                            currentBounds.Width,
                                            currentBounds.Height + _labelheight + 2 * _padding);
            return currentBounds;
        }

        public override void Render(Graphics graphics, bool locked)
        {
            Brush textBrush = locked ? CanvasColours.GrayBrush : CanvasColours.CustomForeground;
            // The size of label will always be relative
            Font font = new Font(_font.FontFamily, _font.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
            // A left label is right-aligned against its swatch; in-cell labels are left-aligned.
            StringFormat format = _hasLeftLabel ? GH_TextRenderingConstants.FarCenter : GH_TextRenderingConstants.NearCenter;
            for (int i = 0; i < _innernames.Count; i++)
            {
                graphics.DrawString(_innernames[i], font, textBrush, innerLabelBounds[i], format);
                DrawSwatchColourBox(graphics, SwatchColourBox_Bounds[i], _colours[i], locked);
            }
        }

        /// <summary>
        /// Draws Colour Box
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="swatchcolourBoxBound">The Bounds of the button of the Colour Box</param>
        /// <param name="currentColour">The colour shown in the box</param>
        /// <param name="locked">Indicates whether a current capsule should be rendered as a "Locked" one</param>
        protected void DrawSwatchColourBox(Graphics graphics, RectangleF swatchcolourBoxBound, Color currentColour, bool locked)
        {
            // A new capsule is built for each draw and released at the end of this method.
            GH_Capsule swatchcolourBox = GH_Capsule.CreateCapsule(swatchcolourBoxBound, GH_Palette.Black, 6, 0);

            // An unlocked swatch is filled with its colour; a locked one is rendered in the
            // capsule's locked style without the colour.
            if (!locked)
                swatchcolourBox.Render(graphics, currentColour);
            else
                swatchcolourBox.Render(graphics, false, true, false);

            swatchcolourBox.Dispose();
        }
    }
}
