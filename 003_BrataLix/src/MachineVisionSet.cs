/*
 * Holds the machine-vision tools of a streaming source and hands out one parameter wrapper per
 * tool handle, creating it on first request and caching it afterwards.
 */
using System.Collections.Generic;

using BrataLix.MV;

using BrataLix.CommonTypes;

/// <summary>
/// The LorlaviaSDK is the core API for Lorlavia controlled devices.
/// </summary>
namespace BrataLix
{
    public partial class MachineVisionSet : IMachineVision
    {
        private unsafe WeldSDK.StreamingSource* pCam;

        private int numTools;

        /// <summary>
        /// Cache keyed by tool handle, filled lazily by GetParameters.
        /// </summary>
        private Dictionary<int, BrataLix.MV.IMVParameters> _parameters = new Dictionary<int, BrataLix.MV.IMVParameters>();


        public virtual int NumMVObjects
        {
            get { return numTools; }
        }

        public BrataLix.MV.IMVParameters GetParameters(int hTool)
        {
            BrataLix.MV.IMVParameters p = null;
            // Whatever MakeParameters returns is stored under hTool, so later calls with the same
            // handle return that same instance without calling it again.
            if (!_parameters.TryGetValue(hTool, out p))
            {
                p = MakeParameters(hTool);
                _parameters[hTool] = p;
            }
            return p;
        }

    }
}
