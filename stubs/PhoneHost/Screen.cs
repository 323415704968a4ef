// Part of the PhoneHost stand-in: prints what the phone would show, as text, and finds the
// controls that a user's action names.
using System.Collections;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using Microsoft.Maui;

namespace PhoneHost;

public static class Screen
{
    public static Page? CurrentPage(Window? window)
    {
        var page = window?.Page;
        while (true)
        {
            switch (page)
            {
                case NavigationPage nav when nav.CurrentPage is not null: page = nav.CurrentPage; break;
                case FlyoutPage flyout: page = flyout.Detail; break;
                case TabbedPage tabs when tabs.CurrentPage is not null: page = tabs.CurrentPage; break;
                default: return page;
            }
        }
    }

    public static string Describe(Page? page, IEnumerable<Page> popups)
    {
        var text = new StringBuilder();
        if (page is null)
            return "(no page)";

        text.AppendLine($"== {page.GetType().Name}" + (string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\"")
                        + (page.BindingContext is null ? "" : $" [{page.BindingContext.GetType().Name}]"));
        Walk(page, text, "  ");
        foreach (var popup in popups)
        {
            text.AppendLine($"== popup {popup.GetType().Name}");
            Walk(popup, text, "  ");
        }
        return text.ToString().TrimEnd();
    }

    private static void Walk(Element element, StringBuilder text, string indent)
    {
        if (element is VisualElement { IsVisible: false })
            return;

        switch (element)
        {
            case Label label:
                var labelText = label.FormattedText is { } formatted ? string.Concat(formatted.Spans.Select(s => s.Text)) : label.Text;
                if (!string.IsNullOrWhiteSpace(labelText)) text.AppendLine($"{indent}{labelText}");
                return;
            case Button button:
                text.AppendLine($"{indent}[{button.Text}]" + (button.IsEnabled ? "" : " (disabled)"));
                return;
            case Entry entry:
                text.AppendLine($"{indent}<{(entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? "****" : entry.Text)}> {entry.Placeholder}");
                return;
            case WebView web:
                text.AppendLine($"{indent}(web page {(web.Source as UrlWebViewSource)?.Url})");
                return;
            case CheckBox box:
                text.AppendLine($"{indent}[{(box.IsChecked ? "x" : " ")}]");
                return;
            case Image { Source: StreamImageSource }:
                text.AppendLine($"{indent}(picture)");
                return;
            case Editor editor:
                text.AppendLine($"{indent}<{editor.Text}> {editor.Placeholder}");
                return;
            case ItemsView items when items.ItemsSource is IEnumerable source:
                var selected = (items as SelectableItemsView)?.SelectedItem;
                foreach (var item in source)
                {
                    text.AppendLine($"{indent}- item" + (item == selected ? " (selected)" : ""));
                    if (ItemContent(items, item) is Element content) Walk(content, text, indent + "  ");
                }
                return;
        }

        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            Walk(child, text, indent);
        if (element is ContentPage { Content: { } pageContent } && !((IVisualTreeElement)element).GetVisualChildren().Any())
            Walk(pageContent, text, indent);
    }

    // Items have no native list here, so each is made from its template the way the list would.
    private static object? ItemContent(ItemsView items, object item)
    {
        var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
        if (template?.CreateContent() is not BindableObject content)
            return null;
        // In the list, so that bindings to the page's view model (RelativeSource) find it.
        if (content is Element element) element.Parent = items;
        content.BindingContext = item;
        return content;
    }

    public static IEnumerable<Element> All(Element root)
    {
        yield return root;
        var children = ((IVisualTreeElement)root).GetVisualChildren().OfType<Element>().ToList();
        if (root is ContentPage { Content: { } content } && children.Count == 0) children.Add(content);
        if (root is ItemsView { ItemsSource: IEnumerable source } items)
            children.AddRange(source.Cast<object>().Select(item => ItemContent(items, item)).OfType<Element>());
        foreach (var child in children)
            foreach (var element in All(child))
                yield return element;
    }

    private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<WebView, string> Loaded = new();

    /// <summary>
    /// The phone's web views load what they are given: each new URL on screen is fetched and the
    /// view raises Navigated with the outcome, as a browser engine would once the page is in.
    /// </summary>
    public static async Task LoadWebViews(IEnumerable<Element> roots)
    {
        foreach (var view in roots.SelectMany(All).OfType<WebView>().ToList())
        {
            if (view.Source is not UrlWebViewSource { Url: { Length: > 0 } url } || Loaded.TryGetValue(view, out var done) && done == url)
                continue;
            Loaded.AddOrUpdate(view, url);
            var result = WebNavigationResult.Success;
            try
            {
                using var http = new HttpClient();
                (await http.GetAsync(url)).EnsureSuccessStatusCode();
            }
            catch (Exception)
            {
                result = WebNavigationResult.Failure;
            }
            ((IWebViewController)view).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, view.Source, url, result));
        }
    }

    /// <summary>What the user sees: the element and every view around it visible (a hidden one can't be touched).</summary>
    private static bool Shown(Element element)
    {
        for (var view = element; view is not null; view = view.Parent)
            if (view is VisualElement { IsVisible: false })
                return false;
        return true;
    }

    /// <summary>A button by its text (an enabled one first, list items included), a tappable text or named view, else a command of the page's view model by name.</summary>
    public static bool Tap(Page page, string name)
    {
        var all = All(page).ToList();
        var button = all.OfType<Button>().Where(b => Shown(b) && string.Equals(b.Text, name, StringComparison.OrdinalIgnoreCase))
            .OrderBy(b => b.IsEnabled ? 0 : 1).FirstOrDefault();
        if (button is not null)
        {
            // A disabled button takes no tap.
            if (!button.IsEnabled)
                return false;
            if (button.Command is { } command && command.CanExecute(button.CommandParameter)) command.Execute(button.CommandParameter);
            else ((IButtonController)button).SendClicked();
            return true;
        }

        // A text in a list's item: the item's tap gesture runs, else the list selects the item.
        foreach (var items in all.OfType<ItemsView>().Where(Shown))
            foreach (var item in items.ItemsSource as IEnumerable ?? Array.Empty<object>())
            {
                if (ItemContent(items, item) is not View content) continue;
                var label = All(content).OfType<Label>().FirstOrDefault(l => string.Equals(l.Text, name, StringComparison.OrdinalIgnoreCase)
                    || l.FormattedText?.Spans.Any(s => string.Equals(s.Text, name, StringComparison.OrdinalIgnoreCase)) == true);
                if (label is null) continue;
                for (Element? view = label; view is View tappable && view != items; view = view.Parent)
                    if (RunTaps(tappable))
                        return true;
                if (items is not SelectableItemsView list) continue;
                list.SelectedItem = item;
                return true;
            }

        // A text with a tap gesture on it or on the view around it, or a view by its x:Name.
        var touched = all.OfType<Label>().Where(l => string.Equals(l.Text, name, StringComparison.OrdinalIgnoreCase)).Cast<Element>()
            .Concat(all.Select(e => e.FindByName(name)).OfType<View>());
        foreach (var element in touched.Where(Shown))
        {
            for (Element? view = element; view is View tappable; view = view.Parent)
            {
                if (RunTaps(tappable))
                    return true;
            }
        }

        var vm = page.BindingContext;
        var property = vm?.GetType().GetProperties().FirstOrDefault(p => typeof(ICommand).IsAssignableFrom(p.PropertyType)
            && (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(p.Name, name + "Command", StringComparison.OrdinalIgnoreCase)));
        if (property?.GetValue(vm) is not ICommand vmCommand || !vmCommand.CanExecute(null))
            return false;
        vmCommand.Execute(null);
        return true;
    }

    /// <summary>
    /// The finger drags a swipe view (by its x:Name, or one showing the text) across its whole width, left to right.
    /// The phone first lays it out on a screen 360 wide (each view at its requested size, else the screen's width),
    /// then reports the drag and, past its end, invokes the left items, as Android does in Execute mode.
    /// </summary>
    public static bool Swipe(Page page, string name)
    {
        var swipe = All(page).OfType<SwipeView>().FirstOrDefault(v => v.StyleId == name
            || All(v).OfType<Label>().Any(l => string.Equals(l.Text, name, StringComparison.OrdinalIgnoreCase)));
        if (swipe is null)
            return false;
        // On the phone a popup has its own view in the app's window, kept while it closes: the drag's animations run on it.
        if (page is Mopups.Pages.PopupPage && page.Handler is null && Application.Current?.Windows.FirstOrDefault()?.Handler?.MauiContext is { } context)
        {
            var handler = new ScreenViewHandler();
            handler.SetMauiContext(context);
            page.Handler = handler;
        }
        foreach (var view in All(swipe).OfType<VisualElement>())
#pragma warning disable CS0618 // the bounds a native layout pass would give
            view.Layout(new Rect(0, 0, view.WidthRequest > 0 ? view.WidthRequest : 360, view.HeightRequest > 0 ? view.HeightRequest : 60));
#pragma warning restore CS0618
        var controller = (ISwipeView)swipe;
        controller.SwipeStarted(new SwipeViewSwipeStarted(SwipeDirection.Right));
        controller.SwipeChanging(new SwipeViewSwipeChanging(SwipeDirection.Right, swipe.Width));
        foreach (var item in swipe.LeftItems.OfType<SwipeItemView>())
            item.OnInvoked();
        controller.SwipeEnded(new SwipeViewSwipeEnded(SwipeDirection.Right, true));
        return true;
    }

    /// <summary>Runs every tap gesture of the view, as the phone does; false when it has none.</summary>
    private static bool RunTaps(View tappable)
    {
        var taps = tappable.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
        foreach (var tap in taps)
        {
            if (tap.Command is { } tapCommand) tapCommand.Execute(tap.CommandParameter);
            // The gesture's own tap: internal to MAUI, as the platform's touch handling calls it.
            else typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(tap, [tappable, null]);
        }
        return taps.Count > 0;
    }

    /// <summary>
    /// Types into the view model property that an entry binds, as the entry would; else into the
    /// property of an app's own view on the page that its entries bind (a form such as the address form).
    /// </summary>
    public static bool Type(Page page, string property, string value)
    {
        PropertyInfo? Writable(object? target) => target?.GetType().GetProperties()
            .FirstOrDefault(p => p.CanWrite && string.Equals(p.Name, property, StringComparison.OrdinalIgnoreCase));
        var target = Writable(page.BindingContext) is null
            ? All(page).FirstOrDefault(e => e.GetType().Assembly != typeof(Element).Assembly && Writable(e)?.DeclaringType == e.GetType())
            : page.BindingContext;
        if (Writable(target) is not { } info)
            return false;
        info.SetValue(target, Convert.ChangeType(value, Nullable.GetUnderlyingType(info.PropertyType) ?? info.PropertyType));
        return true;
    }
}

/// <summary>The phone's side of a view drawn in the app's window.</summary>
sealed class ScreenViewHandler() : Microsoft.Maui.Handlers.ViewHandler<IView, object>(ViewMapper)
{
    protected override object CreatePlatformView() => new();
}
