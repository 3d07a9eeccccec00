/*
 * Event data that exposes a frame index and an AudioFrame through read-only properties;
 * VirtualMicrophone and WeldMIC build it from native frame arguments when they raise
 * AudioFrameReady.
 */
namespace ZalbeRia
{
    public partial class AudioFrameReadyEventArgs : System.EventArgs
    {
        private int frameIndex;
        private AudioFrame frame;

        public int FrameIndex
        {
            get
            {
                return this.frameIndex;
            }
        }

        public AudioFrame AudioFrame
        {
            get
            {
                return this.frame;
            }
        }
    }

}
