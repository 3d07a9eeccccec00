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
public class EdgePair
{
	public double			Score;
	/// <summary>
	/// Example: edges at 10 and 30 give a Position of 20 and a Size of 20.
	/// </summary>
	public double			Position;/* Average of edge1 and edge2 positions, TCC or MCC depending if width was given in width finder */
	public double			Size;	/* Distance between the edge pair, aka ID */

	public Edge				Edge1;	/* First edge that occured*/

	public Edge 			Edge2;	/* Second Edge that occured */
   
};
}
