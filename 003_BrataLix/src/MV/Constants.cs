using System;
using System.ComponentModel.Design;

using WeldSDK;
using WeldSDK.MV;

using XAudioSDK;
using ZalbeRia;

using WSDKVersion = System.Version;

namespace BrataLix.MV
{
class Constants
{
	/// <summary>
	/// A fixed count of score functions.
	/// </summary>
	public static int NumScoreFunctions	{ get { return 6; } }
}
};
