/*
 * Builds two cascading Grasshopper context-menu dropdowns from an XML file of tool-type elements,
 * plus eight info strings. Construction loads the file in Utils, which fills the first dropdown
 * with each distinct model make and leaves the second with one blank item. Picking an item runs
 * MenuItem_Click, which records an undo step, checks that item, stores its text and index, then
 * calls Update_Lists and expires the owner's solution. Choosing a make refills the second dropdown
 * with that make's control values, and choosing there fills the info strings from the matching
 * element. The lists contents, contextMenus, selections and SelectionsID are indexed in step by
 * dropdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using SYRONIX.Utils;
using Grasshopper.Kernel;
/// <summary>
/// Custom UI based on combo boxes implemented over Grasshopper's canvas.
/// UIs are generated based uppon a list of labels and their content for each
/// of the corresponding labels.
/// </summary>
namespace SYRONIX.GH.CustomUI
{
    public class TPSi_XML_Dropdown_UI
    {
        /// <summary>
        /// This is the component whose undo stack, runtime messages and solution this UI drives. It
        /// must be set before Utils runs, because the load-failure path writes a warning to it.
        /// </summary>
        private GH_Component owner;
        private List<string> labels;
        private List<List<string>> contents;
        /// <summary>
        /// Holds one display string per entry of lowerLabels, matched by index, and Update_Lists
        /// writes slots 0 to 7 directly.
        /// </summary>
        private List<string> lowerContents;
        private List<string> initialLabels;
        private List<string> selections;
        private List<int> selectionsID;
        private List<ContextMenuStrip> contextMenus;

        /// <summary>
        /// Translates the model's manufacturer-id attribute into the first info string. An id that
        /// is not a key makes the lookup throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, string> XMotomanNumbers = new Dictionary<string, string>()
        {
            { "Key 1", "Value 1" },
            { "Key 2", "Value 2" },
            { "Key 3", "Value 3" },
            { "Key 4", "Value 4" },
            { "Key 5", "Value 5" }
        };

        private List<string> lowerLabels = new List<string>()
        {
            "Label 1", "Label 2", "Label 3", "Label 4", "Label 5", "Label 6", "Label 7", "Label 8"
        };

        /// <summary>
        /// Field initializers run before any constructor body, so this path is already resolved
        /// when Utils tries to load it.
        /// </summary>
        private string TPSi_XMLPath = SYRONIXDirectory.TPSiXMLDir();

        /// <summary>
        /// Constructor to create an instance of this class.
        /// </summary>
        public TPSi_XML_Dropdown_UI() { }

        public TPSi_XML_Dropdown_UI(GH_Component owner, List<string> labels)
        {
            this.owner = owner;
            this.labels = labels;
            contents = new List<List<string>>();
            contextMenus = new List<ContextMenuStrip>();
            selections = new List<string>();
            SelectionsID = new List<int>();
            lowerContents = new List<string>();
            Utils();
        }

        public TPSi_XML_Dropdown_UI(GH_Component owner, List<string> labels, List<string> initialLabels)
        {
            this.owner = owner;
            this.labels = labels;
            contents = new List<List<string>>();
            contextMenus = new List<ContextMenuStrip>();
            selections = new List<string>();
            SelectionsID = new List<int>();
            lowerContents = new List<string>();
            Utils();
            this.initialLabels = initialLabels;
        }

        /// <summary>
        /// Copy constructor to create an exact copy of the passed in object.
        /// </summary>
        /// <param name="TPS_XML_UI"> TPS_XML_UI object to copy </param>
        public TPSi_XML_Dropdown_UI(TPS_XML_Dropdown_UI TPS_XML_UI)
        {
            owner = TPS_XML_UI.Owner;
            labels = TPS_XML_UI.Labels;
            contents = TPS_XML_UI.Contents;
            contextMenus = TPS_XML_UI.ContextMenus;
            initialLabels = TPS_XML_UI.InitialLabels;
            selections = TPS_XML_UI.Selections;
            SelectionsID = TPS_XML_UI.SelectionsID;
            // The info strings are not taken from the source but reset to one empty string per
            // lower label. The copy therefore shows no model details until a second-dropdown item
            // is picked.
            lowerContents = Enumerable.Repeat("", LowerLabels.Count).ToList();
            fileLoadSuccess = TPS_XML_UI.fileLoadSuccess;
            XMLElements = TPS_XML_UI.XMLElements;
        }

        /// <summary>
        /// Click event for each of the menu items in the context menu. Used to
        /// control each menu item's selection state and re-compute the solution
        /// of the Script
        /// </summary>
        public void MenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem temp = sender as ToolStripMenuItem;
            // Clicking an already-checked item does nothing, so re-picking the current choice
            // neither records undo nor recomputes. Items labelled _separator are ignored as well.
            if (!temp.Checked && temp.Text != "_separator")
            {
                owner.RecordUndoEvent("Set Selection Mode: " + temp.Text);
                temp.Checked = true;

                // The loop keeps going after a match, but Update_Lists replaces later menus with
                // new strips, so temp cannot be found in them again.
                for (int i = 0; i < contextMenus.Count; i++)
                {
                    if (contextMenus[i].Items.Contains(temp))
                    {
                        selections[i] = temp.Text;

                        // Unchecking the other items keeps one checked item per dropdown. The
                        // matching index becomes SelectionsID[i]; for example, picking the third
                        // item stores 2.
                        for (int j = 0; j < contextMenus[i].Items.Count; j++)
                        {
                            ToolStripMenuItem testing = contextMenus[i].Items[j] as ToolStripMenuItem;
                            if (testing.Text != temp.Text)
                                testing.Checked = false;
                            else
                                SelectionsID[i] = j;
                        }
                        // Update_Lists runs before ExpireSolution so that the recomputed solution
                        // sees the refreshed menus and info strings.
                        Update_Lists(i);
                        owner.ExpireSolution(true);
                    }
                }
            }
        }

        private void Update_Lists(int i)
        {
            IEnumerable<string> sortedList = null;
            switch (i)
            {
                case 0:
                    // For example, tools (make A, control X), (A, Y) and (A, X) with make A
                    // selected give the second dropdown [X, Y] after Distinct and Sort.
                    sortedList = XMLElements.Where(e => e.Element("model").Attribute("make").Value == selections[0]).Select(e => e.Attribute("control").Value.ToString());
                    sortedList = sortedList.Distinct();
                    contents[i + 1] = sortedList.ToList().ConvertAll(input => input.ToString());
                    contents[i + 1].Sort();

                    // Rebuilds each later dropdown's menu from its contents and clears its
                    // selection to empty text and ID -1.
                    for (int j = i; j < (labels.Count - 1); j++)
                    {
                        ContextMenuStrip subMenu = new ContextMenuStrip();
                        for (int k = 0; k < contents[j + 1].Count; k++)
                        {
                            GH_DocumentObject.Menu_AppendItem(subMenu, contents[j + 1][k], MenuItem_Click);
                        }
                        contextMenus[j + 1] = subMenu;
                        selections[j + 1] = "";
                        SelectionsID[j + 1] = -1;
                    }

                    // A new make makes any earlier model details stale, so all info strings are
                    // blanked.
                    for (int j = 0; j < LowerLabels.Count; j++)
                    {
                        lowerContents[j] = "";
                    }
                    break;

                case 1:
                    // Takes the first tool-type whose model-id attribute equals the second
                    // selection. First throws InvalidOperationException if none matches.
                    XElement currentElement = XMLElements.First(e => e.Attribute("model-id").Value == selections[1]);
                    List<string> selLimitsName = currentElement.Elements("joint-limits").Attributes("name").Select(e => e.Value).ToList();
                    // Each limit set is a comma-separated string under limits/joint-limits, picked
                    // by its name attribute, and only its first and last values are shown.
                    string[] selLowerLimits = currentElement.Element("limits").Elements("joint-limits").First(e => e.Attribute("name").Value == "lower-limits").Value.Split(',');
                    string[] selUpperLimits = currentElement.Element("limits").Elements("joint-limits").First(e => e.Attribute("name").Value == "upper-limits").Value.Split(',');
                    string[] selVelocityLimits = currentElement.Element("limits").Elements("joint-limits").First(e => e.Attribute("name").Value == "default-tool-velocity").Value.Split(',');
                    lowerContents[0] = (XMotomanNumbers[currentElement.Element("model").Attribute("manufacturer-id").Value]);
                    lowerContents[1] = currentElement.Element("model").Attribute("make").Value;
                    // For example, a default-tool-velocity value of 10,20,30 yields "10 to 30 °".
                    lowerContents[2] = selVelocityLimits.First() + " to " + selVelocityLimits.Last() + " °";
                    lowerContents[3] = selLowerLimits[0] + " to " + selLowerLimits.Last() + " °";
                    lowerContents[4] = selUpperLimits[0] + " to " + selUpperLimits.Last() + " mm/s";
                    // selLimitsName comes from joint-limits children directly under the tool
                    // element, not under limits, and index 1 is the second such name.
                    lowerContents[5] = selLimitsName[1];
                    lowerContents[6] = currentElement.Element("model").Attribute("model-id").Value.ToString() + "_";
                    lowerContents[7] = currentElement.Element("model").Attribute("make").Value;
                    break;
            }
        }

        /// <summary>
        /// Generate all the relevant lists (labels, title, options list, context menus and initial selections) required by this UI skeleton. All lists are the
        /// same size in order to generate properly the UI view and model in Grasshopper.
        /// </summary>
        private void Utils()
        {
            try
            {
                // Elements returns a deferred query, so XMLElements re-reads the loaded document
                // each time Update_Lists enumerates it.
                XDocument xdoc = XDocument.Load(TPSi_XMLPath);
                XMLElements = xdoc.Root.Elements("tool-type");
                List<string> options_list = new List<string>();

                // Collects each distinct make once and then sorts them, so makes B, A, B give [A,
                // B].
                foreach (XElement tool in XMLElements)
                {
                    string selTitle = tool.Element("model").Attribute("make").Value;
                    if (!options_list.Contains(selTitle))
                        options_list.Add(selTitle);
                }
                options_list.Sort();

                contents.Add(options_list);                               //List with unique options in XML0 file
                // The second dropdown starts with a single blank item until a make is chosen.
                contents.Add(new List<string>() { "" });

                for (int i = 0; i < LowerLabels.Count; i++)
                {
                    lowerContents.Add("");
                }

                // Adds one menu, one empty selection and one ID of -1 per contents entry, keeping
                // the four lists the same length.
                for (int i = 0; i < contents.Count; i++)
                {
                    ContextMenuStrip subMenu = new ContextMenuStrip();
                    for (int j = 0; j < contents[i].Count; j++)
                    {
                        GH_DocumentObject.Menu_AppendItem(subMenu, contents[i][j], MenuItem_Click);

                    }
                    contextMenus.Add(subMenu);
                    selections.Add("");
                    SelectionsID.Add(-1);
                }
                fileLoadSuccess = true;
            }
            catch (Exception ex)
            {
                // On any load or parse failure, each label gets a Not Available entry and an ID of
                // -1. No menus are built, and fileLoadSuccess is not set to true.
                owner.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, ex.Message);

                for (int i = 0; i < labels.Count; i++)
                {
                    contents.Add(new List<string>() { "Not Available" });
                    selections.Add("Not Available");
                    SelectionsID.Add(-1);
                }

                for (int i = 0; i < LowerLabels.Count; i++)
                {
                    lowerContents.Add("Not available");
                }
            }
        }

        public GH_Component Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        public List<ContextMenuStrip> ContextMenus
        {
            get { return contextMenus; }
            set { contextMenus = value; }
        }

        public List<string> Labels
        {
            get { return labels; }
            set { labels = value; }
        }

        public List<string> InitialLabels
        {
            get { return initialLabels; }
            set { initialLabels = value; }
        }

        public List<List<string>> Contents
        {
            get { return contents; }
            set { contents = value; }
        }

        public List<string> LowerLabels
        {
            get { return lowerLabels; }
            set { lowerLabels = value; }
        }

        public List<string> LowerContents
        {
            get { return lowerContents; }
            set { lowerContents = value; }
        }

        public List<string> Selections
        {
            get { return selections; }
            set { selections = value; }
        }

        public List<int> SelectionsID
        {
            get { return selectionsID; }
            set { selectionsID = value; }
        }

        /// <summary>
        /// Stays null until Utils loads the file, and both Update_Lists and the copy constructor
        /// depend on it.
        /// </summary>
        public IEnumerable<XElement> XMLElements;

        public bool fileLoadSuccess;
    }
}
