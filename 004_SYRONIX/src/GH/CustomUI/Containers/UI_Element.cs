using System.Drawing;
using System.Drawing.Drawing2D;

namespace SYRONIX.GH.CustomUI.Containers
{
	/// <summary>
	/// Represents the logic and behaviour of a UI-Element
	/// </summary>
	public abstract class UI_Element
	{
		/// <summary>
		/// Shared label column width, set by the owner so left labels of all elements align.
		/// </summary>
		public abstract float MinimumLabelWidth { get; set; }
		public abstract float NameWidth { get;  }
		public abstract bool HasLeftLabel { get; }
		public abstract float MinWidth { get; }
		public abstract bool IsValid { get; }

		public abstract UI_Element Duplicate();

		/// <summary>
		/// Takes the bounds laid out so far and returns them grown by this element's height;
		/// elements stack in call order.
		/// </summary>
		public abstract RectangleF Layout(RectangleF currentBounds);

		/// <summary>
		/// Render the built-in control elements, including Slider and Switch.
		/// </summary>
		public abstract void Render(Graphics graphics, bool locked);
	}
}
