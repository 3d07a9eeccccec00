using System;
using System.Collections.Generic;

using SYRONIX.Enum;

namespace SYRONIX.ABB_DataTypes
{
    /// <summary>
    /// Trigger block listing the I/O events fired along one move.
    /// </summary>
    public class TriggIOs : ABB_DataType, IProgramData
    {
        private static ProgramDataID _programDataID = SYRONIX.Enum.ProgramDataID.TriggIOs;
        private string _name;
        private TriggIOsType _triggIOsType;
        private List<IO_Data> _ioList;

        //Constructors
        public TriggIOs(string name, IO_Data ioData, TriggIOsType triggIOsType = TriggIOsType.TriggIOs)
        {
            _name = name;
            _triggIOsType = triggIOsType;
            _ioList = new List<IO_Data>() { ioData };
        }
        public TriggIOs(string name, List<IO_Data> ioData, TriggIOsType triggIOsType = TriggIOsType.TriggIOs)
        {
            _name = name;
            _ioList = ioData;
            _triggIOsType = triggIOsType;
        }
        /// <summary>
        /// The copy gets its own list object holding the same entries, and takes the source's
        /// type.
        /// </summary>
        public TriggIOs(TriggIOs a)
        {
            _name = a.Name;
            _triggIOsType = a.TriggIOsType;
            _ioList = new List<IO_Data>(a.IOList);
        }


        //Functions
        public void Add(IO_Data triggIo) { _ioList.Add(triggIo); }
        public void AddRange(List<IO_Data> triggIos) { _ioList.AddRange(triggIos); }
        public override ABB_DataType Duplicate() { return new TriggIOs(this); }
        public IProgramData DuplicateProgramData() { return new TriggIOs(this); }
        /// <summary>
        /// Declares an array of the RAPID type named by the lower-cased type (triggios,
        /// triggstrgo or triggiosdnum), sized by the I/O count, with each I/O entry as an element
        /// joined by commas.
        /// </summary>
        public override string Write_ABBType_Declaration()
        {
            string decl =
                "CONST " +
                _triggIOsType.ToString().ToLower() +
                " " +
                _name +
                "{" + IOList.Count + "}" +
                ":=[";

            for (int i = 0; i < IOList.Count; i++)
            {
                if (i != 0)
                {
                    decl = decl + "," ;
                }
                decl += IOList[i].Write_ABBType_Declaration();
            }
            decl += "];\n";
            return decl;
        }
        public override bool IsValid { get => true; }


        //Properties
        public string Name { get => _name; set => _name = value; }
        public TriggIOsType TriggIOsType { get => _triggIOsType; set => _triggIOsType = value; }
        public List<IO_Data> IOList { get => _ioList; set => _ioList = value; }
        public int ProgramDataID => (int)_programDataID;
    }
}
