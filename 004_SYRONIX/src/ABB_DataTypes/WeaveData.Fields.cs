using SYRONIX.Enum;

namespace SYRONIX.ABB_DataTypes
{
    /// <summary>Field half of WeaveData, in the order of the RAPID weavedata record.</summary>
    public partial class WeaveData
    {
        private static ProgramDataID _programDataID;
        private string m_name;
        private ArcWeaveShape m_weaveShape;
        private ArcWeaveType m_weaveType;
        private double weaveLength, weaveWidth, weaveHeight, dwellLeft, dwellCenter, dwellRight,
            weaveDir, weaveTilt, weaveOri, weaveBias, orgWeaveWidth, orgWeaveHeight, orgWeaveBias;

        int IProgramData.ProgramDataID => (int)_programDataID;
    }
}
