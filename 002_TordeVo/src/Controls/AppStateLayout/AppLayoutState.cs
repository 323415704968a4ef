/*
 * Layout states a screen can switch between, including loading, saving, error and custom.
 */
namespace TordeVo.Controls.AppStateLayout;

public enum AppLayoutState
{
	None,
	Loading,
	Saving,
	Success,
	Error,
	Empty,
	Custom
}
