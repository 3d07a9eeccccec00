/*
 * Flag enums nested in Camera: Imaging is the zero option, and FlipBoth is FlipVertical |
 * FlipHorizontal, 1 | 2 = 3.
 */
using System;
using System.ComponentModel.Design;

using WeldSDK;

namespace BrataLix
{
public partial class Camera
{

[System.Flags] public enum CameraFunctionalOptions
{
	Imaging		 = 0x00000000,
	Thermography = 0x00000001,
};

[System.Flags] public enum FlipModes
{
	None        = 0x00000000,
	FlipVertical = 0x00000001,
	FlipHorizontal  = 0x00000002,
	FlipBoth    = 0x00000003
};

}

}
