namespace ZalbeRia
{
    public partial class AudioFrameReadyEventArgs
    {
        /// <summary>
        /// The frame wraps its own native copy, since the callback's frame lives only during the
        /// call.
        /// </summary>
        internal unsafe AudioFrameReadyEventArgs(XAudioSDK.AudioFrameReadyEventArgs* args)
        {
            this.frameIndex = (int)NativeMethods.GetFrameReadyIndex(args);
            this.frame = new AudioFrame(NativeMethods.CopyAudioFrame(NativeMethods.GetFrameReadyFrame(args)));
        }
    }

}
