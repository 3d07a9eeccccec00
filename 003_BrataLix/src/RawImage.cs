using LorlaviaCommon;

namespace BrataLix
{
    /// <summary>An image as the camera delivers it, with the columns that hold valid pixels.</summary>
    public unsafe class RawImage : MImageInfo
    {
        /// <summary>Shallow wraps the native image, which stays its owner's; Deep makes an owned copy.</summary>
        public enum PixelCopyMode
        {
            Shallow,
            Deep,
        }

        public RawImage(XImage* image, PixelCopyMode mode) : base(image, mode == PixelCopyMode.Deep)
        {
        }

        public override MImageType ImageType => MImageType.RawImage;

        public override int ImageLeft
        {
            get { return GetXImage()->Left; }
            set { GetXImage()->Left = value; }
        }

        public override int ImageRight
        {
            get { return GetXImage()->Right; }
            set { GetXImage()->Right = value; }
        }
    }
}
