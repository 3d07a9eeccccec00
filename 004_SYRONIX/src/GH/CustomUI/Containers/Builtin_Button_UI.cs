/*
 * Draws a row of labelled on/off switches below a Grasshopper component's existing UI and keeps
 * their boolean states. Layout splits the width it is given into one equal cell per label, stores
 * a label rectangle and a switch rail rectangle for each cell, and returns the bounds grown by one
 * row. Render then draws every label and rail from those stored rectangles, so Layout has to run
 * before Render. The states live in one list that Render reads and ChangeValues flips, raising
 * ValueChanged. With exactly one label, that label becomes the element's name and is drawn
 * right-aligned in a left column sized by MinimumLabelWidth.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;


namespace SYRONIX.GH.CustomUI.Containers
{
    public class Builtin_Button_UI : UI_Element
    {
        #region Variables
        /// <summary>
        /// Text measured by NameWidth; the constructor overwrites it with the only label when
        /// exactly one label is given.
        /// </summary>
        private string _name = "";
        /// <summary>
        /// Render pairs _labels[i] with _switches[i] and the stored rectangles, so the switch list
        /// needs at least as many entries as there are labels.
        /// </summary>
        private List<string> _labels;
        private List<bool> _switches;
        bool _hasLabel = false;
        int switch_rail_width = 22;
        int switch_rail_height = 12;
        int height = 15;
        readonly int marginSize = 2;
        readonly int inner_marginSize = 4;
        private Font valueFont = new Font(GH_FontServer.FamilyStandard, 7);
        private float _minLabel_Width;
        /// <summary>
        /// Per-switch rectangles filled by Layout; later layouts overwrite entries by index instead
        /// of rebuilding the lists.
        /// </summary>
        readonly List<RectangleF> switch_Labels;
        public List<RectangleF> Button_Rail_Bounds;
        public List<RectangleF> Button_Jog_Bounds;

        #endregion

        #region EventHandlers

        public event EventHandler ValueChanged;



        #endregion

        #region Constructors
        public Builtin_Button_UI(List<string> name, List<bool> switches, string name_title = "", EventHandler ValueChanged = null)
        {
            _name = name_title;
            _labels = name;
            _switches = switches;
            // Adding a null handler leaves the event unchanged, so the optional argument can be
            // omitted.
            this.ValueChanged += ValueChanged;
            // One label means a single switch whose text acts as the element's own left-hand label
            // (see HasLeftLabel).
            if (_labels.Count == 1)
            {

                _hasLabel = true;
                _name = _labels[0];
            }

            switch_Labels = new List<RectangleF>();
            Button_Rail_Bounds = new List<RectangleF>();
            Button_Jog_Bounds = new List<RectangleF>();
        }
        /// <summary>
        /// Copies the name, labels and switch states; bound lists start empty until the next layout.
        /// </summary>
        public Builtin_Button_UI(Builtin_Button_UI t)
        {
            this._name = t.Name;
            this._labels = new List<string>(t._labels);
            this._switches = new List<bool>(t._switches);
            this._hasLabel = t._hasLabel;
            this._minLabel_Width = t._minLabel_Width;
            switch_Labels = new List<RectangleF>();
            Button_Rail_Bounds = new List<RectangleF>();
            Button_Jog_Bounds = new List<RectangleF>();
        }
        #endregion

        #region Methods
        public override UI_Element Duplicate()
        {
            return new Builtin_Button_UI(this);
        }
        public override RectangleF Layout(RectangleF currentBounds)
        {
            // Each switch gets an equal share of the width left after outer and inner margins on
            // both sides, e.g. width 200 with 2 labels gives (200 - 4 - 8) / 2 = 94.
            float w = (currentBounds.Width - 2 * marginSize - 2 * inner_marginSize) / _labels.Count;

            for (int i = 0; i < _labels.Count; i++)
            {
                // Cells start 8 units in (margin, inner margin, then one more margin) and sit just
                // below the incoming bounds, so the row is appended beneath whatever was laid out
                // before.
                RectangleF bounds = new RectangleF(currentBounds.X + marginSize + inner_marginSize + w * i + marginSize, currentBounds.Bottom + marginSize, w, height);
                // Appends on the first layout and overwrites afterwards; this relies on i reaching
                // each index in order.
                if (switch_Labels.Count == i) switch_Labels.Add(bounds); else switch_Labels[i] = bounds;

                // The rail sits 30 units (four margins plus its 22 width) left of the cell's right
                // edge and is centred vertically with integer division: (15 - 12) / 2 = 1.
                RectangleF switch_bounds = new RectangleF(bounds.Right - 4 * marginSize - switch_rail_width, bounds.Y + (height - switch_rail_height) / 2, switch_rail_width, switch_rail_height);
                if (Button_Rail_Bounds.Count == i) Button_Rail_Bounds.Add(switch_bounds); else Button_Rail_Bounds[i] = switch_bounds;

            }

            if (_hasLabel)
            {
                // With a single label, its rectangle is replaced by a left column whose width
                // comes from MinimumLabelWidth, so it lines up with other elements' labels.
                switch_Labels[0] = new RectangleF(currentBounds.X + 2 * marginSize + inner_marginSize, currentBounds.Bottom + marginSize, _minLabel_Width, height);
            }

            // The returned bounds grow by one row plus a margin above and below: 15 + 2 * 2 = 19.
            currentBounds = new RectangleF(currentBounds.X, currentBounds.Y, currentBounds.Width, currentBounds.Height + height + 2 * marginSize);
            return currentBounds;
        }



        /// <summary>
        /// Clears every state without raising ValueChanged, unlike ChangeValues.
        /// </summary>
        public void ResetValues() { for (int i = 0; i < _labels.Count; ++i) Values[i] = false; }
        public void ChangeValues(int idx)
        {
            // idx must index Values; the state flips before the event fires, so listeners read the
            // new value.
            Values[idx] = !Values[idx];
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public override void Render(Graphics graphics, bool locked)
        {
            // Set the text color
            var labelforecolor = locked ? UIColors.GrayBrush : UIColors.CustomForeground;
            // The size is divided by the canvas UI scale, e.g. 7 at scale 1.25 becomes 5.6.
            Font font = new Font(valueFont.FontFamily, valueFont.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
            // A lone label is right-aligned against its switch; multiple labels are left-aligned
            // in their cells.
            var format = _hasLabel == true ? GH_TextRenderingConstants.FarCenter : GH_TextRenderingConstants.NearCenter;
            for (int i = 0; i < _labels.Count; i++)
            {

                graphics.DrawString(_labels[i], font, labelforecolor, switch_Labels[i], format);
                DrawSwitchRail(graphics, Button_Rail_Bounds[i], _switches[i], locked);

            }

        }

        protected void DrawSwitchRail(Graphics graphics, RectangleF switch_Rail_Bound, bool isOn, bool locked)
        {
            // On and off differ only by fill colour; the rail is a capsule with corner radius 7.
            var switch_color = isOn == true ? UIColors.NormalBackgroundColor : UIColors.GrayColor;

            using (GH_Capsule capsule = GH_Capsule.CreateCapsule(switch_Rail_Bound, GH_Palette.White, 7, 0))
            {
                // Locked components use the plain locked capsule rendering, so the on/off colour
                // is not shown.
                if (!locked)
                    capsule.Render(graphics, switch_color);
                else
                    capsule.Render(graphics, false, true, false);
            }
        }
        #endregion

        #region Getters and Setters

        public override float MinimumLabelWidth { get => _minLabel_Width; set { _minLabel_Width = value; } }

        public override float NameWidth
        {
            get
            {
                Font font = new Font(valueFont.FontFamily, valueFont.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
                int minWidth = GH_FontServer.StringWidth(_name, font);               
                return minWidth;
            }
        }

        public override float MinWidth
        {

            get
            {
                Font font = new Font(valueFont.FontFamily, valueFont.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);

                float maxWidth = 0;
                foreach (var label in _labels)
                {                  
                    int minWidth = GH_FontServer.StringWidth(label, font);
                    maxWidth = Math.Max(maxWidth, minWidth);
                }
                // Every cell is sized for the widest label plus rail and six margins, then
                // multiplied by the switch count, e.g. widest label 40 with 2 labels gives (40 +
                // 22 + 12) * 2 + 4 + 8 = 160.
                maxWidth += (switch_rail_width) + 6 * marginSize;
                maxWidth *= _labels.Count;
                maxWidth += (2 * marginSize) + (2 * inner_marginSize);
                return maxWidth;
            }
        }
        public override bool IsValid => true;

        public override bool HasLeftLabel => _hasLabel;


        public string Name { get { return _name; } set { _name = value; } }

        public List<bool> Values { get { return _switches; } set { _switches = value; } }
        #endregion
    }
}
