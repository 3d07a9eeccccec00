using System;
using System.ComponentModel.Design;

using WeldSDK;
using WeldSDK.MV;

using XAudioSDK;
using ZalbeRia;

using WSDKVersion = System.Version;

namespace BrataLix.MV
{
public class Edge
{
	/// <summary>
	/// Edge X and Y are kept next to Position, which is measured along the search.
	/// </summary>
	public EdgePolarity		Polarity;		/* Pos Polarity means Black is L, White is R */
	public double			Strength;
	public double			Position;
	public double			Score;
	public double			X;
	public double			Y;

};
}
