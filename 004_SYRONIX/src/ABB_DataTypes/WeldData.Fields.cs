/*
 * Declares WeldData's fields; the static program data id is shared by every instance and exposed
 * through the explicit IProgramData member.
 */
using SYRONIX.Enum;

namespace SYRONIX.ABB_DataTypes
{
    /// <summary>Field half of WeldData.</summary>
    public partial class WeldData
    {
        private static ProgramDataID _programDataID;
        private string m_name;
        private double m_weldSpeed, m_weldDelay;
        private ArcData m_arcData_Main, m_arcData_End;
        private WeaveData m_weaveData;

        int IProgramData.ProgramDataID => (int)_programDataID;
    }
}
