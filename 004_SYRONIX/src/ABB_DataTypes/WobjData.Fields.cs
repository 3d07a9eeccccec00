/*
 * Declares WobjData's fields, keeping each frame both as a Rhino Plane and as a RAPID Pose; the
 * static program data id is shared by all instances.
 */
using Rhino.Geometry;
using SYRONIX.Enum;

namespace SYRONIX.ABB_DataTypes
{
    /// <summary>Field half of WobjData.</summary>
    public partial class WobjData
    {
        private static ProgramDataID _programDataID;
        private string m_name, m_optionalArgumentSyntax, m_ufmecunit;
        private bool m_robhold, m_ufprog;
        private Plane m_userframe_Pl, m_objectframe_Pl;
        private Pose m_userFrame, m_objectFrame;

        int IProgramData.ProgramDataID => (int)_programDataID;
    }
}
