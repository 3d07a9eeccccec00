/*
 * Wraps a natively allocated image-transform object in a managed IDisposable so bitmaps can be
 * passed to native routines through it. The constructor allocates and builds the native object and
 * stores it in _pt. CleanUp releases it and nulls the pointer, and both Dispose paths route there.
 * The conversion methods wrap the input and output bitmaps in MImageInfo, hand their native images
 * to Module1 along with _pt, and then dispose the wrappers.
 */
using System;
using System.Drawing;

namespace BrataLix.MV
{
    public partial class MTransform : IDisposable
    {
        /// <summary>
        /// Pointer to the native object this instance owns. It is null when allocation returned
        /// null or after CleanUp; ExtractPalette checks for that before use.
        /// </summary>
        unsafe private XImageSDKLib.CImageTransform* _pt;

        public unsafe MTransform()
        {
            unsafe
            {
                // The same byte count is passed to delete here on failure and again in CleanUp, so
                // all three places must stay in step.
                XImageSDKLib.CImageTransform* memory = (XImageSDKLib.CImageTransform*)global::Module1.@new(1024ul);
                bool constructed = false;
                XImageSDKLib.CImageTransform* transform;
                // If the call on the raw memory throws, constructed stays false and the finally
                // block frees the memory so it is not leaked; on success the memory passes to _pt.
                try
                {
                    // A null allocation skips the call and leaves the transform, and therefore
                    // _pt, null.
                    transform = memory != null ? global::Module1.juz(memory) : null;
                    constructed = true;
                }
                finally
                {
                    if (!constructed)
                        global::Module1.delete((void*)memory, 1024ul);
                }
                _pt = transform;
            }
        }
        private unsafe void CleanUp()
        {
            unsafe
            {
                XImageSDKLib.CImageTransform* pt = _pt;
                if (pt != null)
                {
                    // Module1.jva runs on the object before its memory is freed, and the pointer
                    // is then nulled so a repeated Dispose does nothing.
                    global::Module1.jva(pt);
                    global::Module1.delete((void*)pt, 1024ul);

                    _pt = null;
                }
            }
        }

        public unsafe Bitmap ConvertToGray(Bitmap Image)
        {
            unsafe
            {
                Bitmap result;
                MImageInfo iiImage, input;
                // The output is a new grayscale bitmap with the input's width and height; it is
                // created here and returned, so the caller owns it.
                result = MImageInfo.CreateGrayscaleBitmap(Image.Width, Image.Height);
                input = new MImageInfo(Image);
                iiImage = new MImageInfo(result);

                global::Module1.jvb(_pt, input.GetXImage(), iiImage.GetXImage());
                // Only the MImageInfo wrappers are disposed here; the result bitmap is returned to
                // the caller.
                if (input != null)
                    input.Dispose();
                if (iiImage != null)
                    iiImage.Dispose();

                return result;
            }
        }

        // The Bitmap will get disposed, so it must not be in a using clause
        public Bitmap PseudoColor(Bitmap Image, int lowerThreshold, int higherThreshold, bool enableRed, bool enableGreen, bool enableBlue)
        {
            // Forwards to the fuller overload with null as the second argument.
            return PseudoColor(Image, null, lowerThreshold, higherThreshold, enableRed, enableGreen, enableBlue);
        }


        /// <summary>
        /// The requested image will get disposed, so it must not be in a using clause
        /// </summary>
        public unsafe Bitmap ExtractPalette(Bitmap Image)
        {
            unsafe
            {
                // With no native object, the input is returned untouched.
                if (_pt != null)
                {
                    MImageInfo imageOut = new MImageInfo(Image);
                    global::Module1.jvd(_pt, imageOut.GetXImage());
                    if (imageOut != null)
                        imageOut.Dispose();
                    
                }
            }
            // The same Bitmap instance that was passed in is returned, not a copy.
            return Image;
        }


        /// <summary>
        /// The native object is released whatever disposing says, since it is not managed memory.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            CleanUp();
        }
        #region Members

        public void Dispose()
        {
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
