using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace SYRONIX.GH.CustomUI.Containers
{
	/// <summary>
	/// This class represents the logic and behaviour of a UI-Switch-Element.
	/// </summary>
	public class Builtin_Switch_UI : UI_Element
	{
		#region Fields
		/// <summary>
		/// Stores the Name of the builtin switch.
		/// </summary>
		private string switchName;
		/// <summary>
		/// options and values are index-paired; values needs at least as many entries as options,
		/// or Layout fails.
		/// </summary>
		private List<string> options;
		private List<bool> values;
		public List<RectangleF> Switch_Rail_Bounds;
		public List<RectangleF> Switch_Jog_Bounds;
		public event EventHandler ValueChanged;
		private readonly bool hasLeftLabel = false;
		private readonly int railWidth = 22;
		private readonly int railHeight = 12;
		private readonly int jogSize = 10;
		private readonly int rowHeight = 15;
		private readonly int padding = 2;
		private readonly int margin = 4;
		private float minimumLabelWidth;
		/// <summary>
		/// Bound lists are grown on the first Layout and overwritten in place afterwards, so their
		/// indices follow options.
		/// </summary>
		private readonly List<RectangleF> labelBounds;
		private static readonly Font baseFont = new Font(GH_FontServer.FamilyStandard, 7F);
		#endregion

		#region Ctor
		/// <summary>
		/// constructor of Builtin_Switch_UI
		/// </summary>
		/// <param name="options">The labels of the switches.</param>
		/// <param name="values">The initial states of the switches.</param>
		/// <param name="value">The name of the switch element.</param>
		/// <param name="handler">Called when a switch value changes.</param>
		public Builtin_Switch_UI(List<string> options, List<bool> values, string value = "", EventHandler handler = null)
		{
			switchName = value;
			this.options = options;
			this.values = values;
			ValueChanged += handler;
			// A single switch shows its option as a left-aligned group label, sharing the column
			// width with sliders.
			if (this.options.Count == 1)
			{
				hasLeftLabel = true;
				switchName = this.options[0];
			}

			labelBounds = new List<RectangleF>();
			Switch_Rail_Bounds = new List<RectangleF>();
			Switch_Jog_Bounds = new List<RectangleF>();
		}

		/// <summary>
		/// The copy carries the name, options, values and handler; its bound lists start empty.
		/// </summary>
		public Builtin_Switch_UI(Builtin_Switch_UI item)
		{
			switchName = item.Name;
			options = new List<string>(item.options);
			values = new List<bool>(item.values);
			ValueChanged = item.ValueChanged;
			hasLeftLabel = item.hasLeftLabel;
			minimumLabelWidth = item.minimumLabelWidth;
			labelBounds = new List<RectangleF>();
			Switch_Rail_Bounds = new List<RectangleF>();
			Switch_Jog_Bounds = new List<RectangleF>();
		}

		#endregion

		#region Methods
		public override UI_Element Duplicate()
		{
			Builtin_Switch_UI builtin_Switch_UI = new Builtin_Switch_UI(this);
			return builtin_Switch_UI;
		}

		public override RectangleF Layout(RectangleF currentBounds)
		{
			// Create layout building block for builtin_Switch
			// Divide the element into two parts: name_text and switch
			float switchWidth = (currentBounds.Width - (2 * padding + 2 * margin)) / options.Count; // Width of "Switch".

			// Determine the ACTUAL SIZE of switch.
			for (int i = 0; i < options.Count; i++)
			{
				RectangleF name_text4 = new RectangleF(currentBounds.X + (padding + margin) + (switchWidth * i) + padding, currentBounds.Bottom + padding, switchWidth, rowHeight); // "name_text" component.
				// assign "name_text" bound
				if (labelBounds.Count == i)
				{
					labelBounds.Add(name_text4);
				}
				else
				{
					labelBounds[i] = name_text4;
				}

				// The rail sits at the right end of its column, 8 pixels in, vertically centred in
				// the row.
				RectangleF switch4 = new RectangleF(name_text4.Right - 4 * padding - railWidth, name_text4.Y + (rowHeight - railHeight) / 2, railWidth, railHeight); // "switch" component
																																 // Assign "switch" bounds to save info
				if (Switch_Rail_Bounds.Count == i)
				{
					Switch_Rail_Bounds.Add(switch4);
				}
				else
				{
					Switch_Rail_Bounds[i] = switch4;
				}

				RectangleF sw_jog = new RectangleF(switch4.Left + (railHeight / 2 - jogSize / 2), switch4.Y + switch4.Height / 2 - jogSize / 2, jogSize, jogSize);
				// The jog sits at the left end when off and the right end when on; both are inset
				// by half the rail height minus half the jog.
				if (values[i])
				{
					// RHS
					sw_jog.X = switch4.Right - railHeight / 2 - jogSize / 2;
				}

				// Assign "sw_jog" bounds to save info.
				if (Switch_Jog_Bounds.Count == i)
				{
					Switch_Jog_Bounds.Add(sw_jog);
				}
				else
				{
					Switch_Jog_Bounds[i] = sw_jog;
				}
			}

			if (hasLeftLabel)
			{
				// For a single switch the label is replaced by the shared label column so it lines
				// up with slider labels.
				labelBounds[0] = new RectangleF(currentBounds.X + (2 * padding + margin), currentBounds.Bottom + padding, minimumLabelWidth, rowHeight); // "name_text" component.
			}

			// Update the size of control component.
			currentBounds = new RectangleF(currentBounds.X, currentBounds.Y, currentBounds.Width, currentBounds.Height + rowHeight + 2 * padding);

			return currentBounds;
		}

		/// <summary>
		/// Refresh the values of idx-th switch.
		/// </summary>
		/// <param name="idx">The index of switch so that you can change the boolean value individually.</param>
		public void ChangeValues(int idx)
		{
			// Flips the state in the shared list and notifies listeners; Layout must run again to
			// move the jog.
			Values[idx] = !Values[idx];
			ValueChanged?.Invoke(this, EventArgs.Empty);
		}

		public override void Render(Graphics graphics, bool locked)
		{
			// 0. Create brush for coloring the text.
			Brush brush = locked ? UIColors.GrayBrush : UIColors.CustomForeground;

			// 1. Create font for the switch labels.
			Font name_font = new Font(baseFont.FontFamily, baseFont.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
			SolidBrush brush_rect = new SolidBrush(UIColors.TextColor); // Control brush color for builtin_Switch

			// Create string format for further use.
			StringFormat format = hasLeftLabel ? GH_TextRenderingConstants.FarCenter : GH_TextRenderingConstants.NearCenter;

			for (int i = 0; i < options.Count; i++)
			{
				#region Name_text
				{
					graphics.DrawString(options[i], name_font, brush, labelBounds[i], format);
				}
				#endregion

				#region Base_Rail_and_Jog
				{
					DrawSwitchRail(graphics, Switch_Rail_Bounds[i], values[i], locked);

					RectangleF sw_jog = new RectangleF(Switch_Jog_Bounds[i].X, Switch_Jog_Bounds[i].Y, Switch_Jog_Bounds[i].Width, Switch_Jog_Bounds[i].Height);

					// Draw "Jog"
					#region Jog
					graphics.FillEllipse(brush_rect, sw_jog);
					#endregion
				}
				#endregion
			}
		}

		protected void DrawSwitchRail(Graphics graphics, RectangleF switch_Rail_Bound, bool isOn, bool locked)
		{
			// Create some Color shortcuts
			Color color = isOn ? UIColors.NormalBackgroundColor : UIColors.GrayColor;

			// Rounded capsule with radius 7; locked switches render in the palette's locked look
			// and ignore the on/off colour.
			GH_Capsule new_swit_rect = GH_Capsule.CreateCapsule(switch_Rail_Bound, GH_Palette.White, 7, 0);
			if (!locked)
			{
				new_swit_rect.Render(graphics, color);
			}
			else
			{
				new_swit_rect.Render(graphics, false, true, false);
			}
			new_swit_rect.Dispose();  // Dispose capsule.
		}
		#endregion

		#region Properties
		/// <summary>
		/// Returns the suitable width of label according to the longest one.
		/// </summary>
		public override float MinimumLabelWidth { get => minimumLabelWidth; set => minimumLabelWidth = value; }
		public override float NameWidth
		{
			get
			{
				Font namefont = new Font(baseFont.FontFamily, baseFont.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
				int t_name = GH_FontServer.StringWidth(switchName, namefont);

				int width = t_name;

				return width;
			}
		}
		public override float MinWidth
		{
			get
			{
				#region TAG: CTRL CPNT 左部
				// 1. Calculate texts sizes.
				Font font = new Font(baseFont.FontFamily, baseFont.Size / GH_GraphicsUtil.UiScale, FontStyle.Regular);
				float textsize = 0f;
				foreach (string item in options)
				{
					// Calculate the width of customized texts.
					int joint_length = GH_FontServer.StringWidth(item, font);
					textsize = Math.Max(textsize, joint_length);
				}

				// Every column gets the widest label plus rail and padding, so columns stay equal.
				textsize += railWidth + 6 * padding; // note_inc

				textsize *= options.Count;
				textsize += 2 * padding + 2 * margin;
				#endregion

				#region Amend 
				float minwidth = textsize;
				#endregion

				return minwidth;
			}
		}
		public override bool IsValid => true;
		public override bool HasLeftLabel => hasLeftLabel;
		/// <inheritdoc cref="Builtin_Switch_UI" />
		public string Name { get => switchName; set => switchName = value; }
		public List<bool> Values
		{
			get
			{
				return values;
			}
			set
			{
				values = value;
			}
		}
		#endregion
	}
}
