/*
 * Keeps one SYRONIXCompManager per Grasshopper document in a shared static dictionary, keyed by
 * the document's ID joined with a hash of its file path. A manager is created on the first request
 * for a key, and the document's close and path-change events are hooked at that point. Those
 * handlers drop the entry, so the next request after a rename builds a fresh manager under the new
 * key.
 */
using System;
using Grasshopper.Kernel;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SYRONIX.GH.GlobalComponentHelper
{
    public static class SYRONIXDocManager
    {
        /// <summary>
        /// Shared across all documents; an entry lives until its document closes or changes file
        /// path.
        /// </summary>
        public static Dictionary<String, SYRONIXCompManager> SYRONIXCompManagers = new Dictionary<String, SYRONIXCompManager>();

        public static SYRONIXCompManager GetSYRONIXCompManager(GH_Document document)
        {
            // Retrieve or create the unique SYRONIX document data for this document
            var tempID = GetSYRONIXDocumentID(document);
            if (!SYRONIXCompManagers.ContainsKey(tempID))
            {
                SYRONIXCompManagers.Add(tempID, new SYRONIXCompManager(tempID));
                // Handlers are subscribed only when a key is added, not on every lookup.
                document.ContextChanged += SYRONIXDocContextChanged;
                document.FilePathChanged += SYRONIXDocFilePathChanged;
            }
            var ret = SYRONIXCompManagers[tempID];
            return ret;
        }

        private static void SYRONIXDocContextChanged(object sender, GH_DocContextEventArgs e)
        {
            var tempID = GetSYRONIXDocumentID(e.Document);

            // Document was closed
            if (e.Context == GH_DocumentContext.Close && SYRONIXCompManagers.ContainsKey(tempID))
            {
                SYRONIXCompManagers.Remove(tempID);
            }
        }

        private static void SYRONIXDocFilePathChanged(object sender, GH_DocFilePathEventArgs e)
        {
            // The old path is used because the stored key was built from it, so the new path would
            // not find the entry.
            var tempID = GetSYRONIXDocumentID(e.Document, e.OldFilePath);
            if (SYRONIXCompManagers.ContainsKey(tempID)) {
                SYRONIXCompManagers.Remove(tempID);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static String GetSYRONIXDocumentID(GH_Document document, String oldFilePath)
        {
            // Retrieve the unique CLDocumentData ID
            var cldID = document.DocumentID.ToString();

            // Fall back to a default when no file path is known
            if (oldFilePath == null)
            {
                // A document with no file path is keyed by the hash of an empty string.
                oldFilePath = String.Empty;
            }

            // Retrieve the unique hashcoded filename
            var _fhc = oldFilePath.GetHashCode().ToString();
            // Stripping the minus sign means hashes of -123 and 123 both give "123".
            _fhc = _fhc.Replace("-", "");

            // Concatenate the two to form the unique ID
            return cldID + "-" + _fhc;
        }

        public static String GetSYRONIXDocumentID(GH_Document document)
        {
            return GetSYRONIXDocumentID(document, document.FilePath);
        }
    }
}
