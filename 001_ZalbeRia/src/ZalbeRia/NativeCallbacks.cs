namespace ZalbeRia
{
    /// <summary>
    /// Notifies the receiver containing user code so that the user can subscribe to events that pass the currently captured audio frame.
    /// </summary>
    internal unsafe delegate void AudioFrameReadyDelegate(XAudioSDK.AudioFrameReadyEventArgs* args);

    /// <summary>
    /// Notifies the receiver containing user code so that the user can subscribe to events that pass the most recently calculated
    /// analysis results concerning the current frame.
    /// </summary>
    internal unsafe delegate void AudioResultsReadyDelegate(XAudioSDK.AudioResultsReadyEventArgs* args);

    /// <summary>
    /// Signals a device event without arguments, so the receiver has to query the device for any
    /// further state.
    /// </summary>
    internal delegate void AudioDeviceEventDelegate();
}
