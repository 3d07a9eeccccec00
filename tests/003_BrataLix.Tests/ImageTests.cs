/*
 * Checks image conversions and geometry helpers on 64x48 pictures drawn by Rig. The conversions
 * are bitmap to image info and back, greyscale, pseudo-colour, palette extraction and XImage
 * ownership. The rest covers histogram drawing, flat-field averaging, NUC maps, segment
 * intersection and round-robin averages.
 */
using System;
using System.Drawing;
using BrataLix;
using BrataLix.Lorlavia;
using BrataLix.MV;
using Xunit;

public class ImageTests
{
    [Fact]
    public void ImagesConvertBetweenBitmapsGreyAndPseudoColour()
    {
        using (Bitmap picture = Rig.Draw(g => g.FillRectangle(Brushes.Red, 0, 0, 32, 48)))
        using (var info = new MImageInfo(picture))
        using (Bitmap copy = info.ToBitmap())
        using (var transform = new MTransform())
        {
            Assert.Equal((64, 48, MPixelType.RGB8), (info.Width, info.Height, info.PixelType));
            Assert.Equal(Color.FromArgb(255, 0, 0), copy.GetPixel(1, 1));
            info.Unlock();
            using (Bitmap grey = transform.ConvertToGray(picture))
                Assert.Equal(Color.FromArgb(76, 76, 76), grey.GetPixel(1, 1));
            using (Bitmap ramp = Rig.Draw(g => g.FillRectangle(Brushes.White, 32, 0, 32, 48)))
            using (Bitmap colour = transform.PseudoColor(ramp, 10, 200, true, true, false))
            {
                // With levels 10 and 200, black (0) below the lower level maps to black, and white
                // (255) above the upper level maps to yellow.
                Assert.Equal(Color.FromArgb(0, 0, 0), colour.GetPixel(1, 1));
                Assert.Equal(Color.FromArgb(255, 255, 0), colour.GetPixel(40, 1));
            }
            using (Bitmap bar = transform.ExtractPalette(Rig.Draw(g => { })))
                Assert.Equal((Color.FromArgb(0, 0, 0), Color.FromArgb(255, 255, 0)), (bar.GetPixel(0, 0), bar.GetPixel(63, 0)));
        }
    }

    [Fact]
    public unsafe void ImageFromBitmapOutlivesTheBitmapView()
    {
        LorlaviaCommon.XImage* image;
        using (Bitmap picture = Rig.Draw(g => g.FillRectangle(Brushes.White, 0, 0, 8, 8)))
            image = Image2Image.XImageFromBitmap(picture);
        using (var owned = new RawImage(image, RawImage.PixelCopyMode.Deep))
        using (Bitmap back = owned.ToBitmap())
            Assert.Equal(Color.FromArgb(255, 255, 255), back.GetPixel(7, 7));
    }

    [Fact]
    public void HistogramImageDrawsBarsScaledToTheHighestBin()
    {
        // Bins 1, 0 and 2 are drawn 30 wide and 10 high, so each bin is 10 pixels wide. Bars are
        // black on white and scaled to the largest bin, so bin 2 fills every row, bin 1 fills the
        // lower half and bin 0 stays empty.
        using (Bitmap chart = Camera.CreateHistogramImage(new[] { 1, 0, 2 }, 3, 30, 10))
        {
            Assert.Equal(Color.FromArgb(0, 0, 0), chart.GetPixel(25, 0));
            Assert.Equal(Color.FromArgb(255, 255, 255), chart.GetPixel(5, 0));
            Assert.Equal(Color.FromArgb(0, 0, 0), chart.GetPixel(5, 9));
            Assert.Equal(Color.FromArgb(255, 255, 255), chart.GetPixel(15, 9));
        }
    }

    [Fact]
    public unsafe void FlatFieldTotalsAverageAndNucMapsApply()
    {
        using (var ffc = new XFFCManager())
        using (RawImage dark = Rig.Raw(g => g.Clear(Color.FromArgb(10, 10, 10))))
        using (RawImage darker = Rig.Raw(g => g.Clear(Color.FromArgb(30, 30, 30))))
        {
            Assert.True(ffc.Resize(2, 64, 48));
            ffc.AddOffsetImage(dark);
            ffc.AddOffsetImage(darker);
            ffc.AddOffsetImage(darker);
            // Three images were added after Resize(2, ...). The expected 20 equals the mean of the
            // first two, (10+30)/2.
            Assert.Equal(20.0, WeldSDK.Emulation.Img.Get(((RawImage)ffc.OffsetMap).GetXImage(), 5, 5, 0), 5);
        }
        using (var builder = new XNUCBuilder(64, 48))
        using (var engine = new XNUCEngine())
        using (RawImage source = Rig.Raw(g => g.FillRectangle(Brushes.White, 0, 0, 4, 4)))
        using (RawImage result = Rig.Raw(g => { }))
        {
            // After the same map is loaded twice, the white 4x4 corner must come through: (3,3)
            // stays 255 and (4,4) stays 0.
            engine.LoadData(builder.CalculateMap());
            engine.LoadData(builder.CalculateMap());
            engine.Apply(source, result);
            using (Bitmap b = result.ToBitmap())
                Assert.Equal((255, 0), (b.GetPixel(3, 3).R, b.GetPixel(4, 4).R));
        }
    }

    [Fact]
    public void SegmentsIntersectOnlyWithinTheirEndsLinesAnywhere()
    {
        var a = new XVector(new PointF(0, 0), new PointF(2, 2));
        Assert.Equal(new PointF(1, 1), XVector.Intersection(a, new XVector(new PointF(0, 2), new PointF(2, 0))));
        var shortB = new XVector(new PointF(3, 0), new PointF(4, -1));
        // The segment (3,0)-(4,-1) lies on x+y=3, which meets y=x at (1.5,1.5), outside both
        // segments. Intersection answers with positive infinity, while IntersectionExt returns the
        // crossing of the lines.
        Assert.True(float.IsPositiveInfinity(XVector.Intersection(a, shortB).X));
        Assert.Equal(new PointF(1.5f, 1.5f), XVector.IntersectionExt(a, shortB));
        // The line through (0,1) and (1,2) is parallel to y=x, so even the extended lines never
        // meet.
        Assert.True(float.IsPositiveInfinity(XVector.IntersectionExt(a, new XVector(new PointF(0, 1), new PointF(1, 2))).X));
        // (5,3) projects onto y=x at (4,4), beyond the segment, and comes back clamped to the end
        // (2,2).
        Assert.Equal(new PointF(2, 2), a.ProjectPoint(new PointF(5, 3)));
        Assert.Equal(1.5 * Math.PI, new XVector(new PointF(0, 0), new PointF(0, -1)).NormAngle.Value, 9);
    }

    [Fact]
    public void RoundRobinsAverageTheirLastValuesIncludingPreloadedOnes()
    {
        var preloaded = new IntRoundRobin(3, 5);
        preloaded.AddValue(8);
        // Three preloaded 5s with an 8 added average to (5+5+8)/3 = 6.
        Assert.Equal(6, preloaded.AverageValue);
        var doubles = new DoubleRoundRobin(2);
        foreach (double v in new[] { 1.0, 2.0, 3.0 }) doubles.AddValue(v);
        // With room for two values, 1 drops out and 2 and 3 average to 2.5.
        Assert.Equal(2.5, doubles.AverageValue);
        var points = new PointFRoundRobin(2, new PointF(0, 0));
        points.AddValue(new PointF(2, 4));
        Assert.Equal(new PointF(1, 2), points.AverageValue);
    }
}
