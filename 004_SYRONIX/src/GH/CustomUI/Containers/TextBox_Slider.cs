/*
 * Provides an inline text box over a custom slider drawn on a Grasshopper component. When typed
 * text is accepted and parses as a number, it pushes the value into the slider and recomputes the
 * owning component's solution.
 */
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Base;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;

namespace SYRONIX.GH.CustomUI.Containers
{
    internal class TextBox_Slider : GH_TextBoxInputBase
    {
        private readonly Builtin_Slider_UI slider;
        private readonly GH_ComponentAttributes owner;

        /// <summary>
        /// TextBox_Slider from Slider_UI.
        /// </summary>
        public TextBox_Slider(GH_ComponentAttributes owner, Builtin_Slider_UI slider, RectangleF textb)
        {
            this.slider = slider;
            this.owner = owner;
            base.Bounds = GH_Convert.ToRectangle(textb);
        }

        protected override void HandleTextInputAccepted(string s)
        {
            // Text that does not convert leaves both the slider value and the solution untouched.
            if (GH_Convert.ToDouble(s, out double value, GH_Conversion.Both))
            {
                slider.ChangeCurrentValue(value);
                owner.Owner.ExpireSolution(true);
            }
        }
    }
}
