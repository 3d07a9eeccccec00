/*
 * Builds a cascade of four dropdown menus for a Grasshopper component from the device elements of
 * a tpsXML file. A constructor loads the file, fills the first menu with device names and the
 * others with placeholders. Each click checks the chosen item, records its text and index, then
 * refills the next menu from the XML filtered by the earlier selections and resets every menu
 * after it. The lists of labels, contents, menus, selections and indices are parallel and indexed
 * by level, and the owner component is expired after each accepted click so it can read the new
 * selections.
 */
using System;
using Grasshopper.Kernel;
using SYRONIX.Utils;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;

namespace SYRONIX.GH.CustomUI
{
    /// <summary>
    /// UI for automated generation of dropdown menus from tpsXML file
    /// </summary>
    public class TPS_XML_Dropdown_UI
    {
        GH_Component owner;
        List<string> labels;
        List<List<string>> contents;
        List<string> initLabels;
        List<string> selections;
        List<int> selectionsID;
        List<ContextMenuStrip> contextMenus;

        /// <summary>
        /// Field initializers run before the constructor body, so the path is already set when
        /// LoadTPSXMLFile runs.
        /// </summary>
        string tpsXMLdir = SYRONIXDirectory.TPSXMLDir();

        /// <summary>
        /// Loaded tpsXML elements
        /// </summary>
        public IEnumerable <XElement> XMLElements;

        /// <summary>
        /// True only if file loading was successful
        /// </summary>
        public bool fileLoadSuccess;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public TPS_XML_Dropdown_UI() { }

        /// <summary>
        /// Constructor to initialize dropdown menus without initial labels
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="labels"></param>
        public TPS_XML_Dropdown_UI(GH_Component owner, List<string> labels)
        {
            this.owner = owner;
            this.labels = labels;
            this.contents = new List<List<string>>();
            this.contextMenus = new List<ContextMenuStrip>();
            this.selections = new List<string>();
            this.selectionsID = new List<int>();

            // Loading fills contents, contextMenus, selections and selectionsID, so those lists
            // must exist before this call.
            this.LoadTPSXMLFile();
        }

        /// <summary>
        /// Constructor to initialize dropdown menus with initial labels
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="labels"></param>
        /// <param name="initial"></param>
        public TPS_XML_Dropdown_UI(GH_Component owner, List<string> labels, List<string> initial)
        {
            this.owner = owner;
            this.labels = labels;
            this.contents = new List<List<string>>();
            this.contextMenus = new List<ContextMenuStrip>();
            this.selections = new List<string>();
            this.selectionsID = new List<int>();

            this.LoadTPSXMLFile();

            // Set after loading because loading does not use the initial labels.
            this.initLabels = initial;
        }

        /// <summary>
        /// Copy constructor to initialize dropdown menus
        /// </summary>
        /// <param name="UI"></param>
        public TPS_XML_Dropdown_UI(TPS_XML_Dropdown_UI UI)
        {
            // The lists are assigned by reference, so both objects share and change the same lists
            // of menus and selections.
            this.owner = UI.Owner;
            this.labels = UI.Labels;
            this.contents = UI.Contents;
            this.contextMenus = UI.ContextMenus;
            this.initLabels = UI.InitialLabels;
            this.selections = UI.Selections;
            this.selectionsID = UI.SelectionsID;
            this.fileLoadSuccess = UI.fileLoadSuccess;
            this.XMLElements = UI.XMLElements;
        }

        /// <summary>
        /// Handles the logic of constructing downstream dropdown menus as more options are selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void MenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem clicked = sender as ToolStripMenuItem;

            // Clicking an item that is already checked, or the NotFound placeholder, does nothing:
            // no undo record and no recompute.
            if (!clicked.Checked && clicked.Text != SYRONIXLang.NotFound)
            {
                // The undo event is recorded before any state changes, so undo returns to the
                // previous selection.
                this.owner.RecordUndoEvent("UI change: " + clicked.Text);
                clicked.Checked = true;

                for (int i = 0; i < contextMenus.Count; i++)
                {
                    // Finds which level the clicked item belongs to by searching every menu for
                    // that exact item object.
                    if (contextMenus[i].Items.Contains(clicked))
                    {
                        selections[i] = clicked.Text;

                        for (int j = 0; j < contextMenus[i].Items.Count; j++)
                        {
                            ToolStripMenuItem menuitem = contextMenus[i].Items[j] as ToolStripMenuItem;
                            // Items with the same text as the clicked one keep their check state,
                            // and the index of the last such item is stored.
                            if (menuitem.Text != clicked.Text) menuitem.Checked = false;
                            else selectionsID[i] = j;
                        }

                        // Level 3 is the last menu, so it has no downstream menu to refill.
                        if (i != 3)
                        {
                            UpdateContextMenus(i);
                        }

                        // Expiring the solution makes the owner recompute with the new selections.
                        this.owner.ExpireSolution(true);
                    }
                }
            }
        }

        /// <summary>
        /// Helper method to facilitate the cascading of dropdown menus
        /// </summary>
        /// <param name="lvl"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateContextMenus(int lvl)
        {
            IEnumerable<string> selectittems = null;

            // Each case reads the earlier selections at and above lvl to choose the items for
            // level lvl + 1.
            switch(lvl)
            {
                case 0:
                    // Keeps devices whose name matches the chosen device and collects their method
                    // names, with duplicates removed by the next step.
                    selectittems = XMLElements.Where(x => x.Element(GERTYXML.DeviceElement).Attribute(GERTYXML.DeviceName).Value == selections[0])
                        .Select(x => x.Element(GERTYXML.MethodElement).Attribute(GERTYXML.MethodName).Value);
                    selectittems = selectittems.Distinct();
                    break;
                case 1:
                    // Matches both the device name and the chosen method, then takes an attribute
                    // of the whole element as the option text.
                    selectittems = XMLElements.Where(x => x.Element(GERTYXML.MotionDevice).Attribute(GERTYXML.DeviceName).Value == selections[0])
                        .Where(x => x.Element(GERTYXML.MethodElement).Attribute(GERTYXML.MotionDeviceMethod).Value == selections[1])
                        .Select(x => x.Attribute(GERTYXML.UserDataBusy).Value);
                    break;
                case 2:
                    // Keeps elements whose attribute equals the level 2 selection and collects an
                    // attribute from each of their input child elements, with no deduplication.
                    selectittems = XMLElements.Where(x => x.Attribute(GERTYXML.MethodChoice).Value == selections[2])
                        .Elements(GERTYXML.MethodInput).Attributes(GERTYXML.MethodInputRobTarget).Select(x => x.Value);
                    break;
            }

            // ToList runs the deferred query here, against the elements loaded from the file.
            this.contents[lvl + 1] = selectittems.ToList().ConvertAll(x => x.ToString());
            // Sorting means an item's index in the menu is its position in the sorted list, not
            // its order in the XML.
            this.contents[lvl + 1].Sort();
            // Rebuilds every menu below the clicked one and clears its selection; with four labels
            // and a click at level 0, menus 1 to 3 are rebuilt and selections 1 to 3 become ""
            // with index -1. Only level lvl + 1 gets new items; deeper levels are rebuilt from
            // their current contents.
            for (int i = lvl; i < labels.Count - 1; i++)
            {
                ContextMenuStrip strip = new ContextMenuStrip();
                for (int j = 0; j < contents[i + 1].Count; j++)
                {
                    GH_DocumentObject.Menu_AppendItem(strip, contents[i + 1][j], MenuItem_Click);
                }
                this.contextMenus[i + 1] = strip;
                this.selections[i + 1] = "";
                this.selectionsID[i + 1] = -1;
            }
        }

        /// <summary>
        /// Helper method to load given tpsXML file
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadTPSXMLFile()
        {
            try
            {
                XDocument xdoc = XDocument.Load(this.tpsXMLdir);

                // The device elements are kept as a deferred query that later filters read from.
                XMLElements = xdoc.Root.Elements(GERTYXML.Device);

                List<string> deviceitems = new List<string>();
                foreach (var element in XMLElements)
                {
                    string name = element.Element(GERTYXML.DeviceElement).Attribute(GERTYXML.DeviceName).Value.ToString();
                    // Devices listed more than once in the file show up as a single menu item.
                    if (!deviceitems.Contains(name)) deviceitems.Add(name);
                }

                deviceitems.Sort();
                this.contents.Add(deviceitems);

                //place holders for methods and motion instruction inputs
                this.contents.Add(new List<string> { "..." });
                // The NotFound placeholder is ignored by MenuItem_Click, so this menu does nothing
                // until a method has been chosen.
                this.contents.Add(new List<string> { SYRONIXLang.NotFound });
                this.contents.Add(new List<string> { "..." });

                // On success contents has four levels, so four menus are built, whatever the
                // number of labels.
                for (int i = 0; i < contents.Count; i++)
                {
                    ContextMenuStrip strip = new ContextMenuStrip();
                    for (int j = 0; j < contents[i].Count; j++)
                    {
                        GH_DocumentObject.Menu_AppendItem(strip, contents[i][j], MenuItem_Click);
                    }
                    this.contextMenus.Add(strip);

                    selections.Add("");
                    selectionsID.Add(-1);
                }

                // Stays false if anything above throws.
                this.fileLoadSuccess = true;

            }
            catch (Exception e)
            {
                // On failure the exception text is shown as a warning on the owner component
                // instead of being rethrown.
                this.owner.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, e.Message);

                // Each label gets a NotFound entry and selection so code indexing by level still
                // finds a value; no menus are added in this path.
                for (int i = 0; i < this.labels.Count; i++)
                {
                    this.contents.Add(new List<string> { SYRONIXLang.NotFound });
                    this.selections.Add(SYRONIXLang.NotFound);
                    this.selectionsID.Add(-1);
                }
            }
        }

        #region Properties
        /// <summary>
        /// Owner component
        /// </summary>
        public GH_Component Owner
        {
            get { return owner; }
            set { this.owner = value; }
        }

        /// <summary>
        /// List of actual context menus
        /// </summary>
        public List<ContextMenuStrip> ContextMenus
        {
            get { return contextMenus; }
            set { this.contextMenus = value; }
        }

        /// <summary>
        /// Labels for context menus
        /// </summary>
        public List<string> Labels
        {
            get { return labels; }
            set { this.labels = value; }
        }

        /// <summary>
        /// Initial labels before selection
        /// </summary>
        public List<string> InitialLabels
        {
            get { return initLabels; }
            set { this.initLabels = value; }
        }

        /// <summary>
        /// Nested lists of menu items
        /// </summary>
        public List<List<string>> Contents
        {
            get { return contents; }
            set { this.contents = value; }
        }

        /// <summary>
        /// All current selections
        /// </summary>
        public List<string> Selections
        {
            get { return selections; }
            set { this.selections = value; }
        }

        /// <summary>
        /// IDs of all current selections
        /// </summary>
        public List<int> SelectionsID
        {
            get { return selectionsID; }
            set { this.selectionsID = value; }
        }
        #endregion
    }
}
