using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace SYRONIX.GH.CustomUI.Containers
{
	/// <summary>
	/// Enables builtin-slider & builtin-switch elements that also got a name and button (auto compressable).
	/// </summary>
	public class Builtin_UI_Group
	{
		#region Fields
		/// <summary>
		/// Represents the componnent name.
		/// </summary>
		public string SpacerName;
		/// <summary>
		/// Represents the size and bounds of the spacer.
		/// This spacer is a button to compress the group.
		/// </summary>
		public RectangleF ButtonSpacerBounds = default(RectangleF);
		/// <summary>
		/// Represents the component is open or not.
		/// </summary>
		public bool Openflag;
		private List<UI_Element> elements;
		private float spacerHeight = 20f;
		#endregion

		#region Ctor
		/// <summary>
		/// create a group with 1 components
		/// </summary>
		public Builtin_UI_Group(string name, UI_Element element, bool open = false)
		{
			// The single element is wrapped in a new list so both constructors share the same
			// layout path.
			SpacerName = name;
			elements = new List<UI_Element>
			{
				element
			};
			Openflag = open;
		}

		/// <summary>
		/// Create a group with more than 1 components.
		/// </summary>
		public Builtin_UI_Group(string name, List<UI_Element> elements, bool open = false)
		{
			SpacerName = name;
			this.elements = elements;
			Openflag = open;
		}
		#endregion

		#region Methods
		/// <summary>
		/// The header row of spacerHeight always adds to the bounds; child elements stack below it
		/// only while the group is open.
		/// </summary>
		public RectangleF Layout(RectangleF currentBounds)
		{
			RectangleF t_spacerButtonBounds = new RectangleF(currentBounds.X, currentBounds.Bottom, currentBounds.Width, spacerHeight);
			// Shrunk 2 pixels on each side so neighbouring headers don't touch.
			t_spacerButtonBounds.Inflate(-2f, -2f);
			ButtonSpacerBounds = t_spacerButtonBounds;
			RectangleF groupbound = new RectangleF(currentBounds.X, currentBounds.Y, currentBounds.Width, currentBounds.Height + spacerHeight);
			if (Openflag)
			{
				foreach (UI_Element item in UIElements)
				{
					groupbound = item.Layout(groupbound);
				}
			}

			return groupbound;
		}

		/// <summary>
		/// Render the 
		/// 1. spacer ("button to close the panel") if the part name is not null or empty; 
		/// 2. other builtin components such as builtinSlider and builtinSwitch;
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Render(Graphics graphics, bool selected, bool locked, bool hidden)
		{
			Font font = GH_FontServer.StandardAdjusted;
			#region Name component
			// When open the header is drawn only if named; when closed it is always drawn, even
			// with an empty name.
			if (Openflag)
			{
				// Draw Name component.
				if (SpacerName != "" && SpacerName != null)
				{
					GH_Capsule capsule = GH_Capsule.CreateTextCapsule(ButtonSpacerBounds, ButtonSpacerBounds, GH_Palette.Black, "" + SpacerName, font, 2, 2);
					capsule.Render(graphics, selected, locked, hidden);
					capsule.Dispose();
				}

				// Draw specific control component.
				foreach (UI_Element item in UIElements)
				{
					item.Render(graphics, locked);
				}
			}
			else
			{
				GH_Capsule capsule = GH_Capsule.CreateTextCapsule(ButtonSpacerBounds, ButtonSpacerBounds, GH_Palette.Black, "" + SpacerName, font, 2, 2);
				capsule.Render(graphics, selected, locked, hidden);
				capsule.Dispose();
			}
			#endregion
		}
		#endregion

		#region Properties
		/// <summary>
		/// get minimum width of the group
		/// In Grasshopper, the minwidth of a group is determined by the longest width of its elements and the name 
		/// </summary>
		public float MinWidth
		{
			get
			{
				// At least 90 pixels, widened to the header text plus 8 or to the widest element.
				float minWidth = 90f;

				// name component
				int textWidth = GH_FontServer.StringWidth(SpacerName, GH_FontServer.StandardAdjusted) + 8;
				// label component
				minWidth = Math.Max(minWidth, textWidth);

				foreach (UI_Element item in elements)
				{
					minWidth = Math.Max(item.MinWidth, minWidth);
				}

				return minWidth;
			}
			set
			{
				// The width is computed from the name and the elements, so an assigned value is ignored.
			}
		}
		public List<UI_Element> UIElements => elements;
		#endregion
	}
}
