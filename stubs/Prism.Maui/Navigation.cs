// Stand-in for Prism.Maui's page navigation, which this machine cannot get: only the members the app
// calls. Pages registered by name are created through the container, get their view model and the
// registered page behaviors, and are set as the window's page ("/A/B", absolute) or pushed on the
// window's NavigationPage ("A/B", relative; modally when there is none), popup pages on Mopups' popup
// stack; the pages and their view models get IInitialize, IConfirmNavigationAsync, INavigatedAware
// and IDestructible calls.
using Microsoft.Maui.Controls;
using Mopups.Pages;
using Mopups.Services;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Navigation
{
    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware { }

    public interface IConfirmNavigationAsync
    {
        Task<bool> CanNavigateAsync(INavigationParameters parameters);
    }

    public interface IDestructible
    {
        void Destroy();
    }

    public interface INavigationResult
    {
        bool Success { get; }
        Exception Exception { get; }
    }

    internal class NavigationResult : INavigationResult
    {
        public NavigationResult(Exception exception = null) => Exception = exception;

        public bool Success => Exception == null;
        public Exception Exception { get; }
    }

    internal class NavigationException : Exception
    {
        public NavigationException(string message) : base(message) { }
    }

    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null);
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null);
        Task<INavigationResult> GoBackToAsync(string name, INavigationParameters parameters = null);
    }

    public static class NavigationServiceExtensions
    {
        public static Task<INavigationResult> NavigateAsync(this INavigationService service, string name, params (string Key, object Value)[] parameters) =>
            service.NavigateAsync(name, ToParameters(parameters));

        private static NavigationParameters ToParameters((string Key, object Value)[] parameters)
        {
            var result = new NavigationParameters();
            foreach (var (key, value) in parameters)
                result.Add(key, value);
            return result;
        }
    }

    internal static class NavigationRegistry
    {
        public static readonly Dictionary<string, (Type View, Type ViewModel)> Views = new();
        public static readonly List<Type> PageBehaviors = new();
    }

    /// <summary>The app's one navigation service: it works on the window Prism created (else the
    /// application's first window).</summary>
    internal class PageNavigationService : INavigationService
    {
        private readonly IContainerProvider _container;

        /// <summary>
        /// Prism.Maui gives each page its own scoped navigation service that navigates relative to
        /// that page; here a single instance serves the app and relative names are resolved from
        /// the top popup or the top page of the window.
        /// </summary>
        public PageNavigationService(IContainerProvider container) => _container = container;

        internal Window Window { get; set; }

        /// <summary>The popups opened by navigation, on top of the pages until one goes back or away.</summary>
        private readonly List<PopupPage> _popups = new();

        private Window CurrentWindow =>
            Window ?? Application.Current?.Windows.FirstOrDefault() ?? throw new NavigationException("There is no window to navigate in");

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null)
        {
            try
            {
                var window = CurrentWindow;
                _popups.RemoveAll(p => !MopupService.Instance.PopupStack.Contains(p));
                var segments = (name ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
                if (segments.Length == 0)
                    throw new NavigationException("No page name was given");
                var absolute = name.StartsWith('/') || window.Page == null;
                var from = absolute ? AllPages(window).Concat(_popups).ToList() : new List<Page> { _popups.LastOrDefault() ?? Leaf(TopPage(window)) };
                if (from.Count > 0 && !await CanNavigateAsync(from[^1], parameters))
                    throw new NavigationException("The current page refused the navigation");

                var created = new List<(Page Page, NavigationParameters Parameters)>();
                var host = absolute ? null : TopPage(window);
                Page root = null;
                foreach (var segment in segments)
                {
                    var parts = segment.Split('?', 2);
                    var segmentParameters = new NavigationParameters(parts.Length > 1 ? parts[1] : null);
                    foreach (var entry in parameters ?? Enumerable.Empty<KeyValuePair<string, object>>())
                        segmentParameters.Add(entry.Key, entry.Value);
                    var page = CreatePage(parts[0]);
                    Each<IInitialize>(page, i => i.Initialize(segmentParameters));
                    created.Add((page, segmentParameters));

                    if (page is PopupPage popup)
                    {
                        await MopupService.Instance.PushAsync(popup);
                        _popups.Add(popup);
                    }
                    else if (host == null)
                        root = page;
                    else if (host is NavigationPage navigationPage)
                        await navigationPage.PushAsync(page, false);
                    else
                    {
                        await SetRootAsync(window, root);
                        await host.Navigation.PushModalAsync(page, false);
                    }
                    if (host is not NavigationPage || page is NavigationPage)
                        host = page;
                }
                if (absolute)
                    foreach (var popup in from.OfType<PopupPage>())
                        await ClosePopupAsync(popup);
                await SetRootAsync(window, root);

                foreach (var page in from)
                    Each<INavigatedAware>(page, a => a.OnNavigatedFrom(parameters ?? new NavigationParameters()));
                if (absolute)
                    foreach (var page in from)
                        Each<IDestructible>(page, d => d.Destroy());
                foreach (var (page, pageParameters) in created)
                    Each<INavigatedAware>(page, a => a.OnNavigatedTo(pageParameters));
                return new NavigationResult();
            }
            catch (Exception e)
            {
                return new NavigationResult(e);
            }
        }

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null) => GoBackAsync(null, parameters);

        public Task<INavigationResult> GoBackToAsync(string name, INavigationParameters parameters = null) =>
            GoBackAsync(name ?? throw new ArgumentNullException(nameof(name)), parameters);

        /// <summary>Pops the top page (a modal one first), or every page above the one named.</summary>
        private async Task<INavigationResult> GoBackAsync(string name, INavigationParameters parameters)
        {
            try
            {
                var window = CurrentWindow;
                var backParameters = new NavigationParameters { Mode = NavigationMode.Back };
                foreach (var entry in parameters ?? Enumerable.Empty<KeyValuePair<string, object>>())
                    backParameters.Add(entry.Key, entry.Value);
                _popups.RemoveAll(p => !MopupService.Instance.PopupStack.Contains(p));
                if (name == null && _popups.LastOrDefault() is { } popup)
                {
                    if (!await CanNavigateAsync(popup, backParameters))
                        throw new NavigationException("The current page refused the navigation");
                    await ClosePopupAsync(popup);
                    Each<INavigatedAware>(popup, a => a.OnNavigatedFrom(backParameters));
                    Each<INavigatedAware>(_popups.LastOrDefault() ?? Leaf(TopPage(window)), a => a.OnNavigatedTo(backParameters));
                    Each<IDestructible>(popup, d => d.Destroy());
                    return new NavigationResult();
                }
                var top = TopPage(window);
                var from = Leaf(top);
                if (from == null)
                    throw new NavigationException("There is no page to go back from");
                if (!await CanNavigateAsync(from, backParameters))
                    throw new NavigationException("The current page refused the navigation");

                var removed = new List<Page>();
                var modals = window.Page.Navigation.ModalStack;
                if (name == null && modals.Count > 0 && (top is not NavigationPage n || n.Navigation.NavigationStack.Count < 2))
                    removed.Add(await window.Page.Navigation.PopModalAsync(false));
                else if (top is NavigationPage navigationPage)
                {
                    var stack = navigationPage.Navigation.NavigationStack;
                    var target = name == null ? stack.Count - 2 : LastIndexOf(stack, name);
                    if (target < 0)
                        throw new NavigationException(name == null ? "There is no page to go back to" : $"{name} is not in the navigation stack");
                    for (var i = stack.Count - 2; i > target; i--)
                    {
                        removed.Add(stack[i]);
                        navigationPage.Navigation.RemovePage(stack[i]);
                    }
                    removed.Insert(0, await navigationPage.PopAsync(false));
                }
                else
                    throw new NavigationException("There is no page to go back to");

                Each<INavigatedAware>(from, a => a.OnNavigatedFrom(backParameters));
                Each<INavigatedAware>(Leaf(TopPage(window)), a => a.OnNavigatedTo(backParameters));
                foreach (var page in removed)
                    Each<IDestructible>(page, d => d.Destroy());
                return new NavigationResult();
            }
            catch (Exception e)
            {
                return new NavigationResult(e);
            }
        }

        private async Task ClosePopupAsync(PopupPage popup)
        {
            _popups.Remove(popup);
            if (MopupService.Instance.PopupStack.Contains(popup))
                await MopupService.Instance.RemovePageAsync(popup);
        }

        /// <summary>The root page goes into the window once its NavigationPage holds its pages.</summary>
        private static async Task SetRootAsync(Window window, Page root)
        {
            if (root == null || window.Page == root)
                return;
            while (window.Page?.Navigation.ModalStack.Count > 0)
                await window.Page.Navigation.PopModalAsync(false);
            window.Page = root;
        }

        private static int LastIndexOf(IReadOnlyList<Page> stack, string name)
        {
            for (var i = stack.Count - 2; i >= 0; i--)
                if (NameOf(stack[i]) == name)
                    return i;
            return -1;
        }

        private static string NameOf(Page page) =>
            NavigationRegistry.Views.FirstOrDefault(v => v.Value.View == page.GetType()).Key ?? page.GetType().Name;

        /// <summary>
        /// Prism resolves every registered view from its container; here a view with a
        /// parameterless constructor is built by that constructor and skips the container, so only
        /// views without one get constructor injection.
        /// </summary>
        private Page CreatePage(string name)
        {
            Type viewType, viewModelType = null;
            if (NavigationRegistry.Views.TryGetValue(name, out var registration))
                (viewType, viewModelType) = registration;
            else if (name == nameof(NavigationPage))
                viewType = typeof(NavigationPage);
            else
                throw new NavigationException($"No page is registered for navigation as {name}");

            // Views are built by their parameterless constructor when they have one (NavigationPage(Page root)
            // would otherwise get a blank root page).
            var view = viewType.GetConstructor(Type.EmptyTypes) is { } constructor ? constructor.Invoke(null) : _container.Resolve(viewType);
            if (view is not Page page)
                throw new NavigationException($"{name} is not a page");
            foreach (var behavior in NavigationRegistry.PageBehaviors)
                page.Behaviors.Add((Behavior)_container.Resolve(behavior));
            ViewModelLocator.Autowire(page, viewModelType, _container);
            return page;
        }

        private static async Task<bool> CanNavigateAsync(Page page, INavigationParameters parameters)
        {
            parameters ??= new NavigationParameters();
            foreach (var target in Targets(page).OfType<IConfirmNavigationAsync>())
                if (!await target.CanNavigateAsync(parameters))
                    return false;
            return true;
        }

        /// <summary>The top modal page, else the window's page.</summary>
        private static Page TopPage(Window window) => window.Page?.Navigation.ModalStack.LastOrDefault() ?? window.Page;

        private static Page Leaf(Page page) => page is NavigationPage n ? n.CurrentPage ?? n : page;

        private static List<Page> AllPages(Window window)
        {
            var pages = new List<Page>();
            if (window.Page == null)
                return pages;
            foreach (var page in window.Page.Navigation.ModalStack.Prepend(window.Page))
            {
                pages.Add(page);
                if (page is NavigationPage navigationPage)
                    pages.AddRange(navigationPage.Navigation.NavigationStack);
            }
            return pages;
        }

        private static IEnumerable<object> Targets(Page page) =>
            page == null ? [] : page.BindingContext == null || page.BindingContext == page ? [page] : [page, page.BindingContext];

        private static void Each<T>(Page page, Action<T> action)
        {
            foreach (var target in Targets(page).OfType<T>())
                action(target);
        }
    }
}

namespace Prism.Navigation.Xaml
{
    /// <summary>{prism:GoBack}: a command that goes back one page.</summary>
    public class GoBackExtension : IMarkupExtension<System.Windows.Input.ICommand>
    {
        /// <summary>
        /// Prism's markup extensions navigate with the navigation service of the page that holds
        /// the element; this command always resolves the app-wide service from ContainerLocator and
        /// drops the returned navigation result, so a failed navigation goes unreported.
        /// </summary>
        public System.Windows.Input.ICommand ProvideValue(IServiceProvider serviceProvider) =>
            new Command(async () => await ContainerLocator.Container.Resolve<INavigationService>().GoBackAsync());

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    /// <summary>{prism:NavigateTo Name}: a command that opens the page registered under Name.</summary>
    public class NavigateToExtension : IMarkupExtension<System.Windows.Input.ICommand>
    {
        public string Name { get; set; }

        public System.Windows.Input.ICommand ProvideValue(IServiceProvider serviceProvider) =>
            new Command(async () => await ContainerLocator.Container.Resolve<INavigationService>().NavigateAsync(Name));

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
