using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.CompilerServices;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace SYRONIX.GH.CustomUI.Containers
{
	/// <summary>
	/// Defines a Double-Slider that allows you to select a double value
	/// </summary>
	public class Builtin_Slider_UI : UI_Element
	{
		/// <summary>
		/// Stores the name of the builtin Slider.
		/// </summary>
		private string sliderName;
		/// <summary>
		/// Stores the min value of the built-in slider.
		/// </summary>
		private double minValue;
		/// <summary>
		/// Stores the max value of the built-in slider.
		/// </summary>
		private double maxValue;
		/// <summary>
		/// Stores the precision of the built-in slider, which will determine the amount of digits displayed next to the slider.
		/// </summary>
		private int precision;
		/// <summary>
		/// Stores the current value of the built-in slider.
		/// </summary>
		private double currentValue;
		/// <summary>
		/// When true, the next Layout places the grab from the current value and ignores any drag
		/// offset; ChangeCurrentValue sets it so typed values move the grab.
		/// </summary>
		public bool ResetSliderFlag;
		public float ScrollStartX = 0f;
		public bool EnableSnap;
		private readonly bool hasLeftLabel = true;
		private float minimumLabelWidth;
		/// <summary>
		/// Stores the bounds of the text indicating the name of the slider.
		/// </summary>
		public RectangleF SliderLabelTxtBounds;
		/// <summary>
		/// Stores the bounds of the x axis of the slider
		/// </summary>
		public RectangleF SliderBounds;
		/// <summary>
		/// Stores the bounds of the dynamic portion of the slider rect.
		/// </summary>
		private RectangleF editBounds;
		/// <summary>
		/// Stores the bounds of the slider grab 
		/// </summary>
		public RectangleF SliderGrabBounds;
		/// <summary>
		/// Mouse X at the start of a drag; MoveGrab resets it to the rail end when the drag
		/// overshoots, so later DeltaX values are measured from there.
		/// </summary>
		public float DragMouseStartX;
		/// <summary>
		/// Pixel offset of the current drag relative to ScrollStartX; their sum is the grab's
		/// distance from the rail's left edge.
		/// </summary>
		public float DeltaX;
		public bool isBeingChanged;
		private readonly int sliderHeight = 15;
		private readonly int grabWidth = 10;
		private readonly int grabHeight = 10;
		private readonly int padding = 2;
		private readonly int margin = 4;
		private static readonly Font baseFont = new Font(GH_FontServer.FamilyStandard, 7F);
		private float sliderMinWidth = 110f;
		#region Ctor

		/// <summary>
		/// The range is expected to have minimum below maximum; with equal values the percentage
		/// computed in Layout divides by zero.
		/// </summary>
		public Builtin_Slider_UI(string name, double minimum, double maximum, double current, int precision, bool enableSnap = false)
		{
			ResetSliderFlag = true;
			sliderName = name;
			minValue = minimum;
			maxValue = maximum;
			this.precision = precision;
			currentValue = current;
			EnableSnap = enableSnap;
		}

		/// <summary>
		/// Name, range, precision, value and EnableSnap are carried over to the copy.
		/// </summary>
		public Builtin_Slider_UI(Builtin_Slider_UI item)
		{
			ResetSliderFlag = true;
			sliderName = item.sliderName;
			minValue = item.minValue;
			maxValue = item.maxValue;
			precision = item.precision;
			currentValue = item.currentValue;
			EnableSnap = item.EnableSnap;
		}

		#endregion

		#region Methods
		public override UI_Element Duplicate()
		{
			Builtin_Slider_UI builtin_Slider_UI = new Builtin_Slider_UI(this);
			return builtin_Slider_UI;
		}

		/// <summary>
		/// Stacks the slider row under currentBounds and returns the bounds grown by sliderHeight +
		/// 4 * padding, e.g. 15 + 8 = 23 pixels.
		/// </summary>
		public override RectangleF Layout(RectangleF currentBounds)
		{
			// Create layout frame for slider elements
			RectangleF leftRectF = new RectangleF(currentBounds.X + 2 * padding + margin, currentBounds.Bottom + 2 * padding, minimumLabelWidth, sliderHeight);
			// The rail takes the width left after the label, e.g. 200 wide with a 40 label gives
			// 200 - 40 - 12 - 4 = 144.
			RectangleF rightRectF = new RectangleF(leftRectF.Right + 2 * padding, leftRectF.Y, currentBounds.Width - minimumLabelWidth - 6 * padding - margin, sliderHeight);
			RectangleF grabRectF = new RectangleF(rightRectF.X + DeltaX + ScrollStartX, rightRectF.Y + rightRectF.Height / 2 - grabHeight / 2, grabWidth, grabHeight);

			// Assign SliderLabelTxtBounds.
			if (SliderLabelTxtBounds == default(RectangleF))
			{
				SliderLabelTxtBounds = leftRectF;
			}
			else
			{
				SliderLabelTxtBounds = leftRectF;
			}
			// Assign SliderBounds.
			if (SliderBounds == default(RectangleF))
			{
				SliderBounds = rightRectF;
			}
			else
			{
				SliderBounds = rightRectF;
			}

			// Assign current value of slider
			currentValue = Math.Round(currentValue, precision);

			// Fraction of the range the value covers, e.g. value 3 in 0..10 gives 0.3; it
			// positions the grab below.
			double dragPercentage = (currentValue - minValue) / (maxValue - minValue);

			// Initialize the ScrollStartX.
			if (ResetSliderFlag || !isBeingChanged)
			{
				// Travel excludes the grab width so the grab stays inside the rail, e.g. 0.3 *
				// (144 - 10) = 40.2 pixels.
				ScrollStartX = (float)(dragPercentage * (rightRectF.Width - grabRectF.Width));
				ResetSliderFlag = false;
			}
			else
			{
				// If the user is attempting to change the slider value.
				if (isBeingChanged) MoveGrab(rightRectF, grabRectF, EnableSnap, ref dragPercentage);
			}
			// Modify the slider grab position.
			grabRectF.X = rightRectF.X + (float)(dragPercentage * (rightRectF.Width - grabRectF.Width));

			// Create the bounds for type-in edit box.
			RectangleF edit_bounds;

			// Optimize the location of edit box.
			if (currentValue - minValue < (maxValue - minValue) / 2)
			{
				// The value text goes on the wider side of the grab: right of it in the lower half
				// of the range, left of it otherwise.
				edit_bounds = new RectangleF(grabRectF.Right, rightRectF.Y, rightRectF.Right - grabRectF.Right, rightRectF.Height);
			}
			else
			{
				edit_bounds = new RectangleF(rightRectF.X, rightRectF.Y, grabRectF.X - rightRectF.X, rightRectF.Height);
			}

			// Assign editBounds.
			if (editBounds == default(RectangleF))
			{
				editBounds = edit_bounds;
			}
			else
			{
				editBounds = edit_bounds;
			}
			// Assign SliderGrabBounds.
			if (SliderGrabBounds == default(RectangleF))
			{
				SliderGrabBounds = grabRectF;
			}
			else
			{
				SliderGrabBounds = grabRectF;
			}


			// Update the size of control component.
			currentBounds = new RectangleF(currentBounds.X, currentBounds.Y, currentBounds.Width, currentBounds.Height + sliderHeight + 4 * padding);

			return currentBounds;
		}

		/// <summary>
		/// Drag the slider grab. If enable 'snapping', then the value will change with integer precision.
		/// </summary>
		protected void MoveGrab(RectangleF tempSliderBound, RectangleF tempGrabBound, bool snapping, ref double dragPercentage)
		{
			// Below zero the drag went past the left end, so the value is pinned to the minimum.
			if (DeltaX + ScrollStartX >= 0)
			{
				// Past the available travel the drag is pinned to the maximum instead.
				if (tempSliderBound.Width - tempGrabBound.Width >= DeltaX + ScrollStartX)
				{
					// Assign percentage.
					dragPercentage = (DeltaX + ScrollStartX) / (tempSliderBound.Width - tempGrabBound.Width);

					if (snapping)
					{
						// With snapping and nonzero precision the value rounds to the nearest
						// half, e.g. 3.26 becomes 3.5; with precision 0 it rounds to whole
						// numbers.
						currentValue = precision != 0 ? Math.Round(2 * (minValue + dragPercentage * (maxValue - minValue))) * 0.5 : Math.Round((minValue + dragPercentage * (maxValue - minValue)), precision);
					}
					else
					{
						currentValue = Math.Round(minValue + dragPercentage * (maxValue - minValue), precision);
					}

					// Recomputed from the rounded value so the grab lands on the snapped position
					// rather than under the mouse.
					dragPercentage = (currentValue - minValue) / (maxValue - minValue);
				}
				else
				{
					dragPercentage = 1;
					// Pinning ScrollStartX and clearing DeltaX keeps the grab at the end until the
					// drag comes back.
					ScrollStartX = tempSliderBound.Width - tempGrabBound.Width;
					DeltaX = 0;
					DragMouseStartX = (float)(tempSliderBound.Right - tempGrabBound.Width * 0.5);

					currentValue = maxValue;
				}
			}
			else
			{
				dragPercentage = 0;
				ScrollStartX = 0;
				DeltaX = 0;
				DragMouseStartX = (float)(tempSliderBound.X + tempGrabBound.Width * 0.5);

				currentValue = minValue;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Render(Graphics graphics, bool locked)
		{
			// Make text/edit size consistent of every "builtinSlider".
			Font namefont = new Font(baseFont.FontFamily, baseFont.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);

			Pen pen = locked ? new Pen(UIColors.GrayColor) : new Pen(UIColors.NormalText);
			Brush brush = locked ? UIColors.GrayBrush : UIColors.CustomForeground;

			#region Name_text
			{
				// Set up pen.
				pen.Width = 2f;

				// Draw the label.
				graphics.DrawString(sliderName, namefont, brush, SliderLabelTxtBounds, GH_TextRenderingConstants.FarCenter);
			}
			#endregion

			#region Base_Rail
			{
				DrawSliderRail(SliderBounds, SliderGrabBounds, graphics);
			}
			#endregion

			#region Jog
			{
				RectangleF t_sliderJog = new RectangleF(SliderGrabBounds.X, SliderGrabBounds.Y, SliderGrabBounds.Width, SliderGrabBounds.Height);
				t_sliderJog.Inflate(-2f, -2f);
				Brush brush2 = new SolidBrush(UIColors.NormalBackgroundColor);
				graphics.FillEllipse(brush2, t_sliderJog);
				graphics.DrawEllipse(pen, t_sliderJog);
			}
			#endregion

			#region Edit_text
			{
				var font = new Font(baseFont.FontFamily, 7f);
				font = new Font(font.FontFamily, font.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
				NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
				numberFormatInfo.NumberDecimalDigits = precision;
				// The value is converted to decimal so its digits print as stored; alignment faces
				// the grab, matching the side chosen for editBounds.
				graphics.DrawString(string.Format(numberFormatInfo, "{0}", new decimal(currentValue)), font, brush, editBounds, (currentValue - minValue) / (maxValue - minValue) < 0.5 ? GH_TextRenderingConstants.NearCenter : GH_TextRenderingConstants.FarCenter);
			}
			#endregion
		}

		protected void DrawSliderRail(RectangleF sliderBound, RectangleF grabBound, Graphics graphics)
		{
			Pen pen_default = new Pen(UIColors.NormalText);
			pen_default.StartCap = LineCap.Round;
			pen_default.EndCap = LineCap.Round;
			// The rail is inset by half a grab width at both ends, so the grab's centre spans
			// exactly its length.
			PointF start = new PointF(sliderBound.X + grabBound.Width / 2, sliderBound.Y + sliderBound.Height / 2);
			PointF end = new PointF(sliderBound.Right - grabBound.Width / 2, sliderBound.Y + sliderBound.Height / 2);
			graphics.DrawLine(pen_default, start, end);
			float rail_length = end.X - start.X;

			int ticksCount = 10;
			// Eleven ticks for ten intervals; the two ends and the middle tick are drawn longer
			// (0.5 versus 0.3 of the grab height).
			for (int tick_i = 0; tick_i < ticksCount + 1; tick_i++)
			{
				float dx = (float)tick_i / (float)ticksCount * rail_length;
				double ratio = 0.3;
				if (tick_i == 0 || tick_i == ticksCount * 0.5 || tick_i == ticksCount)
				{
					ratio = 0.5;
				}
				float tick_length = (float)(grabBound.Height * ratio);
				PointF tick_start = start;
				tick_start.X += dx;
				PointF tick_end = tick_start;
				tick_end.Y -= tick_length;
				graphics.DrawLine(pen_default, tick_start, tick_end);
			}
		}

		/// <summary>
		/// User can change the current value of element via mouse.
		/// </summary>
		public void ChangeCurrentValue(double newValue)
		{
			ResetSliderFlag = true;
			// Out-of-range values are clamped only; rounding or snapping applies just to values
			// already inside the range.
			if (newValue < MinValue)
			{
				newValue = Math.Max(MinValue, newValue);
			}
			else if (newValue > MaxValue)
			{
				newValue = Math.Min(MaxValue, newValue);
			}
			else
			{
				// Snapping here always rounds to halves, regardless of Digits.
				newValue = EnableSnap ? Math.Round(2 * newValue) * 0.5 : Math.Round(newValue, Digits);
			}

			CurrentValue = newValue;
		}
		#endregion

		#region Properties
		/// <inheritdoc cref="UI_Element" />
		public override float MinimumLabelWidth { get => minimumLabelWidth; set => minimumLabelWidth = value; }
		public override float NameWidth
		{
			get
			{
				Font font = new Font(baseFont.FontFamily, baseFont.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
				int t_sliderLabel = GH_FontServer.StringWidth(sliderName, font);
				int width = t_sliderLabel;

				return width;
			}
		}
		public override float MinWidth
		{
			get
			{
				Font font = new Font(baseFont.FontFamily, baseFont.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
				// Label width plus a fixed 12-pixel gap, the 110-pixel minimum rail and both
				// margins.
				float minwidth = GH_FontServer.StringWidth(sliderName, font) + 12 /*note_inc*/ + sliderMinWidth + 2 * margin;

				return minwidth;
			}
		}
		public override bool IsValid => true;
		public override bool HasLeftLabel => hasLeftLabel;
		/// <inheritdoc cref="Builtin_Slider_UI" />
		public string Name { get => sliderName; set => sliderName = value; }

		/// <inheritdoc cref="Builtin_Slider_UI" />
		public double MaxValue { get => maxValue; set => maxValue = value; }
		/// <inheritdoc cref="Builtin_Slider_UI" />
		public double MinValue { get => minValue; set => minValue = value; }
		/// <inheritdoc cref="Builtin_Slider_UI" />
		public int Digits { get => precision; set => precision = value; }
		/// <inheritdoc cref="Builtin_Slider_UI" />
		public double CurrentValue { get => currentValue; set => currentValue = value; }
		/// <inheritdoc cref="Builtin_Slider_UI" />
		public double UnitSize => SliderWidth / ((MaxValue - MinValue) * Math.Pow(10, Digits));
		/// <summary>
		/// Usable grab travel in pixels; UnitSize divides it by the number of steps of size
		/// 10^-Digits across the range.
		/// </summary>
		public float SliderWidth => SliderBounds.Width - SliderGrabBounds.Width;
		#endregion
	}
}
