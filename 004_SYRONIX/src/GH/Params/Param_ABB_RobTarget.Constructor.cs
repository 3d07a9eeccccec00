namespace SYRONIX.GH.Params
{
    /// <summary>
    /// The constructor of the RobTarget parameter.
    /// </summary>
    public partial class Param_ABB_RobTarget
    {
        public Param_ABB_RobTarget() : base("RobTarget", "RobTarget", "ABB RobTarget", "SYRONIX", "AbbParams")
        {
        }
    }
}
