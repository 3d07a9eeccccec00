namespace ZalbeRia.MA
{
    public partial class AudioStatsResults
    {
        private unsafe float[] GetDataVector(std.NativeFloatArray* data)
        {
            // An empty range, with first equal to last, gives an empty array and copies nothing.
            float[] values = new float[data->last - data->first];
            System.Runtime.InteropServices.Marshal.Copy((System.IntPtr)data->first, values, 0, values.Length);
            return values;
        }
    }
}
