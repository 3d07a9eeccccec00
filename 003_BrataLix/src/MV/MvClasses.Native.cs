using System.Drawing;

namespace BrataLix.MV
{
    public partial class MBlob
    {
        /// <summary>Sets the measures; the bounding box is a Rectangle over the inclusive pixel bounds (the equivalent diameter has no field).</summary>
        public void Set(int label, double area, double moment1x, double moment1y, double moment2x, double moment2y, double momentxy, double perimeter, double formFactor, double orientation, double eccentricity, double eulerNumber, int holeCount, bool touchesBorder, double feretDiameter0, double feretDiameter90, double grayMass, double grayMean, double compactness, double equivDiameter, int bbLeft, int bbRight, int bbTop, int bbBottom)
        {
            _label = label;
            _area = (int)area;
            _moment1x = moment1x;
            _moment1y = moment1y;
            _moment2x = moment2x;
            _moment2y = moment2y;
            _momentxy = momentxy;
            _perimeter = perimeter;
            _formFactor = formFactor;
            _orientation = orientation;
            _eccentricity = eccentricity;
            _eulerNumber = eulerNumber;
            _holeCount = holeCount;
            _touchesBorder = touchesBorder;
            _feretDiameter0 = feretDiameter0;
            _feretDiameter90 = feretDiameter90;
            _grayMass = grayMass;
            _grayMean = grayMean;
            _compactness = compactness;
            _bb = Rectangle.FromLTRB(bbLeft, bbTop, bbRight + 1, bbBottom + 1);
        }

        /// <summary>Copies a native blob's measures; the native blob carries no mask or contour images to copy.</summary>
        public unsafe void Set(LorlaviaCommon.XBlob* blob, bool copyImages)
        {
            Set(blob->Label, blob->Area, blob->Moment1X, blob->Moment1Y, blob->Moment2X, blob->Moment2Y, blob->MomentXY, blob->Perimeter,
                blob->FormFactor, blob->Orientation, blob->Eccentricity, blob->EulerNumber, blob->HoleCount, blob->TouchesBorder,
                blob->FeretDiameter0, blob->FeretDiameter90, blob->GrayMass, blob->GrayMean, blob->Compactness, blob->EquivDiameter,
                blob->BBLeft, blob->BBRight, blob->BBTop, blob->BBBottom);
        }
    }

    public partial class MTransform
    {
        /// <summary>
        /// Colours the grey levels between the thresholds (black, red, yellow, white) into result, a
        /// new 24-bit bitmap when null, with only the enabled channels; the ramp becomes the palette
        /// that ExtractPalette draws.
        /// </summary>
        public unsafe Bitmap PseudoColor(Bitmap Image, Bitmap result, int lowerThreshold, int higherThreshold, bool enableRed, bool enableGreen, bool enableBlue)
        {
            result = result ?? MImageInfo.CreateColorBitmap(Image.Width, Image.Height);
            using (var input = new MImageInfo(Image))
            using (var output = new MImageInfo(result))
                global::Module1.jvc(_pt, input.GetXImage(), output.GetXImage(), lowerThreshold, higherThreshold, enableRed, enableGreen, enableBlue);
            return result;
        }
    }
}
