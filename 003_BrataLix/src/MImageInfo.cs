/*
 * Wraps a native XImage so it can be handed to code that takes IImageInfo, and builds GDI+ bitmaps
 * sized for such images. Some constructors build a new 88-byte raw image from an existing image;
 * others ask CreateXImage for a blank image or one over pixel data the caller supplies. Each
 * constructor then calls Init to clear the bitmap-lock state. Pixel type and bit depth are both
 * read from the first int of the native image, and Dispose hands the pointer to ReleaseNative.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using LorlaviaCommon;
using XImageLib;
using static BrataLix.NativeMethods;
namespace BrataLix
{
    public partial class MImageInfo : IImageInfo, IDisposable
    {
        /// <summary>
        /// Native image for the life of this object; every constructor sets it, and GetXImage
        /// returns it unchanged.
        /// </summary>
        private unsafe LorlaviaCommon.XImage* _xImage;
        private BitmapData _bmpData;
        private Bitmap _lockedImage;
        /// <summary>
        /// Lock state cleared by Init, with _lockedImage and _bmpData starting out null.
        /// </summary>
        private bool _isLocked;
        public unsafe MImageInfo(MImageInfo mImageInfo)
        {
            XImage* pIn = mImageInfo._xImage;
            // Raw native memory in which ConstructRawImage builds an image from pIn, so _xImage
            // points at a different object from the source's pointer.
            XImageLib.CRawImage* rawImage = (XImageLib.CRawImage*)@new(88UL);

            bool success = false;
            try
            {
                XImageLib.CRawImage* ptr = ((rawImage != null) ? ConstructRawImage(rawImage, pIn) : null);
                // success becomes true only once construction returns; if ConstructRawImage
                // throws, the finally block deletes the 88 bytes so nothing leaks.
                success = true;
                _xImage = (LorlaviaCommon.XImage*)ptr;
                Init();
            }
            finally
            {
                if (!success)
                    delete((void*)rawImage, 88UL);
            }
        }
        public unsafe MImageInfo(LorlaviaCommon.XImage* src)
        {
            XImageLib.CRawImage* rawImage = (XImageLib.CRawImage*)@new(88UL);

            bool success = false;
            try
            {
                // Same allocate-then-construct pattern as the copy constructor, with src as the
                // image to build from.
                XImageLib.CRawImage* ptr = ((rawImage != null) ? ConstructRawImage(rawImage, src) : null);
                success = true;
                _xImage = (LorlaviaCommon.XImage*)ptr;
                Init();
            }
            finally
            {
                if (!success)
                    delete((void*)rawImage, 88UL);
            }
        }
        public unsafe MImageInfo(int width, int height, int depth, int channels)
        {
            // Asks the native side for a new image of the given width, height, depth and channel
            // count.
            _xImage = CreateXImage(width, height, depth, channels);
            Init();
        }
        public unsafe MImageInfo(sbyte* data, int width, int height, int depth, int channels)
        {
            _xImage = CreateXImage(data, width, height, depth, channels, false);
            Init();
        }
        public unsafe MImageInfo(IntPtr data, int width, int height, int depth, int channels)
        {
            // Converts the IntPtr to a pointer and otherwise matches the sbyte* constructor.
            _xImage = CreateXImage((sbyte*)data.ToPointer(), width, height, depth, channels, false);
            Init();
        }
        protected void Init()
        {
            _isLocked = false;
            _lockedImage = null;
            _bmpData = null;
        }
        /// <summary>
        /// Maps the bitmap's pixel format to bits per pixel: 24 for 24bpp RGB, 32 for 32bpp ARGB, 8
        /// for 8bpp indexed, and 0 for any other format. The nested switches behave as one switch.
        /// </summary>
        public int GetColorDepth(Bitmap inImage)
        {
            PixelFormat pixelFormat = inImage.PixelFormat;
            switch (pixelFormat)
            {
                case PixelFormat.Format24bppRgb:
                    return 24;
                default:
                    switch (pixelFormat)
                    {
                        case PixelFormat.Format32bppArgb:
                            return 32;
                        default:
                            switch (pixelFormat)
                            {
                                case PixelFormat.Format8bppIndexed:
                                    return 8;
                            }
                            return 0;
                    }
            }
        }
        public static Bitmap CreateColorBitmap(int width, int height)
        {
            // 24bpp RGB gives three 8-bit channels and needs no palette.
            return new Bitmap(width, height, PixelFormat.Format24bppRgb);
        }
        public static Bitmap CreateGrayscaleBitmap(int width, int height)
        {
            int colorVal;
            // An 8bpp indexed bitmap shows colour through its palette, so each index n is set to
            // grey (n, n, n); a pixel value of 200 then displays as RGB 200,200,200.
            Bitmap image = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            ColorPalette grayscalePalette = image.Palette;
            for (colorVal = 0; colorVal < grayscalePalette.Entries.Length; colorVal++)
            {
                Color gray = Color.FromArgb(colorVal, colorVal, colorVal);
                grayscalePalette.Entries[colorVal] = gray;
            }
            // The Palette getter returns a copy, so the edited palette has to be assigned back for
            // the change to take effect.
            image.Palette = grayscalePalette;
            return image;
        }
        public unsafe LorlaviaCommon.XImage* GetXImage()
        {
            return _xImage;
        }
        public unsafe void* GetXImagePtr()
        {
            return (void*)_xImage;
        }
        public virtual unsafe void* GetIplImagePtr()
        {
            // This class has no IplImage form and returns null; the method is virtual so a derived
            // class can supply one.
            return null;
        }
        protected unsafe int GetBitsPerPixel()
        {
            MPixelType pixelType;
            // The first int of the native image is a one-based format code: code 1 gives case 0
            // (Mono8), and code 23 gives case 22 (BayerRG12). Codes 21, 22 and any code outside
            // 1..23 give Unknown. This table must stay identical to the one in PixelType.
            switch (*((int*)_xImage) - 1)
            {
                case 0:
                    pixelType = MPixelType.Mono8;
                    break;

                case 1:
                    pixelType = MPixelType.Mono12Packed;
                    break;

                case 2:
                    pixelType = MPixelType.BayerGR8;
                    break;

                case 3:
                    pixelType = MPixelType.BayerRG8;
                    break;

                case 4:
                    pixelType = MPixelType.BayerGB8;
                    break;

                case 5:
                    pixelType = MPixelType.BayerBG8;
                    break;

                case 6:
                    pixelType = MPixelType.BayerRG12Packed;
                    break;

                case 7:
                    pixelType = MPixelType.BayerGR16;
                    break;

                case 8:
                    pixelType = MPixelType.BayerRG16;
                    break;

                case 9:
                    pixelType = MPixelType.Mono16;
                    break;

                case 10:
                    pixelType = MPixelType.RGB8;
                    break;

                case 11:
                    pixelType = MPixelType.RGB16;
                    break;

                case 12:
                    pixelType = MPixelType.RGBA8;
                    break;

                case 13:
                    pixelType = MPixelType.RGBA16;
                    break;

                case 14:
                    pixelType = MPixelType.Mono14;
                    break;

                case 15:
                    pixelType = MPixelType.RGB14;
                    break;

                case 16:
                    pixelType = MPixelType.Mono12;
                    break;

                case 17:
                    pixelType = MPixelType.RGB12;
                    break;

                case 18:
                    pixelType = MPixelType.MonoSF;
                    break;

                case 19:
                    pixelType = MPixelType.MonoDF;
                    break;

                case 20:
                case 21:
                    pixelType = MPixelType.Unknown;
                    break;

                case 22:
                    pixelType = MPixelType.BayerRG12;
                    break;

                default:
                    pixelType = MPixelType.Unknown;
                    break;
            }

            // The result is bits per channel sample, not per pixel, so RGB8 and RGBA8 give 8.
            // Packed 12-bit types and the 12-, 14- and 16-bit types give 16, and MonoSF, MonoDF
            // and Unknown give 0. For example, code 2 gives case 1, Mono12Packed, and so 16.
            switch (pixelType)
            {
                case MPixelType.Mono8:
                case MPixelType.BayerGR8:
                case MPixelType.BayerRG8:
                case MPixelType.BayerGB8:
                case MPixelType.BayerBG8:
                case MPixelType.RGB8:
                case MPixelType.RGBA8:
                    return 8;

                case MPixelType.Mono12Packed:
                case MPixelType.BayerRG12Packed:
                case MPixelType.BayerGR16:
                case MPixelType.BayerRG16:
                case MPixelType.Mono16:
                case MPixelType.RGB16:
                case MPixelType.RGBA16:
                case MPixelType.Mono14:
                case MPixelType.Mono12:
                case MPixelType.RGB14:
                case MPixelType.RGB12:
                case MPixelType.BayerRG12:
                    return 16;

                case MPixelType.MonoSF:
                case MPixelType.MonoDF:
                    return 0;

                default:
                    return 0;
            }
        }
        public Bitmap LockedImage
        {
            get {
                return _lockedImage;
            }
        }
        public BitmapData BmpData
        {
            get {
                return _bmpData;
            }
            set {
                _bmpData = value;
            }
        }
        /// <summary>
        /// Virtual so a derived image type can report its own depth; here it is the per-channel
        /// figure from GetBitsPerPixel.
        /// </summary>
        public virtual int BitsPerPixel
        {
            get {
                return GetBitsPerPixel();
            }
        }
        public virtual int ImageLeft
        {
            get {
                return 0;
            }
            set {
                // No left edge. Do nothing.
            }
        }
        /// <summary>
        /// The right edge is the image Width, so the image always spans 0 to Width; assignments are
        /// ignored.
        /// </summary>
        public virtual int ImageRight
        {
            get {
                return Width;
            }
            set {
            }
        }
        /// <summary>
        /// Identifies this object as the plain MImageInfo kind; derived classes can override it.
        /// </summary>
        public virtual MImageType ImageType
        {
            get {
                return MImageType.MImageInfo;
            }
        }
        /// <summary>
        /// Uses the same one-based code table as GetBitsPerPixel but returns the pixel type itself;
        /// for example, code 10 gives case 9, Mono16.
        /// </summary>
        public virtual unsafe MPixelType PixelType
        {
            get {
                switch (*((int*)_xImage) - 1)
                {
                    case 0:
                        return MPixelType.Mono8;

                    case 1:
                        return MPixelType.Mono12Packed;

                    case 2:
                        return MPixelType.BayerGR8;

                    case 3:
                        return MPixelType.BayerRG8;

                    case 4:
                        return MPixelType.BayerGB8;

                    case 5:
                        return MPixelType.BayerBG8;

                    case 6:
                        return MPixelType.BayerRG12Packed;

                    case 7:
                        return MPixelType.BayerGR16;

                    case 8:
                        return MPixelType.BayerRG16;

                    case 9:
                        return MPixelType.Mono16;

                    case 10:
                        return MPixelType.RGB8;

                    case 11:
                        return MPixelType.RGB16;

                    case 12:
                        return MPixelType.RGBA8;

                    case 13:
                        return MPixelType.RGBA16;

                    case 14:
                        return MPixelType.Mono14;

                    case 15:
                        return MPixelType.RGB14;

                    case 16:
                        return MPixelType.Mono12;

                    case 17:
                        return MPixelType.RGB12;

                    case 18:
                        return MPixelType.MonoSF;

                    case 19:
                        return MPixelType.MonoDF;

                    case 20:
                    case 21:
                        return MPixelType.Unknown;

                    case 22:
                        return MPixelType.BayerRG12;

                    default:
                        return MPixelType.Unknown;
                }
            }
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // ReleaseNative runs whatever the value of disposing.
            ReleaseNative();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
