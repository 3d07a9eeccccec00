/*
 * Exercises the virtual camera's vision tools. Rig.Tool enables a tool by its position in
 * Rig.Tools and returns its live parameters. Rig.Run sends one drawn 64x48 image through
 * ProcessRawImage and picks that tool's results from the buffer event. Changing a parameter
 * between runs therefore changes the next result. Tools earlier in the list, such as blur,
 * convolution, Sobel and the Fourier transform, change the image that later tools receive.
 */
using System;
using System.Drawing;
using System.Linq;
using BrataLix;
using BrataLix.MV;
using Xunit;

public class VisionTests
{
    static readonly Action<Graphics> Square = g => g.FillRectangle(Brushes.White, 10, 10, 20, 20);
    static readonly Action<Graphics> Step = g => g.FillRectangle(Brushes.White, 32, 0, 32, 48);
    static readonly Action<Graphics> Bar = g => g.FillRectangle(Brushes.White, 20, 0, 20, 48);

    [Fact]
    public void BlobsAreFoundByThresholdAndFilteredByBorderAndSize()
    {
        using (VirtualCamera player = Rig.Player())
        {
            var p = Rig.Tool<BlobDetectorParameters>(player, MVTypes.BlobAnalysis);
            p.LowerThreshold = 128;
            var r = Rig.Run<BlobDetectorResults>(player, MVTypes.BlobAnalysis, Square);
            Assert.Equal((1, MVProcessStatus.ProcessOk), (r.NumBlobs, r.ProcessStatus));
            using (MBlob b = r.GetBlob(0))
                Assert.Equal((400, 19.5, 19.5, new Rectangle(10, 10, 20, 20)), (b.Area, b.Cx, b.Cy, (Rectangle)b.BoundingBox));

            p.ThresholdMode = ThresholdMethod.FixedBelowLower;
            // FixedBelowLower selects the dark background instead, 64·48 − 400 = 2672 pixels.
            Assert.Equal(64 * 48 - 400, Rig.Run<BlobDetectorResults>(player, MVTypes.BlobAnalysis, Square).GetBlob(0).Area);
            p.IncludeBorderBlobs = false;
            // That background blob touches the border, so excluding border blobs leaves none.
            Assert.Equal(0, Rig.Run<BlobDetectorResults>(player, MVTypes.BlobAnalysis, Square).NumBlobs);

            p.ThresholdMode = ThresholdMethod.OtsuThreshold;
            p.ReturnAllBlobs = false;
            // With Otsu thresholding and ReturnAllBlobs off, the only blob expected is the
            // 400-pixel square, not the gray 5x5 patch.
            r = Rig.Run<BlobDetectorResults>(player, MVTypes.BlobAnalysis, g => { Square(g); g.FillRectangle(Brushes.Gray, 40, 10, 5, 5); });
            Assert.Equal((1, 400), (r.NumBlobs, r.GetBlob(0).Area));
        }
    }

    [Fact]
    public void LightMeterFindsTheHotSpot()
    {
        using (VirtualCamera player = Rig.Player())
        {
            var p = Rig.Tool<LightMeterParameters>(player, MVTypes.LightMeter);
            // In the default mode no spot blob is returned.
            Assert.Null(Rig.Run<LightMeterResults>(player, MVTypes.LightMeter, Square).SpotBlob);
            p.LightMeterMode = LightMeterModes.HotSpot;
            p.UpperLimit = 200;
            // HotSpot mode with UpperLimit 200 finds the white square. A minimum size of 500 is
            // above its 400 pixels, so the next run finds nothing.
            using (MBlob spot = Rig.Run<LightMeterResults>(player, MVTypes.LightMeter, Square).SpotBlob)
                Assert.Equal((400, 19.5), (spot.Area, spot.Cx));
            p.MinBlobSize = 500;
            Assert.Null(Rig.Run<LightMeterResults>(player, MVTypes.LightMeter, Square).SpotBlob);
        }
    }

    [Fact]
    public void EdgesAreFoundAlongTheScanWithTheirPolarityAndStrength()
    {
        using (VirtualCamera player = Rig.Player())
        {
            var p = Rig.Tool<EdgeDetectorParameters>(player, MVTypes.EdgeDetection);
            var r = Rig.Run<EdgeDetectorResults>(player, MVTypes.EdgeDetection, Step);
            Edge e = r.GetEdge(0);
            // The step from 0 to 255 between columns 31 and 32 is reported at 31.5 as a positive
            // edge of strength 255.
            Assert.Equal((1, EdgePolarity.Positive, 31.5, 255.0), (r.NumEdges, e.Polarity, e.Position, e.Strength));
            p.ExpectedPolarity = EdgePolarity.Negative;
            // Asking for negative polarity hides that edge. A threshold of 256 is above the
            // largest possible step of 255.
            Assert.Equal(0, Rig.Run<EdgeDetectorResults>(player, MVTypes.EdgeDetection, Step).NumEdges);
            p.ExpectedPolarity = EdgePolarity.Any;
            p.StrengthThreshold = 256;
            Assert.Equal(0, Rig.Run<EdgeDetectorResults>(player, MVTypes.EdgeDetection, Step).NumEdges);
        }
    }

    [Fact]
    public void CaliperPairsEdgesOfTheExpectedPolarities()
    {
        using (VirtualCamera player = Rig.Player())
        {
            var p = Rig.Tool<CaliperParameters>(player, MVTypes.Caliper);
            p.LeftExpectedPolarity = EdgePolarity.Positive;
            p.RightExpectedPolarity = EdgePolarity.Negative;
            // The bar rises between columns 19 and 20 and falls between 39 and 40. The pair is
            // centred at (19.5+39.5)/2 = 29.5, 20 wide, with score 1.
            p.LeftExpectedPosition = 19.5;
            p.RightExpectedPosition = 39.5;
            p.SetStandardSizeScoring();
            var r = Rig.Run<CaliperResults>(player, MVTypes.Caliper, Bar);
            EdgePair pair = r.GetEdgePair(0);
            Assert.Equal((1, 29.5, 20.0, 1.0), (r.NumEdgePairs, pair.Position, pair.Size, pair.Score));
            Assert.True(p.GetScoreFuncIsActive(EdgeScoreFuncType.PairSize));
            // With both edges set to negative, no pair is expected.
            p.LeftExpectedPolarity = EdgePolarity.Negative;
            Assert.Equal(0, Rig.Run<CaliperResults>(player, MVTypes.Caliper, Bar).NumEdgePairs);
        }
    }

    [Fact]
    public void TaughtTemplateIsFoundAtAnotherOffset()
    {
        // Draws a white 12x4 bar with a gray 4x12 stem below its middle. Learn inside the AOI
        // (6,6,16,16) teaches the copy drawn at (8,8).
        Action<Graphics> At(int x, int y) => g => { g.FillRectangle(Brushes.White, x, y, 12, 4); g.FillRectangle(Brushes.Gray, x + 4, y, 4, 12); };
        using (VirtualCamera player = Rig.Player())
        {
            var p = Rig.Tool<TemplMatchParameters>(player, MVTypes.TemplMatch);
            p.AOI = new Rectangle(6, 6, 16, 16);
            p.Action = MVAction.Learn;
            Assert.True(Rig.Run<TemplMatchResults>(player, MVTypes.TemplMatch, At(8, 8)).IsTaught);
            p.Action = MVAction.Process;
            // The same shape drawn at (40,25) must score above 0.99, and a circle must give
            // NotValid.
            var r = Rig.Run<TemplMatchResults>(player, MVTypes.TemplMatch, At(40, 25));
            Assert.True(r.MatchingScore > 0.99);
            Assert.Equal(MVResultStatus.Valid, r.ResultStatus);
            r = Rig.Run<TemplMatchResults>(player, MVTypes.TemplMatch, g => g.FillEllipse(Brushes.White, 20, 10, 20, 20));
            Assert.Equal(MVResultStatus.NotValid, r.ResultStatus);
        }
    }

    [Fact]
    public void MeasuresComeFromTheFrame()
    {
        using (VirtualCamera player = Rig.Player())
        {
            // Enabling a tool through Rig.Tool is enough for it to run, and only the profile
            // length is changed from the defaults.
            Rig.Tool<SharpnessIndexParameters>(player, MVTypes.SharpnessIndex);
            var profile = Rig.Tool<LineProfileParameters>(player, MVTypes.LineProfile);
            profile.ViewportLength = 64;
            Rig.Tool<CannyEdgeParameters>(player, MVTypes.CannyEdge);
            Rig.Tool<WeldPoolParameters>(player, MVTypes.WeldPool);
            Action<Graphics> scene = g => { Square(g); g.FillRectangle(Brushes.White, 40, 30, 5, 5); };
            double sharp = Rig.Run<SharpnessIndexResults>(player, MVTypes.SharpnessIndex, scene).SharpnessIndexValue;
            var line = Rig.Run<LineProfileResults>(player, MVTypes.LineProfile, Step);
            // Across the step the profile reads 0 at column 31 and 255 at column 32.
            Assert.Equal((64, 0, 255), (line.ProfileLength, line.ProfileValue(31), line.ProfileValue(32)));
            using (Bitmap edges = Rig.Run<CannyEdgeResults>(player, MVTypes.CannyEdge, Square).EdgeImage)
                Assert.Equal((255, 0), (edges.GetPixel(20, 10).R, edges.GetPixel(20, 20).R));
            using (MBlob pool = Rig.Run<WeldPoolResults>(player, MVTypes.WeldPool, scene).GetBlob())
                Assert.Equal(400, pool.Area);

            var blur = Rig.Tool<BlurFilterParameters>(player, MVTypes.BlurFilter);
            blur.BlurFilterType = BlurFilterTypes.Gaussian;
            blur.BlurKernelSize = 5;
            // The blur comes first in Rig.Tools, so a 5-wide Gaussian runs before sharpness and
            // must drop the index below half its earlier value.
            Assert.True(Rig.Run<SharpnessIndexResults>(player, MVTypes.SharpnessIndex, scene).SharpnessIndexValue < sharp / 2);
        }
    }

    [Fact]
    public void FiltersChangeTheImageOfTheToolsAfterThem()
    {
        using (VirtualCamera player = Rig.Player())
        {
            var edge = Rig.Tool<EdgeDetectorParameters>(player, MVTypes.EdgeDetection);
            var convolution = Rig.Tool<ConvolutionParameters>(player, MVTypes.Convolution);
            convolution.CreateKernel(KernelType.Blur, 1);
            // A radius-1 blur kernel spreads the 0→255 step, and the edge strength is expected to
            // fall to two thirds, 170.
            Assert.Equal(255.0 * 2 / 3, Rig.Run<EdgeDetectorResults>(player, MVTypes.EdgeDetection, Step).GetEdge(0).Strength, 6);
            convolution.Enabled = false;

            Rig.Tool<SobelParameters>(player, MVTypes.Sobel);
            var blob = Rig.Tool<BlobDetectorParameters>(player, MVTypes.BlobAnalysis);
            blob.LowerThreshold = 100;
            // Sobel runs before blob analysis and leaves the square as an outline, so the blob
            // found has one hole and the same centroid, 19.5.
            using (MBlob ring = Rig.Run<BlobDetectorResults>(player, MVTypes.BlobAnalysis, Square).GetBlob(0))
                Assert.Equal((1, 19.5), (ring.HoleCount, ring.Cx));
            ((MachineVisionSet)player.MachineVision).GetParameters(Array.IndexOf(Rig.Tools, MVTypes.Sobel)).Enabled = false;

            Rig.Tool<FourierTransformParameters>(player, MVTypes.FourierTransform);
            blob.LowerThreshold = 250;
            // For a uniform gray image the Fourier transform is expected to leave one bright pixel
            // at the centre (32,24), which fits a centred zero-frequency term.
            using (MBlob dc = Rig.Run<BlobDetectorResults>(player, MVTypes.BlobAnalysis, g => g.Clear(Color.Gray)).GetBlob(0))
                Assert.Equal((1, 32.0, 24.0), (dc.Area, dc.Cx, dc.Cy));
        }
    }

    [Fact]
    public void KernelElementsAreAddressedRowColumnWithinTheRadius()
    {
        using (VirtualCamera player = Rig.Player())
        {
            var p = Rig.Tool<ConvolutionParameters>(player, MVTypes.Convolution);
            p.CreateKernel(KernelType.Sobel_Horizontal, 1);
            // The kernel is addressed row then column. Row 1 reads -1 at column 0 and 1 at column
            // 2, and (0,2) reads 0.5.
            Assert.Equal((-1.0, 1.0, 0.5), (p.GetConvKernelElement(1, 0), p.GetConvKernelElement(1, 2), p.GetConvKernelElement(0, 2)));
            p.SetConvKernelElement(2, 1, 7);
            Assert.Equal(7.0, p.GetConvKernelElement(2, 1));
            // Row 3 is outside radius 1 and throws. A new parameters object with no kernel reads
            // 0.
            Assert.Throws<ArgumentOutOfRangeException>(() => p.GetConvKernelElement(3, 0));
            Assert.Equal(0.0, new ConvolutionParameters().GetConvKernelElement(0, 0));
        }
    }

    [Fact]
    public void EnumSpellingsOfTheParametersAndTheUtilityAgree()
    {
        using (VirtualCamera player = Rig.Player())
        {
            var blob = Rig.Tool<BlobDetectorParameters>(player, MVTypes.BlobAnalysis);
            foreach (ThresholdMethod m in Enum.GetValues(typeof(ThresholdMethod)))
            {
                blob.ThresholdMode = m;
                Assert.Equal(m, blob.ThresholdMode);
                // Each threshold mode must read back from the parameters and survive both utility
                // conversions.
                Assert.Equal(m, MVUtility.GetThresholdMethod(MVUtility.GetThresholdMode(m)));
            }
            var edge = Rig.Tool<EdgeDetectorParameters>(player, MVTypes.EdgeDetection);
            foreach (EdgeSortOrder o in Enum.GetValues(typeof(EdgeSortOrder)))
            {
                edge.EdgeSortOrder = o;
                Assert.Equal(o, MVUtility.GetEdgeSortOrder(MVUtility.GetEdgeSortOrder(o)));
                Assert.Equal(o, edge.EdgeSortOrder);
            }
            Assert.Equal(SegmentMode.Unknown, MVUtility.GetSegmentMode(MVUtility.GetSegmentMode(SegmentMode.Unknown)));
            Assert.Equal(MVTypes.None, MVUtility.GetMVType(MVUtility.GetmvType(MVTypes.None)));
            // Rig.Tool looks tools up by position in Rig.Tools, so each position must report the
            // matching tool type.
            foreach (MVTypes t in Rig.Tools)
                Assert.Equal(t, ((MachineVisionSet)player.MachineVision).GetParameters(Array.IndexOf(Rig.Tools, t)).MVType);
            Assert.Equal(Enum.GetValues(typeof(EdgeScoreFuncType)).Length, BrataLix.MV.Constants.NumScoreFunctions);
            // Blob analysis must not take temperature images while refusing tone-mapped ones, and
            // Sobel refuses temperature images.
            Assert.False(blob.CanProcess(MVImageType.Temperature) && !blob.CanProcess(MVImageType.ToneMapped));
            Assert.False(Rig.Tool<SobelParameters>(player, MVTypes.Sobel).CanProcess(MVImageType.Temperature));
        }
    }
}
