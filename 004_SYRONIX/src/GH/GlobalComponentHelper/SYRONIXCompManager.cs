using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;

namespace SYRONIX.GH.GlobalComponentHelper
{
    /// <summary>
    /// Per-document registry of the RAPID variable names that the components of one Grasshopper
    /// document declare; SYRONIXDocManager keeps one per document.
    /// </summary>
    public class SYRONIXCompManager
    {
        private readonly List<IGERTYCompManager> components = new List<IGERTYCompManager>();

        public SYRONIXCompManager(string documentID)
        {
            DocumentID = documentID;
        }

        public string DocumentID { get; }

        /// <summary>
        /// Checks the component's queued names against the names the other components of the
        /// document registered, sets IsUnique (a clash is reported as a warning on the component)
        /// and stores the queued names as the component's registered ones.
        /// </summary>
        public void CheckVariableNames_and_StoreProgramData(IGERTYCompManager comp)
        {
            if (!components.Contains(comp)) components.Add(comp);
            var taken = new HashSet<string>(components.Where(c => c != comp && c.Registered != null).SelectMany(c => c.Registered));
            var clashes = comp.ToRegister.Where(taken.Contains).Distinct().ToList();
            comp.IsUnique = clashes.Count == 0;
            comp.Registered = new List<string>(comp.ToRegister);
            if (!comp.IsUnique && comp is GH_Component component)
                component.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Name already used in this document: " + string.Join(", ", clashes));
        }

        /// <summary>
        /// Forgets a component removed from the document, freeing its names.
        /// </summary>
        public void DeleteManagedData(IGERTYCompManager comp)
        {
            components.Remove(comp);
            comp.Registered = new List<string>();
        }
    }
}
