using System;

using SYRONIX.Enum;

namespace SYRONIX.ABB_DataTypes
{
    /// <summary>
    /// Trigger data declared as a variable; TriggIO fills it and the trigg moves fire it.
    /// </summary>
    public class TriggData : ABB_DataType, IProgramData
    {
        private static ProgramDataID _programDataID = SYRONIX.Enum.ProgramDataID.TriggData;
        private string _name;

        //Constructors
        public TriggData() { }
        public TriggData(string name) => _name = name;
        public TriggData(TriggData a) => _name = a.Name;


        //Functions
        public override ABB_DataType Duplicate() { return new TriggData(this); }
        public IProgramData DuplicateProgramData() { return new TriggData(this); }
        public override string Write_ABBType_Declaration() { return "VAR triggdata " + _name + ";\n"; }
        /// <summary>
        /// Valid only when a name is present, since the declaration would otherwise have no
        /// identifier.
        /// </summary>
        public override bool IsValid { get { if (string.IsNullOrEmpty(_name)) return false; return true; } }


        //Properties
        public string Name { get => _name; set => _name = value; }
        public int ProgramDataID => (int)_programDataID;
    }
}
