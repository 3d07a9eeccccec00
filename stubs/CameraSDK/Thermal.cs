// Stand-in for the camera SDK's flat-field and non-uniformity correction engines (BrataLixLib) and
// its image transform (XImageSDKLib.CImageTransform). Offset (dark) and gain (flat) images are
// averaged into totals; a NUC map is a float image holding the per-pixel gain in its upper half
// and the offset in its lower half, applied as out = in * gain + offset.
using System;
using System.Collections.Generic;
using System.Drawing;
using LorlaviaCommon;
using WeldSDK.Emulation;

namespace BrataLixLib
{
    /// <summary>8 bytes in the SDK, all of them the threshold; its totals are kept beside it, by address.</summary>
    public unsafe struct FFCManager
    {
        internal double Threshold;

        sealed class Totals
        {
            internal int Size, Width, Height, OffsetCount, GainCount;
            internal double[] Offset, Gain;
            internal XImage* OffsetImage;
        }

        static readonly Dictionary<IntPtr, Totals> totals = new Dictionary<IntPtr, Totals>();

        Totals T { get { fixed (FFCManager* p = &this) lock (totals) return totals[(IntPtr)p]; } }

        internal FFCManager* Construct()
        {
            Threshold = 0;
            fixed (FFCManager* p = &this)
            {
                lock (totals) totals[(IntPtr)p] = new Totals();
                return p;
            }
        }

        internal void Destroy()
        {
            if (T.OffsetImage != null) Img.Destroy(T.OffsetImage);
            fixed (FFCManager* p = &this) lock (totals) totals.Remove((IntPtr)p);
        }

        /// <summary>Sets how many images each total averages and their size.</summary>
        internal bool Resize(int size, int width, int height)
        {
            if (size <= 0 || width <= 0 || height <= 0) return false;
            Totals t = T;
            t.Size = size; t.Width = width; t.Height = height;
            return true;
        }

        internal void ClearOffsetTotal() { T.Offset = new double[T.Width * T.Height]; T.OffsetCount = 0; }
        internal void ClearGainTotal() { T.Gain = new double[T.Width * T.Height]; T.GainCount = 0; }
        internal void AddOffsetImage(XImage* img) { Totals t = T; Add(t, t.Offset, ref t.OffsetCount, img); }
        internal void AddGainImage(XImage* img) { Totals t = T; Add(t, t.Gain, ref t.GainCount, img); }

        static void Add(Totals t, double[] sum, ref int count, XImage* img)
        {
            if (count >= t.Size || img->Width != t.Width || img->Height != t.Height) return;
            for (int y = 0; y < t.Height; y++)
                for (int x = 0; x < t.Width; x++) sum[y * t.Width + x] += Img.Grey(img, x, y);
            count++;
        }

        /// <summary>The average of the offset images added, as a float image owned by the manager.</summary>
        internal XImage* GetOffsetTotal()
        {
            Totals t = T;
            if (t.OffsetImage != null) Img.Destroy(t.OffsetImage);
            t.OffsetImage = Img.Create(t.Width, t.Height, XPixelType.XPT_MONOF);
            for (int y = 0; y < t.Height; y++)
                for (int x = 0; x < t.Width; x++) Img.Set(t.OffsetImage, x, y, 0, t.OffsetCount == 0 ? 0 : t.Offset[y * t.Width + x] / t.OffsetCount);
            return t.OffsetImage;
        }
    }

    public unsafe struct NUCBuilder
    {
        internal int Width, Height;
        internal XImage* Map;

        internal NUCBuilder* Construct(int width, int height)
        {
            Width = width; Height = height; Map = null;
            fixed (NUCBuilder* p = &this) return p;
        }

        internal void Destroy() { if (Map != null) Img.Destroy(Map); Map = null; }

        /// <summary>The correction map for the builder's size: unit gain and zero offset until calibrated.</summary>
        internal XImage* CalculateMap()
        {
            Destroy();
            Map = Img.Create(Width, 2 * Height, XPixelType.XPT_MONOF);
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++) Img.Set(Map, x, y, 0, 1.0);
            return Map;
        }
    }

    public unsafe struct NUCEngine
    {
        internal XImage* Factors;
        internal int Planes;

        internal NUCEngine* Construct(XImageLib.CRawImage* factors, int planes)
        {
            Factors = Img.Clone(&factors->Image);
            Planes = planes;
            fixed (NUCEngine* p = &this) return p;
        }

        internal void Destroy() { if (Factors != null) Img.Destroy(Factors); Factors = null; }

        /// <summary>out = in * gain + offset, pixel by pixel.</summary>
        internal void Apply(XImage* source, XImage* destination)
        {
            int h = Factors->Height / Planes;
            for (int y = 0; y < Math.Min(h, source->Height); y++)
                for (int x = 0; x < Math.Min(Factors->Width, source->Width); x++)
                    for (int c = 0; c < Math.Min(3, destination->Channels); c++)
                        Img.Set(destination, x, y, c, Img.Grey(source, x, y) * Img.Get(Factors, x, y, 0) + Img.Get(Factors, x, y + h, 0));
        }
    }
}

namespace XImageSDKLib
{
    /// <summary>Grey conversion and pseudo-colour with a 256-entry palette (a grey ramp until a pseudo-colour is made).</summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 1024)]
    public unsafe struct CImageTransform
    {
        internal IntPtr h;

        internal Color[] Palette => Img.Of<Color[]>(h);

        internal CImageTransform* Construct()
        {
            var palette = new Color[256];
            for (int i = 0; i < 256; i++) palette[i] = Color.FromArgb(i, i, i);
            h = Img.Handle(palette);
            fixed (CImageTransform* p = &this) return p;
        }

        internal void Destroy() { fixed (CImageTransform* p = &this) Img.Release(p); }

        /// <summary>
        /// Colours the grey levels between lower and higher along a black-red-yellow-white ramp (below
        /// is black, above is white), with the channels not enabled left dark; the ramp becomes the palette.
        /// </summary>
        internal void PseudoColor(XImage* source, XImage* destination, int lower, int higher, bool red, bool green, bool blue)
        {
            Color[] palette = Palette;
            for (int i = 0; i < 256; i++)
            {
                double t = Math.Max(0, Math.Min(1, (i - lower) / (double)Math.Max(1, higher - lower)));
                palette[i] = Color.FromArgb(red ? Level(3 * t) : 0, green ? Level(3 * t - 1) : 0, blue ? Level(3 * t - 2) : 0);
            }
            double scale = 255.0 / Img.MaxValue(source);
            for (int y = 0; y < Math.Min(source->Height, destination->Height); y++)
                for (int x = 0; x < Math.Min(source->Width, destination->Width); x++)
                {
                    Color c = palette[(int)Math.Round(Math.Min(255, Img.Grey(source, x, y) * scale))];
                    Img.Set(destination, x, y, 0, c.B);
                    Img.Set(destination, x, y, 1, c.G);
                    Img.Set(destination, x, y, 2, c.R);
                }
        }

        static int Level(double v) => (int)Math.Round(255 * Math.Max(0, Math.Min(1, v)));

        /// <summary>Draws the palette across the image, low levels on the left.</summary>
        internal void ExtractPalette(XImage* image)
        {
            Color[] palette = Palette;
            for (int y = 0; y < image->Height; y++)
                for (int x = 0; x < image->Width; x++)
                {
                    Color c = palette[x * 256 / image->Width];
                    if (image->Channels < 3) { Img.Set(image, x, y, 0, (c.R + c.G + c.B) / 3.0); continue; }
                    Img.Set(image, x, y, 0, c.B);
                    Img.Set(image, x, y, 1, c.G);
                    Img.Set(image, x, y, 2, c.R);
                }
        }
    }
}
