/*
 * Navigation contract built on Prism types. It can go back one step, back to a named page or back
 * to the root, or navigate by Uri. Each call takes parameters and returns an INavigationResult.
 */
using Prism.Navigation;

public interface INavigationServiceAAA
{
	Task<INavigationResult> GoBackToAsync(string name, INavigationParameters parameters);
	Task<INavigationResult> GoBackAsync(INavigationParameters parameters);
	Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters);
	Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters);
}
