/*
 * Draws a Grasshopper component row with a left label and one or two date boxes, each of which
 * opens a context menu holding a MonthCalendar. The constructor builds one menu and one stored
 * date per calendar. List index i ties together the menu, the date and the layout rectangles for
 * calendar i. Layout must run before Render, because it fills the rectangle lists that Render
 * walks; it places the row below the incoming bounds and grows them. Picking a date writes it into
 * the matching slot and expires the owning component's solution so it recomputes.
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

namespace SYRONIX.GH.CustomUI.Containers
{
    /// <summary>
    /// Builtin_Calendar_UI().
    /// </summary>
    public class Builtin_Calendar_UI : UI_Element
    {
        /// <summary>
        /// Owning component; Mycal_DateSelected calls ExpireSolution on it after a date is picked.
        /// </summary>
        protected GH_Component _comp;

        /// <summary>
        /// Base label font at 7 points; Render, NameWidth and MinWidth each build a copy whose size
        /// is divided by the canvas UI scale.
        /// </summary>
        Font label_font = new Font(GH_FontServer.FamilyStandard, 7F);

        /// <summary>
        /// Number of date boxes, clamped to 1 or 2 by the constructor; it sets the length of the
        /// menu and date lists and divides the content width in Layout.
        /// </summary>
        int _maxCalendars;
        string _name;
        /// <summary>
        /// One date per calendar, at the same index as its menu and its rectangles; Render prints
        /// each one as yyyy-MM-dd.
        /// </summary>
        List<DateTime> _selectedDates;

        //calendar-box
        float minimumLabelWidth;
        /// <summary>
        /// One ContextMenuStrip per calendar, each holding a single MonthCalendar;
        /// Mycal_DateSelected finds a calendar's index by searching these menus.
        /// </summary>
        List<ContextMenuStrip> _contextMenus;
        bool HasLabel = false; //left label

        static readonly int _SPACING = 2; //minimum space between elements, also the space between border and elements
        static readonly int _INDENT = 4; //space between label and content
        RectangleF LeftBound; //left label bound
        /// <summary>
        /// Outer box of each calendar, filled by Layout; Render draws one entry per item, so
        /// nothing is drawn per calendar before the first Layout.
        /// </summary>
        public List<RectangleF> ContentBorderBound;
        readonly List<RectangleF> DropDownTextBorderBound;
        readonly List<RectangleF> DropDownButtonBorderBound;
        /// <summary>
        /// Width of the arrow button at the right end of each box; the text field gets the box
        /// width minus this.
        /// </summary>
        static readonly int _CALENDAR_BORDER = 15;
        static readonly int _ELEMENT_HEIGHT = 15;

        public Builtin_Calendar_UI(GH_Component owner, string name, int maxCalendar = 2)
        {
            _name = name;
            _comp = owner;
            // Keeps the count in the range 1..2: for example, 5 becomes 2 and 0 becomes 1.
            _maxCalendars = Math.Max(Math.Min(maxCalendar, 2), 1);
            _selectedDates = new List<DateTime>();

            _contextMenus = new List<ContextMenuStrip>();

            for (int i = 0; i < _maxCalendars; i++)
            {
                ContextMenuStrip cms = new ContextMenuStrip();
                MonthCalendar mycal = new MonthCalendar();
                // Only one day can be selected, so SelectionStart is the single chosen date.
                mycal.MaxSelectionCount = 1;
                // Calendar i starts on today plus i years, so with two boxes the second defaults
                // to one year ahead; that start date seeds the stored date for the slot.
                mycal.SetDate(mycal.TodayDate.AddYears(i));
                _selectedDates.Add(mycal.SelectionStart);
                mycal.DateSelected += new DateRangeEventHandler(Mycal_DateSelected);
                cms.Menu_AppendCustomItem(mycal);
                _contextMenus.Add(cms);
            }

            // The label is always on for this element, so Layout takes the labelled branch.
            HasLabel = true;

            LeftBound = new RectangleF();
            ContentBorderBound = new List<RectangleF>();
            DropDownTextBorderBound = new List<RectangleF>();
            DropDownButtonBorderBound = new List<RectangleF>();
        }

        /// <summary>
        /// The chained constructor builds fresh menus and calendars with today-based defaults. Only
        /// the dates, the label flag and the label width come from the source, and the dates go
        /// into a new list so the two elements don't share it.
        /// </summary>
        public Builtin_Calendar_UI(Builtin_Calendar_UI source)
            : this(source._comp, source.Name, source._maxCalendars)
        {
            _name = source.Name;
            _selectedDates = new List<DateTime>(source._selectedDates);
            HasLabel = source.HasLabel;
            minimumLabelWidth = source.minimumLabelWidth;
        }
        public virtual void Mycal_DateSelected(object sender, DateRangeEventArgs e)
        {
            // The sender is the MonthCalendar whose date was picked. Each menu is tested with
            // Contains, and a match stores its SelectionStart at that menu's index; the component
            // is then expired so its solution reruns with the new date.
            MonthCalendar _sender = sender as MonthCalendar;

            //change the date selected
            for (int i = 0; i < _contextMenus.Count; i++)
            {
                //Match all date within the menu with the sender
                if (_contextMenus[i].Contains(_sender))
                {
                    _selectedDates[i] = _sender.SelectionStart;
                }
                _comp.ExpireSolution(true);
            }
        }

        public override UI_Element Duplicate()
        {
            return new Builtin_Calendar_UI(this);
        }
        /// <summary>
        /// Layouts the element, positioning, resizing and setting up it's internal layout state.
        /// </summary>
        /// <param name="currentBounds"></param>
        /// <returns></returns>
        public override RectangleF Layout(RectangleF currentBounds)
        {
            // Content width left after two spacings and two indents, split evenly between
            // calendars; for example, width 200 with two calendars gives (200 - 12) / 2 = 94 per
            // box.
            var spaceWidth = (currentBounds.Width - (2 * _SPACING + 2 * _INDENT)) / _maxCalendars;

            if (HasLabel)
            {
                // With a label, three spacings plus the label width are also removed: width 200,
                // label width 40 and two calendars give (200 - 12 - 46) / 2 = 71.
                spaceWidth = (currentBounds.Width - (2 * _SPACING + 2 * _INDENT) - (3 * _SPACING + minimumLabelWidth)) / _maxCalendars;

                // The label starts 8 in from the left and sits below the incoming bounds, because
                // the row is appended under whatever was laid out before it; with label width 40
                // the boxes start at X + 52 and X + 123.
                LeftBound = new RectangleF(
                    (currentBounds.X + (2 * _SPACING) + _INDENT),
                    (currentBounds.Bottom + _SPACING),
                    minimumLabelWidth,
                    _ELEMENT_HEIGHT);

                for (int i = 0; i < _maxCalendars; i++)
                {
                    //UI dimension
                    var containerBound = new RectangleF((LeftBound.Right) + (2 * _SPACING) + (spaceWidth * i),
                        currentBounds.Bottom + _SPACING,
                        spaceWidth,
                        _ELEMENT_HEIGHT);

                    // The lists grow on the first Layout and are overwritten in place after that,
                    // so index i always refers to calendar i.
                    if (ContentBorderBound.Count == i)
                        ContentBorderBound.Add(containerBound);
                    else
                        ContentBorderBound[i] = containerBound;


                    // The text field starts a quarter of the button width (3.75) into the box and
                    // is the box width minus the button width wide, e.g. 94 - 15 = 79.
                    var containerTextField = new RectangleF((ContentBorderBound[i].X) + (_CALENDAR_BORDER * 0.25f),
                        ContentBorderBound[i].Y,
                        spaceWidth - _CALENDAR_BORDER,
                        _ELEMENT_HEIGHT);

                    if (DropDownTextBorderBound.Count == i)
                        DropDownTextBorderBound.Add(containerTextField);
                    else
                        DropDownTextBorderBound[i] = containerTextField;

                    // The arrow button takes the rightmost _CALENDAR_BORDER units of the box.
                    var containerDropDownBound = new RectangleF(ContentBorderBound[i].Right - _CALENDAR_BORDER,
                        ContentBorderBound[i].Y,
                        _CALENDAR_BORDER,
                        _ELEMENT_HEIGHT);

                    if (DropDownButtonBorderBound.Count == i)
                        DropDownButtonBorderBound.Add(containerDropDownBound);
                    else
                        DropDownButtonBorderBound[i] = containerDropDownBound;
                }
            }
            else
            {
                // Without a label the boxes start at X + 6; with width 200 and two calendars they
                // sit at X + 6 and X + 100, each 94 wide.
                for (int i = 0; i < _maxCalendars; i++)
                {
                    //UI dimension
                    var containerBound = new RectangleF(currentBounds.X + (_SPACING + _INDENT) + (spaceWidth * i),
                        currentBounds.Bottom + _SPACING,
                        spaceWidth,
                        _ELEMENT_HEIGHT);

                    if (ContentBorderBound.Count == i)
                        ContentBorderBound.Add(containerBound);
                    else
                        ContentBorderBound[i] = containerBound;


                    var containerTextField = new RectangleF((ContentBorderBound[i].X) + (_CALENDAR_BORDER * 0.25f),
                        ContentBorderBound[i].Y,
                        spaceWidth - _CALENDAR_BORDER,
                        _ELEMENT_HEIGHT);

                    if (DropDownTextBorderBound.Count == i)
                        DropDownTextBorderBound.Add(containerTextField);
                    else
                        DropDownTextBorderBound[i] = containerTextField;

                    var containerDropDownBound = new RectangleF(ContentBorderBound[i].Right - _CALENDAR_BORDER,
                        ContentBorderBound[i].Y,
                        _CALENDAR_BORDER,
                        _ELEMENT_HEIGHT);

                    if (DropDownButtonBorderBound.Count == i)
                        DropDownButtonBorderBound.Add(containerDropDownBound);
                    else
                        DropDownButtonBorderBound[i] = containerDropDownBound;
                }
            }


            // Grows the incoming bounds by one row height plus two spacings (15 + 4 = 19) so the
            // next element stacks below this one.
            currentBounds = new RectangleF(currentBounds.X,
                currentBounds.Y,
                currentBounds.Width,
                currentBounds.Height + _ELEMENT_HEIGHT + (_SPACING * 2));

            return currentBounds;
        }

        #region Rendering Methods

        /// <summary>
        /// Draws the left label and, per calendar, its box, the selected date and the arrow button.
        /// </summary>
        public override void Render(Graphics graphics, bool locked)
        {
            // Text is drawn in gray when the component is locked.
            Brush textBrush = locked ? UIColors.GrayBrush : UIColors.CustomForeground;
            // Dividing by the UI scale matches the font that NameWidth and MinWidth measure with.
            var font = new Font(label_font.FontFamily, label_font.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
            if (HasLabel)
                graphics.DrawString(_name, font, textBrush, LeftBound, GH_TextRenderingConstants.FarCenter);
            // Walks the rectangles filled by Layout; _selectedDates must have at least as many
            // entries.
            for (int i = 0; i < ContentBorderBound.Count; i++)
            {
                using (GH_Capsule box = GH_Capsule.CreateCapsule(ContentBorderBound[i], GH_Palette.White, 2, 0))
                    box.Render(graphics, false, locked, false);
                graphics.DrawString(_selectedDates[i].ToString("yyyy-MM-dd"), font, textBrush, DropDownTextBorderBound[i], GH_TextRenderingConstants.NearCenter);
                var button = DropDownButtonBorderBound[i];
                // The arrow is centred in the button rectangle and sized from the row height.
                DrawDropDownButton(graphics, new PointF(button.X + button.Width / 2, button.Y + button.Height / 2), locked ? UIColors.GrayColor : UIColors.NormalText, _ELEMENT_HEIGHT, true);
            }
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
            // With rectanglesize 15 the integer divisions give a pen width of 1 and offsets of 3,
            // 1 and 2, so the downward arrow runs through (cx-3, cy-1), (cx, cy+2) and (cx+3,
            // cy-1).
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
                // The upward variant mirrors the same three points about the horizontal centre
                // line.
                graphics.DrawLines(downArrow, new PointF[] {
                    new PointF(center.X - (rectanglesize /4),center.Y + (rectanglesize /8)),
                    new PointF(center.X, center.Y - (rectanglesize /6)), //center
                    new PointF(center.X + (rectanglesize / 4),center.Y + (rectanglesize /8))});
            }
        }

        /// <summary>
        /// Convenience method for drawing swatch colour box
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="swatchcolourBoxBound"></param>
        /// <param name="currentColour"></param>
        /// <param name="locked"></param>
        protected void DrawSwatchColourBox(Graphics graphics, RectangleF swatchcolourBoxBound, Color currentColour, bool locked)
        {
            // A locked component gets the plain capsule; otherwise the capsule is filled with the
            // given colour. It is disposed after drawing.
            var capsuleColor = GH_Capsule.CreateCapsule(
                swatchcolourBoxBound,
                GH_Palette.White,
                6,
                0);

            if (locked)
                capsuleColor.Render(graphics, false, true, false);
            else
                capsuleColor.Render(graphics, currentColour);  //context rendering

            capsuleColor.Dispose();

        }

        #endregion

        #region Properties

        public override float MinimumLabelWidth
        {
            get => minimumLabelWidth;
            set => minimumLabelWidth = value;
        }

        public override float NameWidth
        {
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
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The sortable "s" format includes the time of day, so this measured text is wider
                // than the yyyy-MM-dd text Render draws.
                string dateToday = DateTime.Now.ToString("s");

                var smallerfont = new Font(
                    label_font.FontFamily,
                    label_font.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);

                float nameWidth = GH_FontServer.StringWidth(dateToday, smallerfont);
                // Each box needs its text width plus the button and two spacings, multiplied by
                // the box count; e.g. a text width of 60 with two calendars gives (60 + 19) * 2 =
                // 158, then +12 for margins = 170 without a label.
                nameWidth += _CALENDAR_BORDER + (2 * _SPACING);
                nameWidth *= _maxCalendars;

                // A label adds its width plus two spacings.
                if (HasLabel)
                    nameWidth += minimumLabelWidth + (2 * _SPACING);

                nameWidth += ((2 * _SPACING) + (2 * _INDENT));

                return nameWidth;
            }
        }

        public override bool IsValid => true;

        public override bool HasLeftLabel => HasLabel;

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>
        /// Returns the live list, so index i still ties a menu to _selectedDates[i] and to the
        /// rectangles.
        /// </summary>
        public List<ContextMenuStrip> ContextMenus
        {
            get => _contextMenus;
            set => _contextMenus = value;
        }

        /// <summary>
        /// Store all dates selected
        /// </summary>
        public List<DateTime> SelectedDates
        {
            get => _selectedDates;
            set => _selectedDates = value;
        }

        #endregion


    }
}
