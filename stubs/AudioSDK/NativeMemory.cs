// Stand-in for the native audio SDK: its heap. Blocks come from the unmanaged heap; a device or
// processor block keeps a handle to the stand-in's managed state in its first eight bytes, and a
// frame is a plain block of interleaved float samples.
using System;
using System.Runtime.InteropServices;
using LorlaviaCommon;

internal static unsafe class NativeMemory
{
    internal static void* Alloc(long size)
    {
        byte* p = (byte*)Marshal.AllocHGlobal((IntPtr)size);
        for (long i = 0; i < size; i++)
        {
            p[i] = 0;
        }
        return p;
    }

    internal static void Free(void* p)
    {
        if (p != null)
        {
            Marshal.FreeHGlobal((IntPtr)p);
        }
    }

    /// <summary>A new block of T whose first field holds a handle to the managed state.</summary>
    internal static T* New<T>(object state) where T : unmanaged
    {
        T* p = (T*)Alloc(sizeof(T));
        *(IntPtr*)p = GCHandle.ToIntPtr(GCHandle.Alloc(state));
        return p;
    }

    internal static TState State<TState>(void* p) where TState : class
    {
        return (TState)GCHandle.FromIntPtr(*(IntPtr*)p).Target;
    }

    internal static void ReleaseState(void* p)
    {
        GCHandle.FromIntPtr(*(IntPtr*)p).Free();
        *(IntPtr*)p = IntPtr.Zero;
    }

    internal static XAudioFrame* NewFrame(float[] samples, int channels, int sampleRate, long timestamp)
    {
        XAudioFrame* f = (XAudioFrame*)Alloc(sizeof(XAudioFrame));
        f->timestamp = timestamp;
        f->channels = channels;
        f->sampleRate = sampleRate;
        f->sampleCount = samples.Length / channels;
        f->samples = (float*)Alloc(samples.Length * sizeof(float));
        Marshal.Copy(samples, 0, (IntPtr)f->samples, samples.Length);
        return f;
    }

    internal static float[] Samples(XAudioFrame* f)
    {
        float[] samples = new float[f->sampleCount * f->channels];
        Marshal.Copy((IntPtr)f->samples, samples, 0, samples.Length);
        return samples;
    }

    internal static void DestroyFrame(XAudioFrame* f)
    {
        Free(f->samples);
        f->samples = null;
        f->sampleCount = 0;
    }
}
