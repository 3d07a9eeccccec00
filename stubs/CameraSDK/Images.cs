// Stand-in for the camera SDK's native image types (LorlaviaCommon.XImage, XImageLib.CRawImage) and
// the image helpers behind them. An XImage is a plain native block: its first int is the pixel type
// (the code MImageInfo reads), then size, storage and the pixel buffer. Three- and four-channel
// 8-bit images keep their channels in B, G, R(, A) order, as GDI+ bitmaps do, so a locked Bitmap
// can be wrapped without copying.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LorlaviaCommon;

namespace LorlaviaCommon
{
    public unsafe struct XImage
    {
        internal int PixelType;
        internal int Width;
        internal int Height;
        internal int Depth;
        internal int Channels;
        internal int Stride;
        internal byte* Data;
        internal int OwnsData;
        internal uint Reserved;
        internal int Left;
        internal int Right;
        internal int MaxWidth;
    }
}

namespace XImageLib
{
    /// <summary>A raw image: an XImage (first, so the two pointers are interchangeable) and its frame metadata.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 88)]
    public unsafe struct CRawImage
    {
        internal XImage Image;
        internal WeldSDK.ImageMetaData* Meta;
    }
}

namespace WeldSDK.Emulation
{
    /// <summary>Native memory, handles from native blocks to the stand-in's managed state, and image helpers.</summary>
    internal static unsafe class Img
    {
        internal static void* Alloc(ulong size)
        {
            var p = (byte*)Marshal.AllocHGlobal((IntPtr)(long)Math.Max(size, 1UL));
            for (ulong i = 0; i < size; i++) p[i] = 0;
            return p;
        }

        internal static void Free(void* p) { if (p != null) Marshal.FreeHGlobal((IntPtr)p); }

        internal static IntPtr Handle(object o) => GCHandle.ToIntPtr(GCHandle.Alloc(o));

        /// <summary>The managed state of a native block whose first field is a handle.</summary>
        internal static T Get<T>(void* block) where T : class
        {
            if (block == null) return null;
            IntPtr h = *(IntPtr*)block;
            return h == IntPtr.Zero ? null : GCHandle.FromIntPtr(h).Target as T;
        }

        internal static T Of<T>(IntPtr h) where T : class => h == IntPtr.Zero ? null : GCHandle.FromIntPtr(h).Target as T;

        internal static void Release(void* block)
        {
            if (block == null) return;
            IntPtr h = *(IntPtr*)block;
            if (h != IntPtr.Zero) GCHandle.FromIntPtr(h).Free();
            *(IntPtr*)block = IntPtr.Zero;
        }

        /// <summary>Releases the block's handle and frees the block.</summary>
        internal static void Drop(void* block) { Release(block); Free(block); }

        internal static XPixelType TypeOf(int depth, int channels)
        {
            switch (depth * 10 + channels)
            {
                case 81: return XPixelType.XPT_MONO8;
                case 161: return XPixelType.XPT_MONO16;
                case 321: return XPixelType.XPT_MONOF;
                case 641: return XPixelType.XPT_MONOD;
                case 83: return XPixelType.XPT_RGB8;
                case 163: return XPixelType.XPT_RGB16;
                case 84: return XPixelType.XPT_RGBA8;
                case 164: return XPixelType.XPT_RGBA16;
                default: return XPixelType.XPT_NONE;
            }
        }

        /// <summary>Storage depth in bits and channel count of a pixel type.</summary>
        internal static void Layout(XPixelType t, out int depth, out int channels)
        {
            switch (t)
            {
                case XPixelType.XPT_RGB8: depth = 8; channels = 3; break;
                case XPixelType.XPT_RGBA8: depth = 8; channels = 4; break;
                case XPixelType.XPT_RGB12: case XPixelType.XPT_RGB14: case XPixelType.XPT_RGB16: depth = 16; channels = 3; break;
                case XPixelType.XPT_RGBA16: depth = 16; channels = 4; break;
                case XPixelType.XPT_MONOF: depth = 32; channels = 1; break;
                case XPixelType.XPT_MONOD: depth = 64; channels = 1; break;
                case XPixelType.XPT_MONO8: case XPixelType.XPT_BAYERGR8: case XPixelType.XPT_BAYERRG8:
                case XPixelType.XPT_BAYERGB8: case XPixelType.XPT_BAYERBG8: depth = 8; channels = 1; break;
                default: depth = 16; channels = 1; break;
            }
        }

        /// <summary>Largest value a pixel of this type holds (12- and 14-bit data sit in 16-bit storage).</summary>
        internal static double MaxValue(XImage* img)
        {
            switch ((XPixelType)img->PixelType)
            {
                case XPixelType.XPT_MONO12: case XPixelType.XPT_RGB12: case XPixelType.XPT_MONO12PACKED: return 4095;
                case XPixelType.XPT_MONO14: case XPixelType.XPT_RGB14: return 16383;
                case XPixelType.XPT_MONOF: case XPixelType.XPT_MONOD: return 1;
                default: return img->Depth == 8 ? 255 : 65535;
            }
        }

        internal static XImage* Create(int width, int height, XPixelType type)
        {
            Layout(type, out int depth, out int channels);
            var img = (XImage*)Alloc((ulong)sizeof(XImage));
            int stride = (width * channels * depth / 8 + 3) & ~3;
            Init(img, (byte*)Alloc((ulong)(stride * height)), width, height, depth, channels, stride, type);
            img->OwnsData = 1;
            return img;
        }

        internal static void Init(XImage* img, byte* data, int width, int height, int depth, int channels, int stride, XPixelType type)
        {
            img->PixelType = (int)type;
            img->Width = width;
            img->Height = height;
            img->Depth = depth;
            img->Channels = channels;
            img->Stride = stride;
            img->Data = data;
            img->Right = width;
            img->MaxWidth = width;
        }

        /// <summary>Deep copy of the header and pixels into an existing header block.</summary>
        internal static void CopyInto(XImage* dst, XImage* src)
        {
            *dst = *src;
            ulong bytes = (ulong)(src->Stride * src->Height);
            dst->Data = (byte*)Alloc(bytes);
            Buffer.MemoryCopy(src->Data, dst->Data, bytes, bytes);
            dst->OwnsData = 1;
        }

        internal static XImage* Clone(XImage* src)
        {
            var img = (XImage*)Alloc((ulong)sizeof(XImage));
            CopyInto(img, src);
            return img;
        }

        internal static void FreeData(XImage* img)
        {
            if (img != null && img->OwnsData != 0) Free(img->Data);
            if (img != null) { img->Data = null; img->OwnsData = 0; }
        }

        internal static void Destroy(XImage* img)
        {
            FreeData(img);
            Free(img);
        }

        internal static double Get(XImage* img, int x, int y, int c)
        {
            byte* row = img->Data + (long)y * img->Stride;
            int i = x * img->Channels + c;
            switch (img->Depth)
            {
                case 8: return row[i];
                case 16: return ((ushort*)row)[i];
                case 32: return ((float*)row)[i];
                default: return ((double*)row)[i];
            }
        }

        internal static void Set(XImage* img, int x, int y, int c, double v)
        {
            byte* row = img->Data + (long)y * img->Stride;
            int i = x * img->Channels + c;
            switch (img->Depth)
            {
                case 8: row[i] = (byte)Math.Max(0, Math.Min(255, Math.Round(v))); break;
                case 16: ((ushort*)row)[i] = (ushort)Math.Max(0, Math.Min(65535, Math.Round(v))); break;
                case 32: ((float*)row)[i] = (float)v; break;
                default: ((double*)row)[i] = v; break;
            }
        }

        /// <summary>Grey value of a pixel: the value of a mono image, the luminance of a colour one.</summary>
        internal static double Grey(XImage* img, int x, int y)
            => img->Channels < 3 ? Get(img, x, y, 0) : 0.114 * Get(img, x, y, 0) + 0.587 * Get(img, x, y, 1) + 0.299 * Get(img, x, y, 2);

        /// <summary>The image as one grey plane, row by row.</summary>
        internal static double[] Plane(XImage* img)
        {
            var plane = new double[img->Width * img->Height];
            for (int y = 0; y < img->Height; y++)
                for (int x = 0; x < img->Width; x++)
                    plane[y * img->Width + x] = Grey(img, x, y);
            return plane;
        }

        /// <summary>
        /// Copies pixels between images of the same size and any pixel types: mono to colour repeats
        /// the value, colour to mono takes the luminance, and values are rescaled between the types'
        /// ranges (float and double images are taken as 0..1).
        /// </summary>
        internal static void Convert(XImage* src, XImage* dst)
        {
            double scale = MaxValue(dst) / MaxValue(src);
            for (int y = 0; y < Math.Min(src->Height, dst->Height); y++)
                for (int x = 0; x < Math.Min(src->Width, dst->Width); x++)
                {
                    if (dst->Channels == 1 || src->Channels == 1)
                    {
                        double g = Grey(src, x, y) * scale;
                        for (int c = 0; c < Math.Min(dst->Channels, 3); c++) Set(dst, x, y, c, g);
                    }
                    else
                        for (int c = 0; c < 3; c++) Set(dst, x, y, c, Get(src, x, y, c) * scale);
                    if (dst->Channels == 4) Set(dst, x, y, 3, MaxValue(dst));
                }
        }

        /// <summary>Grey 8-bit pixels of a picture, by luminance.</summary>
        internal static byte[] GreyPixels(Bitmap picture)
        {
            int w = picture.Width, h = picture.Height;
            var pixels = new byte[w * h];
            using (var rgb = new Bitmap(w, h, PixelFormat.Format24bppRgb))
            {
                using (var g = Graphics.FromImage(rgb)) g.DrawImage(picture, 0, 0, w, h);
                BitmapData data = rgb.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                for (int y = 0; y < h; y++)
                {
                    byte* row = (byte*)data.Scan0 + (long)y * data.Stride;
                    for (int x = 0; x < w; x++)
                        pixels[y * w + x] = (byte)Math.Round(0.114 * row[3 * x] + 0.587 * row[3 * x + 1] + 0.299 * row[3 * x + 2]);
                }
                rgb.UnlockBits(data);
            }
            return pixels;
        }
    }
}
