/*
 * Flags set of platforms whose values are powers of two, so they combine: Android | Ios = 3.
 */
namespace TordeVo.Helpers;

[Flags]
public enum DevicePlatform
{
	Android = 1,
	Ios = 2,
	Uwp = 4
}
