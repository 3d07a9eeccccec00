using System.Drawing;
using WeldSDK;
using LorlaviaCommon;
using BrataLix;
using static BrataLix.NativeMethods;
namespace BrataLix
{
    class Image2Image
    {
        /// <summary>
        /// The returned image is a copy that the caller owns; the temporary MImageInfo over the
        /// bitmap is disposed when the using block ends.
        /// </summary>
        public static unsafe XImage* XImageFromBitmap(Bitmap image)
        {
            MImageInfo mImageSrc = null;
            XImage* result;
            using (mImageSrc = new MImageInfo(image))
            {
                result = (XImage*)ConstructRawImage((XImageLib.CRawImage*)@new(88UL), mImageSrc.GetXImage());
            }
            return result;
        }

        /// <summary>
        /// A new bitmap of the image: 8-bit grey for one channel, 24-bit colour otherwise; values
        /// are scaled from the image's range to 8 bits. Null gives null.
        /// </summary>
        public static unsafe Bitmap BitmapFromXImage(XImage* image)
        {
            if (image == null)
                return null;
            Bitmap result;
            using (var source = new RawImage(image, RawImage.PixelCopyMode.Shallow))
            {
                result = ImageUtility.GetNumChannels(source.PixelType) == 1
                    ? MImageInfo.CreateGrayscaleBitmap(source.Width, source.Height)
                    : MImageInfo.CreateColorBitmap(source.Width, source.Height);
            }
            using (var destination = new MImageInfo(result))
                ConvertXImage(image, destination.GetXImage());
            return result;
        }
    }
}
