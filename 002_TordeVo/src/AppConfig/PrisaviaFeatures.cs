/*
 * Feature key names; RegisterSkipAddress holds the string "Register.SkipAddress".
 */
namespace TordeVo.AppConfig;

public static class PrisaviaFeatures
{
	public const string RegisterSkipAddress = "Register.SkipAddress";
}
