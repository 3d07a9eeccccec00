namespace ZalbeRia.MA
{
    public partial class MAParameters
    {
        /// <summary>
        /// Attaches native parameters that their owner keeps alive.
        /// </summary>
        internal unsafe MAParameters(MachineAudioLib.CMAParameters* maParams)
        {
            this._maParams = maParams;
        }
    }
}
