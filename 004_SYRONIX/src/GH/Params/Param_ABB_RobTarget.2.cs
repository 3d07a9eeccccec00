namespace SYRONIX.GH.Params
{
    /// <summary>
    /// The constructor and preview state of the RobTarget parameter.
    /// </summary>
    public partial class Param_ABB_RobTarget
    {
        private bool m_hidden;

        public Param_ABB_RobTarget() : base("RobTarget", "RobTarget", "ABB RobTarget", "SYRONIX", "AbbParams")
        {
        }
    }
}
