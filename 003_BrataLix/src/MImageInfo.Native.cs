using System;
using System.Drawing;
using System.Drawing.Imaging;
using LorlaviaCommon;
using static BrataLix.NativeMethods;

namespace BrataLix
{
    public partial class MImageInfo
    {
        private bool _shallow;

        /// <summary>Wraps a bitmap's pixels (8-bit grey, 24-bit or 32-bit colour) while it stays locked; Dispose unlocks it.</summary>
        public MImageInfo(Bitmap image)
        {
            Init();
            Lock(image);
        }

        /// <summary>Wraps a native image (shallow, not owned) or copies it (deep, owned).</summary>
        protected unsafe MImageInfo(XImage* image, bool deep)
        {
            Init();
            if (deep)
                _xImage = (XImage*)ConstructRawImage((XImageLib.CRawImage*)@new(88UL), image);
            else
            {
                _xImage = image;
                _shallow = true;
            }
        }

        /// <summary>
        /// A bitmap still locked is left alone here: it may have been finalized already.
        /// </summary>
        ~MImageInfo()
        {
            _isLocked = false;
            Dispose(false);
        }

        /// <summary>Locks the bitmap's pixels and makes this image a view of them.</summary>
        public unsafe void Lock(Bitmap image)
        {
            int channels = GetColorDepth(image) / 8;
            if (channels == 0) throw new ArgumentException("Unsupported pixel format " + image.PixelFormat, nameof(image));
            _bmpData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadWrite, image.PixelFormat);
            _lockedImage = image;
            _isLocked = true;
            _xImage = CreateXImage((sbyte*)_bmpData.Scan0, image.Width, image.Height, 8, channels, false);
        }

        /// <summary>Writes the pixels back into the locked bitmap and releases it.</summary>
        public void Unlock()
        {
            if (!_isLocked) return;
            _lockedImage.UnlockBits(_bmpData);
            _isLocked = false;
            _lockedImage = null;
            _bmpData = null;
        }

        /// <summary>A new bitmap of the image: 8-bit grey for mono images, 24-bit colour otherwise.</summary>
        public unsafe Bitmap ToBitmap() => Image2Image.BitmapFromXImage(_xImage);

        private unsafe void ReleaseNative()
        {
            Unlock();
            if (_xImage != null && !_shallow) DestroyXImage(_xImage);
            _xImage = null;
        }

        public unsafe int Width => _xImage->Width;

        public unsafe int Height => _xImage->Height;

        public unsafe int MaxImageWidth => _xImage->MaxWidth;

        public unsafe int Reserved => (int)_xImage->Reserved;
    }
}
