using System;
using System.ComponentModel.Design;

using WeldSDK;
using WeldSDK.MV;

using XAudioSDK;
using ZalbeRia;

using WSDKVersion = System.Version;

namespace BrataLix.MV
{
/// <summary>
/// Left and right halves of a score function, each measured as a distance from the score midpoint:
/// it rises between X0 and X1 up to Y1, and falls on the right side the same way.
/// </summary>
public class EdgeScoreFunc
{
	public double XCutLeft;		/* Distance from the Score Midpt to the rising portion of the function */
	public double X1Left;		/* Distance from the Score Midpt to the peak X value of the function */
	public double X0Left;		/* Distance from the Score Midpt to first pt of non-zero rising portion of function */
	public double Y1Left;		/* Peak Y Value of the function(usually 1.0) */

	public double XCutRight;	/* Distance from the Score Midpt to the falling portion of the function */
	public double X1Right;		/* Distance from the Score Midpt to the end of the peak Y part of the function */
	public double X0Right;		/* Distance from the Score Midpt to first pt of non-zero falling portion of function */
	public double Y1Right;		/* Peak Y Value of the function(usually 1.0) */
};
}
