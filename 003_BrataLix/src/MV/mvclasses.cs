/*
 * Wraps native machine vision results and blob data for managed callers. MBlob holds one blob's
 * measurements plus optional mask and contour bitmaps, and it disposes those bitmaps and a
 * disposable bounding box whenever it is cleared, disposed or finalized. Each results class casts
 * the inherited _mvResults pointer to its own native results type on every access and forwards the
 * call. When that pointer is null, most accessors return null, 0 or 0.0, but the pattern match and
 * template match properties throw NullReferenceException. Every Dispose override shown ends by
 * calling MVResults.Dispose, some after first running a class-specific _clearTransient step.
 */
using System;

using System.Drawing;

#pragma warning disable 1591
 
namespace BrataLix.MV
{
    /// <summary>
    ///  Represents a wrapped machine vision blob.
    /// </summary>
    public partial class MBlob : IDisposable
    {
        /// <summary>
        /// Clear sets this to -1, so -1 is what a default-constructed or cleared blob reports.
        /// </summary>
        private int _label;
        private int _area;
        private double _moment1x;
        private double _moment1y;
        private double _moment2x;
        private double _moment2y;
        private double _momentxy;
        private double _perimeter;
        private double _formFactor;
        /// <summary>
        /// Typed as ValueType, so any struct assigned here is stored boxed; Clear disposes the box
        /// only when the boxed type implements IDisposable.
        /// </summary>
        private ValueType _bb;
        private double _orientation;
        private double _eccentricity;
        private double _eulerNumber;
        private int _holeCount;
        private bool _touchesBorder;
        private double _feretDiameter0;
        private double _feretDiameter90;
        private double _grayMass;
        private double _grayMean;
        private double _compactness;
        /// <summary>
        /// The blob owns whatever bitmap is stored here: Clear, Dispose and the finalizer all
        /// dispose it, so one Bitmap must not be shared with other owners.
        /// </summary>
        private Bitmap _blobMaskImage;
        private Bitmap _blobContourImage;
        /// <summary>
        /// Clear never touches this array; only the parameterless constructor sets it to null.
        /// </summary>
        private Point[] contourPoints;

        /// <summary>
        /// Forwards all values, including the four bounding box edges, to the multi-argument Set
        /// overload in one call, so this constructor and that Set stay in step.
        /// </summary>
        public MBlob(int label, double area, double moment1x, double moment1y, double moment2x, double moment2y, double momentxy, double perimeter, double formFactor, double orientation, double eccentricity, double eulerNumber, int holeCount, bool touchesBorder, double feretDiameter0, double feretDiameter90, double grayMass, double grayMean, double compactness, double equivDiameter, int bbLeft, int bbRight, int bbTop, int bbBottom)
        {
            Set(label, area, moment1x, moment1y, moment2x, moment2y, momentxy, perimeter, formFactor, orientation, eccentricity, eulerNumber, holeCount, touchesBorder, feretDiameter0, feretDiameter90, grayMass, grayMean, compactness, equivDiameter, bbLeft, bbRight, bbTop, bbBottom);
        }

        /// <summary>
        /// Takes a raw native blob pointer and passes it to the two-argument Set with false, the
        /// same path Set(XBlob*) uses.
        /// </summary>
        unsafe public MBlob(LorlaviaCommon.XBlob* blob)
        {
            _blobMaskImage = null;
            _blobContourImage = null;
            Set(blob, false);
        }

        /// <summary>
        /// After Clear, a new blob reports Label -1 and Area 0 and holds no bounding box or
        /// bitmaps.
        /// </summary>
        public MBlob()
        {
            _blobMaskImage = null;
            _blobContourImage = null;
            contourPoints = null;
            Clear();
        }

        /// <summary>
        /// Runs Dispose(false), which still runs Clear, so stored bitmaps are disposed on the
        /// finalizer thread if the owner never called Dispose.
        /// </summary>
        ~MBlob()
        {
            Dispose(false);
        }

        /// <summary>
        /// Resets only label, area, bounding box and the two bitmaps; moments, perimeter,
        /// diameters, gray values, flags and ContourPoints keep their earlier values.
        /// </summary>
        public void Clear()
        {
            _label = -1;
            _area = 0;

            // The 'as IDisposable' cast succeeds only for a boxed struct that implements
            // IDisposable; either way the reference is dropped afterwards so a second Clear does
            // nothing more.
            if (_bb != null)
            {
                var id = _bb as IDisposable;
                if (id != null)
                {
                    id.Dispose();
                }
                _bb = null;
            }

            // Nulling each bitmap after disposing it keeps a later Clear or Dispose from disposing
            // the same Bitmap twice.
            if (_blobMaskImage != null)
            {
                _blobMaskImage.Dispose();
                _blobMaskImage = null;
            }

            if (_blobContourImage != null)
            {
                _blobContourImage.Dispose();
                _blobContourImage = null;
            }
        }

        /// <summary>
        /// Single-argument form for callers; it always passes false as the second argument.
        /// </summary>
        unsafe public void Set(LorlaviaCommon.XBlob* blob)
        {
            Set(blob, false);
        }

        public int Label
        {
            get { return _label; }
            set { _label = value; }
        }

        public int Area
        {
            get { return _area; }
            set { _area = value; }
        }

        /// <summary>
        /// Cx and Cy read and write the first-order moment fields directly; there is no separate
        /// centroid storage.
        /// </summary>
        public double Cx
        {
            get { return _moment1x; }
            set { _moment1x = value; }
        }

        public double Cy
        {
            get { return _moment1y; }
            set { _moment1y = value; }
        }

        public double Moment2x
        {
            get { return _moment2x; }
            set { _moment2x = value; }
        }

        public double Moment2y
        {
            get { return _moment2y; }
            set { _moment2y = value; }
        }

        public double Momentxy
        {
            get { return _momentxy; }
            set { _momentxy = value; }
        }

        public double Perimeter
        {
            get { return _perimeter; }
            set { _perimeter = value; }
        }

        public double FormFactor
        {
            get { return _formFactor; }
            set { _formFactor = value; }
        }

        public double Compactness
        {
            get { return _compactness; }
            set { _compactness = value; }
        }

        public double Orientation
        {
            get { return _orientation; }
            set { _orientation = value; }
        }

        public double Eccentricity
        {
            get { return _eccentricity; }
            set { _eccentricity = value; }
        }

        public double EulerNumber
        {
            get { return _eulerNumber; }
            set { _eulerNumber = value; }
        }

        public int HoleCount
        {
            get { return _holeCount; }
            set { _holeCount = value; }
        }

        public bool TouchesBorder
        {
            get { return _touchesBorder; }
            set { _touchesBorder = value; }
        }

        public double FeretDiameter0
        {
            get { return _feretDiameter0; }
            set { _feretDiameter0 = value; }
        }

        public double FeretDiameter90
        {
            get { return _feretDiameter90; }
            set { _feretDiameter90 = value; }
        }

        public double GrayMass
        {
            get { return _grayMass; }
            set { _grayMass = value; }
        }

        public double GrayMean
        {
            get { return _grayMean; }
            set { _grayMean = value; }
        }

        /// <summary>
        /// Assigning a struct here boxes it; the setter does not dispose a previously stored value,
        /// while Clear does.
        /// </summary>
        public ValueType BoundingBox
        {
            get { return _bb; }
            set { _bb = value; }
        }

        /// <summary>
        /// The setter only stores the reference and does not dispose the bitmap it replaces; Clear
        /// and Dispose dispose whichever bitmap is stored at that time.
        /// </summary>
        public Bitmap Mask
        {
            get { return _blobMaskImage; }
            set { _blobMaskImage = value; }
        }

        public Bitmap Contour
        {
            get { return _blobContourImage; }
            set { _blobContourImage = value; }
        }

        /// <summary>
        /// The array is stored and returned by reference, so changes a caller makes to its elements
        /// show through this blob.
        /// </summary>
        public Point[] ContourPoints
        {
            get { return contourPoints; }
            set { contourPoints = value; }
        }

        #region IDisposable Members

        /// <summary>
        /// The disposing flag is not consulted: both the Dispose() path and the finalizer path run
        /// the same Clear.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Clear();
        }

        /// <summary>
        /// Suppressing finalization after Clear keeps the finalizer from running Clear a second
        /// time on an already cleared blob.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    /// <summary>
    /// Represents a wrapped machine vision blob detector.
    /// </summary>
    public class BlobDetectorResults : MVResults
    {
        /// <summary>
        /// No range check happens here; blobIndex goes straight to the native GetBlob. Each call
        /// builds a new MBlob that the caller must dispose, and the result is null when there are
        /// no native results.
        /// </summary>
        unsafe public MBlob GetBlob(int blobIndex)
        {
            var r = (MachineVisionLib.CBlobDetectorResults*)_mvResults;
            if (r != null)
            {
                return new MBlob(r->GetBlob(blobIndex));
            }
            return null;
        }

        /// <summary>
        /// Returns 0 without native results, so a loop bounded by NumBlobs runs zero times and
        /// never reaches GetBlob.
        /// </summary>
        unsafe public int NumBlobs
        {
            get
            {
                var r = (MachineVisionLib.CBlobDetectorResults*)_mvResults;
                if (r != null)
                {
                    return r->GetNumBlobs();
                }
                return 0;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Adds no clean-up of its own; disposal is entirely MVResults.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion
    }

    /// <summary>
    /// Represents a wrapped machine vision caliper.
    /// </summary>
    public class CaliperResults : MVResults
    {
        /// <summary>
        /// The native edge pair is converted to a managed EdgePair by MVUtility.GetEdgePair;
        /// without native results the method returns null.
        /// </summary>
        unsafe public EdgePair GetEdgePair(int i)
        {
            var r = (MachineVisionLib.CCaliperResults*)_mvResults;
            if (r != null)
            {
                return MVUtility.GetEdgePair(r->GetEdgePair(i));
            }
            return null;
        }

        /// <summary>
        /// Returns 0 without native results, matching GetEdgePair returning null in that case.
        /// </summary>
        unsafe public int NumEdgePairs
        {
            get
            {
                var r = (MachineVisionLib.CCaliperResults*)_mvResults;
                if (r != null)
                {
                    return r->GetNumEdgePairs();
                }
                return 0;
            }
        }

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion
    }

    /// <summary>
    /// Represents a wrapped machine vision convolution.
    /// </summary>
    public class ConvolutionResults : MVResults
    {
        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion
    }

    /// <summary>
    /// Represents a wrapped machine vision edge detector.
    /// </summary>
    public class EdgeDetectorResults : MVResults
    {
        /// <summary>
        /// Converts the native edge through MVUtility.GetEdge on every call; returns null when the
        /// tool has no results.
        /// </summary>
        unsafe public Edge GetEdge(int i)
        {
            var r = (MachineVisionLib.CEdgeDetectorResults*)_mvResults;
            if (r != null)
            {
                return MVUtility.GetEdge(r->GetEdge(i));
            }
            return null;
        }

        unsafe public int NumEdges
        {
            get
            {
                var r = (MachineVisionLib.CEdgeDetectorResults*)_mvResults;
                if (r != null)
                {
                    return r->GetNumEdges();
                }
                return 0;
            }
        }

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion
    }

    /// <summary>
    /// Represents a wrapped machine vision sharpness index.
    /// </summary>
    public class SharpnessIndexResults : MVResults
    {
        /// <summary>
        /// Returns 0.0 when there are no native results, the same value a native result of 0.0
        /// would give.
        /// </summary>
        unsafe public double SharpnessIndexValue
        {
            get
            {
                var r = (MachineVisionLib.CSharpnessIndexResults*)_mvResults;
                if (r != null)
                {
                    return r->GetSharpnessIndex();
                }
                return 0.0;
            }
        }
    }

    /// <summary>
    /// Represents a wrapped machine vision light meter.
    /// </summary>
    public class LightMeterResults : MVResults
    {
        /// <summary>
        /// Only written, through the write-only Stats setter; this class has no getter for it.
        /// </summary>
        private StatInfo _stats;

        public StatInfo Stats
        {
            set { _stats = value; }
        }

        /// <summary>
        /// Two cases give null: no native results at all, or native results whose spot blob pointer
        /// is null. Otherwise each read wraps the pointer in a new MBlob that the caller must
        /// dispose.
        /// </summary>
        unsafe public MBlob SpotBlob
        {
            get
            {
                var r = (MachineVisionLib.CLightMeterResults*)_mvResults;
                if (r != null)
                {
                    var blob = r->GetSpotBlob();
                    if (blob == null)
                    {
                        return null;
                    }
                    return new MBlob(blob);
                }
                return null;
            }
        }

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion
    }

    /// <summary>
    /// Represents a wrapped machine vision pattern match.
    /// </summary>
    public class PatternMatchResults : MVResults
    {
        /// <summary>
        /// Static, so any value here is shared by every PatternMatchResults instance rather than
        /// held per result; it starts as null.
        /// </summary>
        private static object lockObj = null;

        /// <summary>
        /// Runs ClearPoints, which performs the same dispose check on lockObj, and then repeats
        /// that check; Dispose(true) reaches this method.
        /// </summary>
        private void _clearTransient()
        {
            ClearPoints();
            var id = lockObj as IDisposable;
            if (id != null)
            {
                id.Dispose();
            }
        }

        public void ClearPoints()
        {
            var id = lockObj as IDisposable;
            if (id != null)
            {
                id.Dispose();
            }
        }

        /// <summary>
        /// Unlike the detector result classes, every property of this class throws instead of
        /// returning a default when the native results pointer is null, so callers must catch it or
        /// know results exist.
        /// </summary>
        unsafe public int ModelId
        {
            get
            {
                var r = (MachineVisionLib.CGeoMatchResults*)_mvResults;
                if (r != null)
                {
                    return r->GetModelId();
                }
                // Message text shared by every getter in this class and in TemplMatchResults.
                throw new NullReferenceException("The tool has no results.");
            }
        }

        unsafe public bool IsTaught
        {
            get
            {
                var r = (MachineVisionLib.CGeoMatchResults*)_mvResults;
                if (r != null)
                {
                    return r->isTaught();
                }
                throw new NullReferenceException("The tool has no results.");
            }
        }

        unsafe public double MatchingScore
        {
            get
            {
                var r = (MachineVisionLib.CGeoMatchResults*)_mvResults;
                if (r != null)
                {
                    return r->GetMatchingScore();
                }
                throw new NullReferenceException("The tool has no results.");
            }
        }

        unsafe public double ModelFraction
        {
            get
            {
                var r = (MachineVisionLib.CGeoMatchResults*)_mvResults;
                if (r != null)
                {
                    return r->GetModelFraction();
                }
                throw new NullReferenceException("The tool has no results.");
            }
        }

        unsafe public double ModelDistance
        {
            get
            {
                var r = (MachineVisionLib.CGeoMatchResults*)_mvResults;
                if (r != null)
                {
                    return r->GetModelDistance();
                }
                throw new NullReferenceException("The tool has no results.");
            }
        }

        unsafe public double ImageFraction
        {
            get
            {
                var r = (MachineVisionLib.CGeoMatchResults*)_mvResults;
                if (r != null)
                {
                    return r->GetImageFraction();
                }
                throw new NullReferenceException("The tool has no results.");
            }
        }

        unsafe public double ImageDistance
        {
            get
            {
                var r = (MachineVisionLib.CGeoMatchResults*)_mvResults;
                if (r != null)
                {
                    return r->GetImageDistance();
                }
                throw new NullReferenceException("The tool has no results.");
            }
        }

        unsafe public double X
        {
            get
            {
                var r = (MachineVisionLib.CGeoMatchResults*)_mvResults;
                if (r != null)
                {
                    return r->GetX();
                }
                throw new NullReferenceException("The tool has no results.");
            }
        }

        unsafe public double Y
        {
            get
            {
                var r = (MachineVisionLib.CGeoMatchResults*)_mvResults;
                if (r != null)
                {
                    return r->GetY();
                }
                throw new NullReferenceException("The tool has no results.");
            }
        }

        unsafe public int ModelWidth
        {
            get
            {
                var r = (MachineVisionLib.CGeoMatchResults*)_mvResults;
                if (r != null)
                {
                    return r->GetModelWidth();
                }
                throw new NullReferenceException("The tool has no results.");
            }
        }

        unsafe public int ModelHeight
        {
            get
            {
                var r = (MachineVisionLib.CGeoMatchResults*)_mvResults;
                if (r != null)
                {
                    return r->GetModelHeight();
                }
                throw new NullReferenceException("The tool has no results.");
            }
        }

        unsafe public int NumModelPoints
        {
            get
            {
                var r = (MachineVisionLib.CGeoMatchResults*)_mvResults;
                if (r != null)
                {
                    return r->GetNumModelPoints();
                }
                throw new NullReferenceException("The tool has no results.");
            }
        }

        unsafe public int NumReversePoints
        {
            get
            {
                var r = (MachineVisionLib.CGeoMatchResults*)_mvResults;
                if (r != null)
                {
                    return r->GetNumReversePoints();
                }
                throw new NullReferenceException("The tool has no results.");
            }
        }

        #region IDisposable Members

        /// <summary>
        /// The try/finally makes base.Dispose(true) run even if _clearTransient throws; the
        /// finalizer path skips the managed step and calls the base with false only.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // get rid of managed resources
                try
                {
                    _clearTransient();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // get rid of unmanaged resources
                base.Dispose(false);
            }
        }

        #endregion
    }

    /// <summary>
    /// Represents a wrapped machine vision canny edge filter.
    /// </summary>
    public class CannyEdgeResults : MVResults
    {
        /// <summary>
        /// A separate static field from the one in PatternMatchResults; static fields belong to
        /// their declaring class.
        /// </summary>
        private static object lockObj = null;

        private void _clearTransient()
        {
            var id = lockObj as IDisposable;
            if (id != null)
            {
                id.Dispose();
            }
        }

        /// <summary>
        /// Converts the native edge image through Image2Image.BitmapFromXImage on every read;
        /// returns null when the tool has no results.
        /// </summary>
        unsafe public Bitmap EdgeImage
        {
            get
            {
                var r = (MachineVisionLib.CCannyEdgeResults*)_mvResults;
                if (r != null)
                {
                    return Image2Image.BitmapFromXImage(r->GetEdgeImage());
                }
                return null;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Same pattern as PatternMatchResults: clear transient state in a try, always reach
        /// base.Dispose(true) in the finally.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // get rid of managed resources
                try
                {
                    _clearTransient();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // get rid of unmanaged resources
                base.Dispose(false);
            }
        }

        #endregion
    }

    /// <summary>
    ///  Represents a wrapped machine vision hough transform.
    /// </summary>
    public class HoughTransformResults : MVResults, IDisposable
    {
        /// <summary>
        /// Static and shared by all HoughTransformResults instances; starts as null.
        /// </summary>
        static object lockObj = null;

        private void _clearTransient()
        {
            var id = lockObj as IDisposable;
            if (id != null)
            {
                id.Dispose();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// _clearTransient runs only when disposing is true; the base class is disposed on both
        /// paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // get rid of managed resources
                try
                {
                    _clearTransient();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // get rid of unmanaged resources
                base.Dispose(false);
            }
        }

        #endregion
    }

    /// <summary>
    /// Represents a wrapped machine vision sobel filter.
    /// </summary>
    public class SobelResults : MVResults, IDisposable
    {
        #region IDisposable Members

        /// <summary>
        /// The try block is empty, so only the base class is disposed on either path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // get rid of managed resources
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // get rid of unmanaged resources
                base.Dispose(false);
            }
        }

        #endregion
    }

    /// <summary>
    /// Represents a wrapped machine vision template match.
    /// </summary>
    public class TemplMatchResults : MVResults, IDisposable
    {
         /// <summary>
         /// Static and shared by all TemplMatchResults instances; starts as null.
         /// </summary>
         static object lockObj = null;

        private void _clearTransient()
        {
            var id = lockObj as IDisposable;
            if (id != null)
            {
                id.Dispose();
            }
        }

        /// <summary>
        /// Throws NullReferenceException with no native results rather than returning 0.0 as
        /// SharpnessIndexResults does.
        /// </summary>
        unsafe public double MatchingScore
        {
            get
            {
                var ttr = (MachineVisionLib.CTemplMatchResults*)_mvResults;
                if (ttr != null)
                {
                    return ttr->GetMatchingScore();
                }
                throw new NullReferenceException("The tool has no results.");
            }
        }

        /// <summary>
        /// Also throws without native results, so reading IsTaught cannot by itself test whether
        /// results exist.
        /// </summary>
        unsafe public bool IsTaught
        {
            get
            {
                var ttr = (MachineVisionLib.CTemplMatchResults*)_mvResults;
                if (ttr != null)
                {
                    return ttr->isTaught();
                }
                throw new NullReferenceException("The tool has no results.");
            }
        }

        #region IDisposable Members

        /// <summary>
        /// _clearTransient runs inside the try so base.Dispose(true) still runs if it throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // get rid of managed resources
                try
                {
                    _clearTransient();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // get rid of unmanaged resources
                base.Dispose(false);
            }
        }
        #endregion
    }

    /// <summary>
    /// Represents a wrapped machine vision blur filter.
    /// </summary>
    public class BlurFilterResults : MVResults, IDisposable
    {
        /// <summary>
        /// Declared but never read in this class.
        /// </summary>
        static object lockObj = null;

        #region IDisposable Members

        /// <summary>
        /// The try block is empty; both branches only dispose the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // get rid of managed resources
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // get rid of unmanaged resources
                base.Dispose(false);
            }
        }
        #endregion
    }
}
