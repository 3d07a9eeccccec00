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
	/// The count of score functions, one per EdgeScoreFuncType value.
	/// </summary>
	public static int NumScoreFunctions	{ get { return 7; } }
}
};
