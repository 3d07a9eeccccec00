namespace SYRONIX.GH
{
    /// <summary>Tab and panel of the weld-definition components.</summary>
    public static class ComponentInfo
    {
        public const string CATEGORY = "SYRONIX";
        public const string SUBCATEGORY = "Weld";
    }

    /// <summary>The plug-in's tab name.</summary>
    public static class CategoryName
    {
        public static string Name() => "SYRONIX";
    }

    /// <summary>Panel names within the plug-in's tab.</summary>
    public static class SubCategoryName
    {
        public static string Cat2() => "ToolPath";
        public static string Cat7() => "Instructions";
    }

    /// <summary>Names, descriptions, tab and panel of the RAPID instruction components.</summary>
    public static class Source_Info
    {
        public static class ABB_Instructions
        {
            public static class ABB_SetDO
            {
                public const string name = "SetDO", nickname = "SetDO", description = "Generate ABB SetDO Rapid Code.";
                public const string category = "ABB Instructions", subCategory = "IO";
            }

            public static class ABB_TriggIO
            {
                public const string name = "TriggIO", description = "Generate ABB TriggIO Rapid Code.";
                public const string category = "ABB Instructions", subCategory = "IO";
            }

            public static class ABB_TriggIOsMove
            {
                public const string name = "TriggIOsMove", description = "Generate ABB TriggIOs move Rapid Code.";
                public const string category = "ABB Instructions", subCategory = "Motion";
            }
        }
    }

    /// <summary>Continuity names offered by the flyby curve dropdown.</summary>
    public static class CurveType
    {
        public const string G1 = "G1";
        public const string G2 = "G2";
    }

    /// <summary>Licence messages shown on components.</summary>
    public static class GERTYLICENSE_STRING
    {
        public const string licExpErrMsg = "SYRONIX license has expired. Please renew your license.";
    }

    /// <summary>Texts shown by the custom UI.</summary>
    public static class SYRONIXLang
    {
        public const string NotFound = "Not found";
    }

    /// <summary>Element and attribute names of the TPS weld-program XML file read by TPS_XML_Dropdown_UI.</summary>
    public static class GERTYXML
    {
        public const string Device = "Device", DeviceElement = "DeviceElement", DeviceName = "DeviceName";
        public const string MethodElement = "MethodElement", MethodName = "MethodName";
        public const string MotionDevice = "MotionDevice", MotionDeviceMethod = "MotionDeviceMethod";
        public const string UserDataBusy = "UserDataBusy", MethodChoice = "MethodChoice";
        public const string MethodInput = "MethodInput", MethodInputRobTarget = "MethodInputRobTarget";
    }
}

namespace SYRONIX.GH.Component.Industrial
{
    /// <summary>Module title that the robot-cell components put in their tab name.</summary>
    public static class SYRONIX_Robot_Base
    {
        public const string ModuleTitle = "SYRONIX";
    }
}
