/*
 * Program data contract: self-duplication, declaration text, validity and a numeric ID.
 */
namespace SYRONIX.ABB_DataTypes
{
    public interface IProgramData
    {
        IProgramData DuplicateProgramData();

        string Write_ABBType_Declaration();

        bool IsValid { get; }

        int ProgramDataID { get; }
    }
}
