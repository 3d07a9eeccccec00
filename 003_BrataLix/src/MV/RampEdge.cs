using System;
using System.ComponentModel.Design;
using System.Drawing;

using WeldSDK;
using WeldSDK.MV;

using XAudioSDK;
using ZalbeRia;

using WSDKVersion = System.Version;

namespace BrataLix.MV
{
public class RampEdge
{
	public EdgePolarity	Polarity;
	/// <summary>
	/// Example: StartVal 40 and EndVal 200 give a Strength of 160 for positive polarity.
	/// </summary>
	public double		Strength;	/* Diff between end and start, (- for NEQ polar, + otherwise) */
	public double		Start;		/* Point where ramp edge starts */
	public double		End;		/* Point where ramp edge ends */
	public double		StartVal;	/* Val at start point of ramp */
	public double		EndVal;		/* Val at end point of ramp */
	public double		Angle;		/* Weighted angle at midpoint of ramp edge */
	public double		Score;
	public double		X;
	public double		Y;

	/// <summary>
	/// Copy constructor: every field is a value type, so the copy shares nothing with re. A null re
	/// throws NullReferenceException.
	/// </summary>
	public RampEdge (RampEdge re)
	{
		Polarity	= re.Polarity;
		Strength	= re.Strength;
		Start		= re.Start;
		End		 	= re.End;
		StartVal	= re.StartVal;
		EndVal		= re.EndVal;
		Angle		= re.Angle;
		Score		= re.Score;
		X			= re.X;
		Y			= re.Y;						
	}

	public RampEdge()
	{
	}
};
}
