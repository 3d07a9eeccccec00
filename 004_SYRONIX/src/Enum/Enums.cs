/*
 * Enumerations shared across the program: robot and positioner models, arc and move instruction
 * kinds, weaving, trigger and IO options, license packages, manufacturers and display choices.
 * Most members count up from zero in declaration order, but several types set explicit,
 * non-contiguous values, so the numbers rather than the declaration order carry the meaning
 * whenever a member is cast to int.
 */
namespace SYRONIX.Enum
{
    public enum ABBPositioners_ModelNo
    {
        IRBPA250_D1000_H900 = 0,
        IRBPA500_D1000_H700 = 1,
        IRBPA500_D1000_H800 = 2,
        IRBPA500_D1000_H900 = 3,
        IRBPA500_D1450_H700 = 4,
        IRBPA500_D1450_H800 = 5,
        IRBPA500_D1450_H900 = 6,
        IRBPA750_D1000_H700 = 7,
        IRBPA750_D1000_H800 = 8,
        IRBPA750_D1000_D900 = 9,
        IRBPA750_D1450_H700 = 10,
        IRBPA750_D1450_H800 = 11,
        IRBPA750_D1450_H900 = 12,
    }

    public enum ABBRobots_ModelNo
    {
        IRB1200_5kg_900mm = 0,
        IRB1200_7kg_700mm = 1,
        IRB1600_6kg_1200mm = 2,
        IRB1600_6kg_1450mm = 3,
        IRB1600_10kg_1200mm = 4,
        IRB1600_10kg_1450mm = 5,
        IRB1660ID_4kg_1550mm = 6,
        IRB1660ID_6kg_1550mm = 7,
        IRB2600_12kg_1650mm = 8,
        IRB2600_12kg_1850mm = 9,
        IRB2600_20kg_1650mm = 10,
        IRB2600ID_8kg_2000mm = 11,
        IRB2600ID_15kg_1850mm = 12,
        IRB4600_20kg_2500mm = 13,
        IRB4600_40kg_2550mm = 14,
        IRB4600_45kg_2050mm = 15,
        IRB4600_60kg_2050mm = 16,
        IRB6700_235kg_2650mm = 17,
        IRB6700_205kg_2800mm = 18,
        IRB6700_175kg_3050mm = 19,
        IRB6700_150kg_3200mm = 20,
        IRB6700_200kg_2600mm = 21,
        IRB6700_155kg_2850mm = 22,
        IRB6700_300kg_2700mm = 23,
        IRB6700_245kg_3000mm = 24,
    }

    /// <summary>
    /// Arc.Write_RAPID_Instruction writes these member names verbatim via ToString, so renaming one
    /// changes the generated RAPID text.
    /// </summary>
    public enum ArcType
    {
        ArcL = 0,
        ArcC = 1,
    }

    public enum ArcWeaveShape
    {
        No_Weaving = 0,
        Zigzag_Weaving = 1,
        V_Shaped_Weaving = 2,
        Triangular_Weaving = 3,
        Circular_Weaving = 4,
    }

    public enum ArcWeaveType
    {
        Geometric = 0,
        Wrist = 1,
        Rapid_1 = 2,
        Rapid_2 = 3,
    }

    public enum EndFilletType
    {
        Flat = 0,
        Round = 1,
    }

    public enum FlyByOffsetDir
    {
        Motion_Dir = 0,
        Z_Axis = 1,
        Y_Axis = 2,
        X_Axis = 3,
        Negative_Z_Axis = 4,
        Negative_Y_Axis = 5,
        Negative_X_Axis = 6,
    }

    /// <summary>
    /// Each value is a distinct power of two, one bit apiece, so values can be combined with
    /// bitwise OR and tested with AND; the type itself carries no Flags attribute.
    /// </summary>
    public enum IOFilterType
    {
        Analog = 4,
        Common = 128,
        Digital = 2,
        Group = 8,
        Input = 16,
        Output = 32,
        System = 1,
    }

    public enum InfillPatternType
    {
        Zigzag = 0,
        Rectangle = 1,
        Triangle = 2,
    }

    /// <summary>
    /// The integers are exposed through InstructionID, one for each kind of instruction.
    /// </summary>
    public enum InstructionID
    {
        AccSet = 0,
        Arc = 1,
        Move = 2,
        PathAccLim = 3,
        Procedure = 4,
        SetDO = 5,
        TriggIO = 6,
        TriggIOsMove = 7,
        TriggMove = 8,
        /// <summary>
        /// Declared ahead of De_ActUnit yet numbered 10 against its 9; only the explicit numbers
        /// matter when a member is cast.
        /// </summary>
        WaitTime = 10,
        De_ActUnit = 9,
    }

    public enum LicensePackageType
    {
        Basic = 0,
        Plastic_AM = 1,
        WAAM = 2,
        WAAMAnalysis = 3,
        DigitalTwin = 4,
    }

    public enum MoveType
    {
        MoveJ = 0,
        MoveL = 1,
        MoveC = 2,
    }

    /// <summary>
    /// Numbers each program-data kind from 0 to 7 in declaration order.
    /// </summary>
    public enum ProgramDataID
    {
        RobTarget = 0,
        WobjData = 1,
        ToolData = 2,
        TriggData = 3,
        TriggIOs = 4,
        SeamData = 5,
        WeldData = 6,
        WeaveData = 7,
    }

    public enum Robot_Manufacturer
    {
        Custom = 0,
        ABB = 1,
        KUKA = 2,
        UR = 3,
        NACHI = 4,
        YASKAWA = 5,
    }

    /// <summary>
    /// Explicit values skip from 1 to 7, so these members do not map onto a contiguous index range.
    /// </summary>
    public enum TPSArcMode
    {
        Standard = 0,
        Pulse = 1,
        CMT = 7,
    }

    public enum TriggIO_TimingType
    {
        End = 0,
        Start = 1,
        Time = 2,
    }

    public enum TriggIOsMoveType
    {
        TriggJIOs = 0,
        TriggLIOs = 1,
    }

    /// <summary>
    /// Numbering starts at 1, so default(TriggIOsType), which is 0, matches no named member.
    /// </summary>
    public enum TriggIOsType
    {
        TriggIOs = 1,
        TriggStrGO = 2,
        TriggIOsdnum = 3,
    }

    public enum TriggMoveType
    {
        TriggJ = 0,
        TriggL = 1,
        TriggC = 2,
    }

    public enum TriggOutputType
    {
        DOp = 0,
        GOp = 1,
        AOp = 2,
    }

    public enum realtimeDisplayOption
    {
        IOSystem = 0,
        ExecutionStatus = 1,
        Pointer = 2,
        RunTime = 3,
        StepbyStepTime = 4,
    }
}
