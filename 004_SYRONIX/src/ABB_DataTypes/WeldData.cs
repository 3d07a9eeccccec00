using System;

namespace SYRONIX.ABB_DataTypes
{
    public partial class WeldData : ABB_DataType, IProgramData
    {
        /// <summary>
        /// As in WeaveData, the ID is static and shared by the type.
        /// </summary>
        static WeldData()
        {
            _programDataID = SYRONIX.Enum.ProgramDataID.WeldData;
        }

        /// <summary>
        /// This leaves the arc data null, so IsValid and the declaration throw until Main_ArcData
        /// is set.
        /// </summary>
        public WeldData() { }

        public WeldData(String name, ArcData starterData, double weldSpeed, WeaveData weaveData)
        {
            m_name = name;
            m_weldSpeed = weldSpeed;
            m_weldDelay = 0;
            m_arcData_Main = starterData;
            // The end arc data is always a fresh all-zero record; no constructor shown takes it.
            m_arcData_End = new ArcData(0, 0, 0, 0, 0, 0);
            m_weaveData = weaveData;
        }

        public WeldData(String name, ArcData starterData, double weldSpeed)
        {
            m_name = name;
            m_weldSpeed = weldSpeed;
            m_weldDelay = 0;
            m_arcData_Main = starterData;
            m_arcData_End = new ArcData(0, 0, 0, 0, 0, 0);
            // A null weave makes the optional weave argument an empty string.
            m_weaveData = null;
        }

        /// <summary>
        /// The main arc data and the weave are shared by reference, not duplicated, so changes to
        /// them reach both objects. The weld delay and end arc data are reset.
        /// </summary>
        public WeldData(WeldData weldData)
        {
            m_name = weldData.Name;
            m_weldSpeed = weldData.WeldSpeed;
            m_weldDelay = 0;
            m_arcData_Main = weldData.Main_ArcData;
            m_arcData_End = new ArcData(0, 0, 0, 0, 0, 0);
            m_weaveData = weldData.WeaveData;
        }

        public override ABB_DataType Duplicate()
        {
            return new WeldData(this);
        }

        public IProgramData DuplicateProgramData()
        {
            return new WeldData(this);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string Write_ABBType_Declaration()
        {
            // Speed and delay come before the main and end arc records, and the nested records are
            // written inline. Speed uses invariant-culture formatting.
            string Decl_Str = String.Concat(new string[]
            {
              "PERS welddata ",
              m_name,
              ":=[",
              m_weldSpeed.ToString(System.Globalization.CultureInfo.InvariantCulture),
              ",",
              m_weldDelay.ToString(),
              ",",
              m_arcData_Main.Write_ABBType_Declaration(),
              ",",
              m_arcData_End.Write_ABBType_Declaration(),
              "];"
            });
            return Decl_Str;
        }

        public override bool IsValid
        {
            get {
                // Only the main arc data is checked; a null main arc data throws here.
                if (!m_arcData_Main.IsValid) return false;
                return true;
            }
        }

        #region IABB_ProgramData

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        #endregion

        public double WeldSpeed
        {
            get { return m_weldSpeed; }
            set { m_weldSpeed = value; }
        }

        public ArcData Main_ArcData
        {
            get { return m_arcData_Main; }
            set { m_arcData_Main = value; }
        }

        public WeaveData WeaveData
        {
            get { return m_weaveData; }
            set { m_weaveData = value; }
        }

        /// <summary>
        /// Used after a weld instruction when one is built; the result is either empty or the weave
        /// argument.
        /// </summary>
        public string Optiona_Instruction_for_WeaveData
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Gives the optional weave argument by name; the name must match a declared
                // WeaveData.
                if (m_weaveData != null) return "\\Weave:=" + m_weaveData.Name;
                return "";
            }
        }

        public SYRONIX.Enum.ProgramDataID ProgramDataID
        {
            get { return _programDataID; }
        }
    }
}
