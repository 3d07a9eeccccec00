/*
 * Plain data holders with public mutable fields and no validation: a 2D edge as a start point, end
 * point and polarity, an edge pair as left and right segments sharing one polarity, and StatInfo,
 * a set of statistics over gray or RGB values with an optional histogram array. Only StatInfo has
 * behavior, and it lives in its two constructors.
 */
using System;
using System.Drawing;

namespace BrataLix.MV
{

	public class RampEdge2D
	{
		public PointF Start;
		public PointF End;
		public EdgePolarity Polarity;
	}

	public class RampEdgePair2D
	{
		public PointF LeftStart;
		public PointF LeftEnd;
		public PointF RightStart;
		public PointF RightEnd;
        public EdgePolarity Polarity;
	}


    public class StatInfo
    {
	    public double Mean;
	    public double MeanR;
	    public double MeanG;
	    public double MeanB;
	    public double Median;
	    public int MinVal;
	    public int MaxVal;
	    public int Range;
	    public double Sum;
	    public double SumOfSquares;
	    public double Variance;
	    public double StdDev;
	    public int LeftTail;
	    public int RightTail;
	    public int Area;
	    public double Mode;
	    public double NumChannels;

	    public int[] Histo;

        //copy constructor...
		public StatInfo(StatInfo other)
        {
	        // other must not be null, since every one of its fields is read. All seventeen scalar
	        // fields are copied by value before the histogram is handled.
	        Mean = other.Mean;
	        Median = other.Median;
	        Mode = other.Mode;
	        MinVal = other.MinVal;
	        MaxVal = other.MaxVal;
	        Sum = other.Sum;
	        StdDev = other.StdDev;
	        Range = other.Range;
	        SumOfSquares =  other.SumOfSquares;
	        Variance = other.Variance;
	        Area = other.Area;
	        LeftTail = other.LeftTail;
	        RightTail = other.RightTail;
	        MeanB = other.MeanB;
	        MeanG = other.MeanG;
	        MeanR = other.MeanR;
	        NumChannels = other.NumChannels;

	        // Histo is the only reference field, so it gets a new array of the same length holding
	        // a copy of the entries. Editing either histogram afterwards leaves the other
	        // unchanged, and a null histogram stays null.
	        var other1 = other.Histo;
            if (other1 == null)
                Histo = null;
            else
            {
                var mnewArr = new int[other1.Length];
                Histo = mnewArr;
                other1.CopyTo(mnewArr, 0);
            }

        }

	    /// <summary>
	    /// Sets every field to the value it would hold by default anyway, so a new StatInfo has
	    /// zero statistics and no histogram.
	    /// </summary>
	    public StatInfo()
	    {
	        Mean = 0;
	        Median = 0;
	        Mode = 0;
	        MinVal = 0;
	        MaxVal = 0;
	        Sum = 0;
	        StdDev = 0;
	        Range = 0;
	        SumOfSquares = 0;
	        Variance = 0;
	        Area = 0;
	        LeftTail = 0;
	        RightTail = 0;
	        MeanB = 0;
	        MeanG = 0;
	        MeanR = 0;
	        NumChannels = 0; // 1.0 for gray, 3.0 for rgb
	        Histo = null;
	    }
	}

}
