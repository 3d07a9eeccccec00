using System.Drawing;
using WeldSDK;
using LorlaviaCommon;
using BrataLix;
namespace BrataLix
{
    class Image2Image
    {
        /// <summary>
        /// The returned pointer belongs to the temporary MImageInfo, which is disposed when the
        /// using block ends.
        /// </summary>
        public static unsafe XImage* XImageFromBitmap(Bitmap image)
        {
            MImageInfo mImageSrc = null;
            XImage* result;
            using (mImageSrc = new MImageInfo(image))
            {
                result = mImageSrc.GetXImage();
            }
            return result;
        }
    }
}
