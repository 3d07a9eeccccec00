using System;
using System.ComponentModel.Design;

using WeldSDK;
using WeldSDK.MV;

using XAudioSDK;
using ZalbeRia;

using WSDKVersion = System.Version;

namespace BrataLix.MV
{
public class RampEdgePair
{
	public EdgePolarity		Polarity;
	public double			Position;
	public double			Width;
	public double			InterDistance;/* Distance between inner edges of ramp (midpts)*/
	public double			Score;

	public RampEdge			LeftEdge;
	public double			LeftSidePosition;/* Center of LE bot, distance */
	public double			LeftSideWidth;/* "width" of LE bot (along edge) */
	public double			LeftSideHeight;/* diff in values between "flat"(SV/EV) and "top"(EV/SV) ends */



	public RampEdge			RightEdge;
	public double			RightSidePosition;/* Center of RE bot, distance */
	public double			RightSideWidth;/* "width" of RE bot (along edge)*/
	public double			RightSideHeight;/* diff in values between "flat"(SV/EV) and "top"(EV/SV) ends */


	/// <summary>
	/// Deep copy: both RampEdges are copied with new instances, so changes to the copy don't reach
	/// rep. If either edge of rep is null, this throws.
	/// </summary>
	public RampEdgePair (RampEdgePair rep)
	{
		Polarity	= rep.Polarity;
		Position	= rep.Position;
		Width		= rep.Width;
		InterDistance = rep.InterDistance;
		Score		= rep.Score;

		LeftEdge				= new RampEdge (rep.LeftEdge);
		LeftSidePosition		= rep.LeftSidePosition;
		LeftSideWidth			= rep.LeftSideWidth;
		LeftSideHeight			= rep.LeftSideHeight;

		RightEdge				= new RampEdge (rep.RightEdge);
		RightSidePosition		= rep.RightSidePosition;
		RightSideWidth			= rep.RightSideWidth;
		RightSideHeight			= rep.RightSideHeight;						
	}

	public RampEdgePair()
	{
	}
};
}
