// Host example: what a user types into an input and how they work a component's built-in
// controls (sliders, switches, dropdowns, checklists) on the canvas.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace GrasshopperHost
{
    internal static class Values
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>
        /// "set id.port TYPE VALUE...": number, integer, boolean, point (x,y,z), plane (x,y,z or
        /// 9 numbers: origin, x axis, y axis) take one item per value; text takes the rest of the
        /// line; folder too, made a full path against the current folder, as a folder picker gives
        /// it (Mono maps a component's '\' only in full paths); polyline takes the points of each
        /// curve, curves split by '|'; surface takes four corners in order around each one-face
        /// Brep, surfaces split by '|'; box box|brep|mesh takes one x0,y0,z0,x1,y1,z1 per box. Among
        /// the values of the types with one item per value, a branch path such as {0;1} puts the
        /// items after it on that branch of the tree (a path with no items after it gives an empty
        /// branch); without one all are on {0}.
        /// </summary>
        public static void Set(IGH_Param param, string type, string[] values, string line)
        {
            if (!(param is IGH_PersistentParam persistent)) throw new ArgumentException(param.NickName + " takes no typed values");
            // Branch paths and the index of the first item each one takes.
            var branches = new List<KeyValuePair<int, GH_Path>>();
            int skipped = type == "box" ? 1 : 0;
            for (int i = 0; i < values.Length; i++)
            {
                if (!values[i].StartsWith("{")) continue;
                int[] indices = values[i].Trim('{', '}').Split(';').Select(v => int.Parse(v, Invariant)).ToArray();
                branches.Add(new KeyValuePair<int, GH_Path>(i - branches.Count - skipped, new GH_Path(indices)));
            }
            values = values.Where(v => !v.StartsWith("{")).ToArray();
            object[] items;
            switch (type)
            {
                case "number": items = values.Select(v => (object)double.Parse(v, Invariant)).ToArray(); break;
                case "integer": items = values.Select(v => (object)int.Parse(v, Invariant)).ToArray(); break;
                case "boolean": items = values.Select(v => (object)bool.Parse(v)).ToArray(); break;
                case "text": items = new object[] { line.Substring(line.IndexOf(" text ", StringComparison.Ordinal) + 6) }; break;
                case "folder": items = new object[] { System.IO.Path.GetFullPath(line.Substring(line.IndexOf(" folder ", StringComparison.Ordinal) + 8)) }; break;
                case "point": items = values.Select(v => (object)Point(Numbers(v, 3))).ToArray(); break;
                case "plane": items = values.Select(v => (object)Plane(Numbers(v, 3, 9))).ToArray(); break;
                case "polyline": items = string.Join(" ", values).Split('|').Select(Polyline).ToArray(); break;
                case "surface": items = string.Join(" ", values).Split('|').Select(Surface).ToArray(); break;
                case "box": items = values.Skip(1).Select(v => Box(values[0], Numbers(v, 6))).ToArray(); break;
                default: throw new FormatException("unknown value type '" + type + "'");
            }
            persistent.SetPersistentData(items);
            if (branches.Count > 0) Branch((dynamic)persistent, branches);
        }

        /// <summary>Moves the items, converted to the parameter's goo, from {0} to their branches.</summary>
        private static void Branch<T>(GH_PersistentParam<T> param, List<KeyValuePair<int, GH_Path>> branches) where T : class, IGH_Goo
        {
            var items = param.PersistentData.FlattenData();
            param.PersistentData.Clear();
            if (branches[0].Key > 0) param.PersistentData.AppendRange(items.Take(branches[0].Key), new GH_Path(0));
            for (int k = 0; k < branches.Count; k++)
            {
                int end = k + 1 < branches.Count ? branches[k + 1].Key : items.Count;
                param.PersistentData.AppendRange(items.Skip(branches[k].Key).Take(end - branches[k].Key), branches[k].Value);
            }
        }

        private static double[] Numbers(string text, params int[] counts)
        {
            double[] numbers = text.Split(',').Select(v => double.Parse(v, Invariant)).ToArray();
            if (!counts.Contains(numbers.Length)) throw new FormatException("'" + text + "' needs " + string.Join(" or ", counts) + " numbers");
            return numbers;
        }

        private static Point3d Point(double[] n) => new Point3d(n[0], n[1], n[2]);

        private static object Polyline(string points) =>
            new PolylineCurve(points.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(v => Point(Numbers(v, 3))));

        private static object Surface(string corners)
        {
            Point3d[] c = corners.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(v => Point(Numbers(v, 3))).ToArray();
            if (c.Length != 4) throw new FormatException("a surface takes 4 corners, not " + c.Length);
            return Brep.CreateFromCornerPoints(c[0], c[1], c[2], c[3], Rhino.RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
        }

        private static Plane Plane(double[] n) => n.Length == 3
            ? new Plane(Point(n), Vector3d.XAxis, Vector3d.YAxis)
            : new Plane(Point(n), new Vector3d(n[3], n[4], n[5]), new Vector3d(n[6], n[7], n[8]));

        private static object Box(string kind, double[] n)
        {
            var box = new Box(new BoundingBox(n[0], n[1], n[2], n[3], n[4], n[5]));
            if (kind == "box") return box;
            if (kind == "brep") return Brep.CreateFromBox(box);
            if (kind == "mesh") return Mesh.CreateFromBox(box, 1, 1, 1);
            throw new FormatException("box is 'box', 'brep' or 'mesh', not '" + kind + "'");
        }
    }

    /// <summary>
    /// "ui id GROUP ELEMENT ...": works the element ELEMENT of group GROUP of the component's
    /// built-in controls as a user would. A closed group is opened by clicking its header.
    /// slider: VALUE (typed into the slider); switch: K true|false (clicks switch K when it
    /// differs); dropdown: K ITEM (picks item ITEM, an index or its text, from list K);
    /// checklist: ITEM (clicks that item of the list). The component is then redrawn.
    /// </summary>
    internal static class UserInterface
    {
        private static readonly GH_Canvas Canvas = new GH_Canvas();

        public static void Apply(GH_Component component, string[] words)
        {
            var attributes = component.Attributes;
            // The groups are the attributes' own; the canvas reaches them as the attributes draw them.
            var field = attributes.GetType().GetField("uiGroups", BindingFlags.Instance | BindingFlags.NonPublic)
                ?? throw new ArgumentException(component.GetType().Name + " has no built-in controls");
            dynamic group = ((IList)field.GetValue(attributes))[int.Parse(words[0])];
            if (!group.Openflag) Click(attributes, group.ButtonSpacerBounds);
            attributes.PerformLayout();
            dynamic element = group.UIElements[int.Parse(words[1])];
            string kind = element.GetType().Name;
            switch (kind)
            {
                case "Builtin_Slider_UI":
                    element.ChangeCurrentValue(double.Parse(words[2], CultureInfo.InvariantCulture));
                    component.ExpireSolution(true);
                    break;
                case "Builtin_Switch_UI":
                    int k = int.Parse(words[2]);
                    if (element.Values[k] != bool.Parse(words[3])) Click(attributes, element.Switch_Rail_Bounds[k]);
                    break;
                case "Builtin_Dropdown_UI":
                    Pick((ToolStripDropDown)element.ContextMenus[int.Parse(words[2])], words[3]);
                    break;
                case "Builtin_CheckList_UI":
                    Pick((ToolStripDropDown)element.ContextMenus, words[2]);
                    break;
                default:
                    throw new ArgumentException(kind + " is not worked by this host");
            }
            Draw(attributes);
        }

        /// <summary>Redraws the component with its controls after a change, as the canvas does, on a bitmap of its size.</summary>
        private static void Draw(IGH_Attributes attributes)
        {
            attributes.PerformLayout();
            RectangleF bounds = attributes.Bounds;
            using (var bitmap = new Bitmap((int)Math.Ceiling(bounds.Width) + 1, (int)Math.Ceiling(bounds.Height) + 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.TranslateTransform(-bounds.X, -bounds.Y);
                attributes.RenderToCanvas(new GH_Canvas(graphics), GH_CanvasChannel.Objects);
            }
        }

        /// <summary>"menu ID TEXT": clicks the item TEXT among the component's own context-menu items.</summary>
        public static void Menu(GH_Component component, string text)
        {
            var menu = new ToolStripDropDownMenu();
            component.AppendAdditionalMenuItems(menu);
            Pick(menu, text);
        }

        /// <summary>A left click (press and release) at the middle of the box.</summary>
        private static void Click(IGH_Attributes attributes, RectangleF box)
        {
            attributes.PerformLayout();
            var args = new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(box.X + box.Width / 2), (int)Math.Round(box.Y + box.Height / 2), 0);
            var e = new GH_CanvasMouseEvent(Canvas.Viewport, args);
            attributes.RespondToMouseDown(Canvas, e);
            attributes.RespondToMouseUp(Canvas, e);
        }

        private static void Pick(ToolStripDropDown menu, string item)
        {
            var items = menu.Items.OfType<ToolStripMenuItem>().ToList();
            var chosen = int.TryParse(item, out int index) && index >= 0 && index < items.Count
                ? items[index]
                : items.FirstOrDefault(i => i.Text == item);
            if (chosen == null) throw new ArgumentException("no menu item '" + item + "'; items: " + string.Join(", ", items.Select(i => i.Text)));
            chosen.PerformClick();
        }
    }
}
