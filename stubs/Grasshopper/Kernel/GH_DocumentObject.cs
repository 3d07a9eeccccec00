// Stand-in for Grasshopper's document objects (Rhino's visual programming host): the base of
// components and parameters, with names, attributes, runtime messages, expiry and the static
// menu helpers that build WinForms menus.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.GUI;

namespace Grasshopper.Kernel
{
    public interface IGH_DocumentObject
    {
        string Name { get; set; }
        string NickName { get; set; }
        string Description { get; set; }
        string Category { get; set; }
        string SubCategory { get; set; }
        Guid ComponentGuid { get; }
        GH_Exposure Exposure { get; }
        Bitmap Icon_24x24 { get; }
        IGH_Attributes Attributes { get; set; }
        void CreateAttributes();
        GH_Document OnPingDocument();
        void ExpireSolution(bool recompute);
        bool Write(GH_IWriter writer);
        bool Read(GH_IReader reader);
    }

    public interface IGH_ActiveObject : IGH_DocumentObject
    {
        bool Locked { get; set; }
        GH_RuntimeMessageLevel RuntimeMessageLevel { get; }
        IList<string> RuntimeMessages(GH_RuntimeMessageLevel level);
        void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text);
        void ClearData();
    }

    public abstract class GH_DocumentObject : IGH_DocumentObject
    {
        protected IGH_Attributes m_attributes;
        internal GH_Document document;

        protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
        }

        public string Name { get; set; }
        public string NickName { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
        public abstract Guid ComponentGuid { get; }
        public virtual GH_Exposure Exposure => GH_Exposure.primary;
        protected virtual Bitmap Icon => null;
        public Bitmap Icon_24x24 => Icon;

        /// <summary>Created on first use, or when the object is added to a document.</summary>
        public IGH_Attributes Attributes
        {
            get
            {
                if (m_attributes == null) CreateAttributes();
                return m_attributes;
            }
            set => m_attributes = value;
        }

        public abstract void CreateAttributes();

        public virtual GH_Document OnPingDocument() => document;

        public abstract void ExpireSolution(bool recompute);

        /// <summary>The canvas redraws on its own next paint; nothing is cached here.</summary>
        public void OnDisplayExpired(bool redraw) { }

        /// <summary>This host keeps no undo history; the id names the (unrecorded) event.</summary>
        public Guid RecordUndoEvent(string name) => Guid.NewGuid();

        public virtual void AppendAdditionalMenuItems(ToolStripDropDown menu) { }

        public virtual bool Write(GH_IWriter writer)
        {
            writer.SetString("Name", Name);
            writer.SetString("NickName", NickName);
            return Attributes.Write(writer.CreateChunk("Attributes"));
        }

        /// <summary>
        /// Only the Attributes chunk is read back, so the Name and NickName that Write stores are
        /// left as they are, whereas Grasshopper's Read restores the nickname from the file.
        /// </summary>
        public virtual bool Read(GH_IReader reader)
        {
            var chunk = reader.FindChunk("Attributes");
            return chunk == null || Attributes.Read(chunk);
        }

        public static ToolStripMenuItem Menu_AppendItem(ToolStripDropDown menu, string text) =>
            Menu_AppendItem(menu, text, null, true, false);

        public static ToolStripMenuItem Menu_AppendItem(ToolStripDropDown menu, string text, EventHandler click) =>
            Menu_AppendItem(menu, text, click, true, false);

        public static ToolStripMenuItem Menu_AppendItem(ToolStripDropDown menu, string text, EventHandler click, bool enabled) =>
            Menu_AppendItem(menu, text, click, enabled, false);

        public static ToolStripMenuItem Menu_AppendItem(ToolStripDropDown menu, string text, EventHandler click, bool enabled, bool @checked)
        {
            var item = new ToolStripMenuItem(text) { Enabled = enabled, Checked = @checked };
            if (click != null) item.Click += click;
            menu.Items.Add(item);
            return item;
        }

        public static ToolStripControlHost Menu_AppendCustomItem(ToolStripDropDown menu, Control control)
        {
            var host = new ToolStripControlHost(control);
            menu.Items.Add(host);
            // WinForms on Windows makes a hosted control a child of its menu (plug-ins find a
            // picker's menu by menu.Contains(picker)); Mono's does not, so it is done here.
            menu.Controls.Add(control);
            return host;
        }

        /// <summary>Adds a colour picker to the menu; the handler runs with the picker as sender.</summary>
        public static GH_ColourPicker Menu_AppendColourPicker(ToolStripDropDown menu, Color colour, EventHandler colourChanged)
        {
            var picker = new GH_ColourPicker { Colour = colour };
            if (colourChanged != null) picker.ColourChanged += colourChanged;
            Menu_AppendCustomItem(menu, picker);
            return picker;
        }
    }

    public abstract class GH_ActiveObject : GH_DocumentObject, IGH_ActiveObject
    {
        private readonly List<KeyValuePair<GH_RuntimeMessageLevel, string>> messages = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();
        protected bool m_hidden;
        internal bool expired = true;

        protected GH_ActiveObject(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory) { }

        public bool Locked { get; set; }

        public GH_RuntimeMessageLevel RuntimeMessageLevel =>
            messages.Count == 0 ? GH_RuntimeMessageLevel.Blank : messages.Max(m => m.Key);

        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) =>
            messages.Where(m => m.Key == level).Select(m => m.Value).ToList();

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            lock (messages)
            {
                if (!messages.Any(m => m.Key == level && m.Value == text)) messages.Add(new KeyValuePair<GH_RuntimeMessageLevel, string>(level, text));
            }
        }

        public virtual void ClearData() => messages.Clear();

        /// <summary>The parameters whose sources feed this object.</summary>
        internal abstract IEnumerable<IGH_Param> InputParams { get; }

        /// <summary>The parameters that hand this object's data on.</summary>
        internal abstract IEnumerable<IGH_Param> OutputParams { get; }

        internal abstract void ComputeData();

        /// <summary>Clears this object's data and that of everything downstream of it.</summary>
        public override void ExpireSolution(bool recompute)
        {
            ExpireDownstream();
            if (recompute) document?.NewSolution(false);
        }

        internal void ExpireDownstream()
        {
            expired = true;
            ClearData();
            foreach (var output in OutputParams)
            {
                foreach (var recipient in output.Recipients.ToList())
                {
                    var owner = GH_Document.ActiveOwner(recipient);
                    if (owner != null && !owner.expired) owner.ExpireDownstream();
                }
            }
        }
    }
}
