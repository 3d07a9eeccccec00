/*
 * Builds RAPID text that loads a module file at run time and then calls it by name; the validity,
 * ID and cloning members throw NotSupportedException instead of answering.
 */
using System;

namespace SYRONIX.ABB_Instructions
{
    public class Load : ABB_Instruction
    {
        public enum LoadMode
        {
            Dynamic, Static
        }

        /// <summary>
        /// No constructor sets the mode, so it stays Dynamic, the enum's default.
        /// </summary>
        private LoadMode mode;
        private string path;
        private string moduleNAme;

        public Load()
        {

        }

        public Load(string _path, string _moduleName)
        {
            path = _path;
            moduleNAme = _moduleName;
        }

        #region properties
        public override bool IsValid
        {
            get { throw new NotSupportedException(); }
        }

        public override int InstructionID
        {
            get { throw new NotSupportedException(); }
        }

        public override ABB_Instruction Duplicate()
        {
            throw new NotSupportedException();
        }

        public override string Write_RAPID_Instruction()
        {
            // Path HOME: and module M1 give Load \Dynamic, "HOME:" \File:="M1.mod"; the .mod
            // extension is always appended.
            string _instruction = "Load \\" + mode.ToString() + ", \"" + path + "\" \\File:=\"" + moduleNAme + ".mod\";";
            return _instruction;
        }

        /// <summary>
        /// Calls the routine of the loaded module, named like the module, through late binding.
        /// </summary>
        public string Write_RAPID_Execution()
        {
            // Module M1 writes %"M1"%;.
            string _instruction = "%\"" + moduleNAme + "\"%;";
            return _instruction;
        }
        #endregion


    }
}
