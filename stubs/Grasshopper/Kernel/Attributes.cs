// Stand-in for Grasshopper's attributes (Rhino's visual programming host): where an object sits
// on the canvas, how it is laid out and drawn with System.Drawing, and how it answers the mouse.
using System.Drawing;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.Kernel
{
    public interface IGH_Attributes
    {
        RectangleF Bounds { get; set; }
        PointF Pivot { get; set; }
        bool Selected { get; set; }
        void ExpireLayout();
        void PerformLayout();
        void RenderToCanvas(GH_Canvas canvas, GH_CanvasChannel channel);
        GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e);
        void SetupTooltip(PointF canvasPoint, GH_TooltipDisplayEventArgs e);
        bool Write(GH_IWriter writer);
        bool Read(GH_IReader reader);
    }

    public abstract class GH_Attributes<T> : IGH_Attributes where T : IGH_DocumentObject
    {
        private bool layoutExpired = true;

        protected GH_Attributes(T owner) { Owner = owner; }

        public T Owner { get; }
        public RectangleF Bounds { get; set; }
        public PointF Pivot { get; set; }
        public bool Selected { get; set; }

        public virtual void ExpireLayout() => layoutExpired = true;

        public void PerformLayout()
        {
            Layout();
            layoutExpired = false;
        }

        protected virtual void Layout() => Bounds = new RectangleF(Pivot, new SizeF(50, 20));

        public void RenderToCanvas(GH_Canvas canvas, GH_CanvasChannel channel)
        {
            if (layoutExpired) PerformLayout();
            Render(canvas, canvas.Graphics, channel);
        }

        protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel) { }

        public virtual GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public virtual GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public virtual GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public virtual GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;

        public virtual void SetupTooltip(PointF canvasPoint, GH_TooltipDisplayEventArgs e)
        {
            e.Title = Owner.Name;
            e.Text = Owner.Description;
            e.Icon = Owner.Icon_24x24;
        }

        /// <summary>
        /// Nothing is written or read here, so Pivot and Bounds are not kept in the archive.
        /// Grasshopper's attributes store both items in their chunk.
        /// </summary>
        public virtual bool Write(GH_IWriter writer) => true;
        public virtual bool Read(GH_IReader reader) => true;
    }
}

namespace Grasshopper.Kernel.Attributes
{
    /// <summary>A component: inputs on the left, outputs on the right, a body between them.</summary>
    public class GH_ComponentAttributes : GH_Attributes<GH_Component>
    {
        private const float Row = 20f;
        private const float Body = 24f;

        public GH_ComponentAttributes(GH_Component owner) : base(owner) { }

        protected override void Layout()
        {
            var parameters = Owner.Params;
            float height = System.Math.Max(System.Math.Max(parameters.Input.Count, parameters.Output.Count) * Row, Body);
            Bounds = new RectangleF(Pivot.X, Pivot.Y, parameters.InputWidth + Body + parameters.OutputWidth, height);
            var body = new RectangleF(Bounds.X + parameters.InputWidth, Bounds.Y, Body, height);
            LayoutInputParams(Owner, body);
            LayoutOutputParams(Owner, body);
        }

        /// <summary>Stacks the inputs left of the body, each a row of equal height.</summary>
        public static void LayoutInputParams(GH_Component owner, RectangleF componentBox) =>
            Stack(owner.Params.Input, componentBox.X - owner.Params.InputWidth, owner.Params.InputWidth, componentBox);

        public static void LayoutOutputParams(GH_Component owner, RectangleF componentBox) =>
            Stack(owner.Params.Output, componentBox.Right, owner.Params.OutputWidth, componentBox);

        private static void Stack(System.Collections.Generic.List<IGH_Param> parameters, float x, float width, RectangleF box)
        {
            float height = parameters.Count == 0 ? 0 : box.Height / parameters.Count;
            for (int i = 0; i < parameters.Count; i++)
            {
                var bounds = new RectangleF(x, box.Y + i * height, width, height);
                parameters[i].Attributes.Bounds = bounds;
                parameters[i].Attributes.Pivot = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
            }
        }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            // Only the objects channel is drawn here, so no incoming wires appear. Grasshopper's
            // component attributes draw them in the wires channel.
            if (channel != GH_CanvasChannel.Objects) return;
            var palette = Owner.Locked ? GH_Palette.Locked
                : Owner.RuntimeMessageLevel == GH_RuntimeMessageLevel.Error ? GH_Palette.Error
                : Owner.RuntimeMessageLevel == GH_RuntimeMessageLevel.Warning ? GH_Palette.Warning
                : GH_Palette.Normal;
            using (var capsule = GH_Capsule.CreateCapsule(Bounds, palette, 3, 0))
            {
                capsule.Render(graphics, Selected, Owner.Locked, Owner.Hidden);
            }
            foreach (var param in Owner.Params.Input.Concat(Owner.Params.Output))
            {
                var format = Owner.Params.Input.Contains(param) ? GH_TextRenderingConstants.NearCenter : GH_TextRenderingConstants.FarCenter;
                graphics.DrawString(param.NickName, GH_FontServer.StandardAdjusted, Brushes.Black, param.Attributes.Bounds, format);
            }
        }
    }

    /// <summary>A parameter of a component; the component lays it out.</summary>
    public class GH_LinkedParamAttributes : GH_Attributes<IGH_Param>
    {
        public GH_LinkedParamAttributes(IGH_Param owner) : base(owner) { }

        protected override void Layout() { }
    }
}
