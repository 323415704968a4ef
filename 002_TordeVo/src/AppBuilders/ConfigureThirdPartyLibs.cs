/*
 * Initialize calls Sharpnado TaskLoaderView's Initializer with both flags set to true.
 */
using Sharpnado.TaskLoaderView;

namespace TordeVo.AppBuilders;

public static class ConfigureThirdPartyLibs
{
	public static void Initialize()
	{
		Initializer.Initialize(true, true);
	}
}
