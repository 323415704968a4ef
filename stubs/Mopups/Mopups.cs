// Stand-in for the Mopups package, which this machine cannot get: only the members the app calls.
// A popup stack over the app's window: a pushed popup gets the window as parent (so app resources and
// themes apply) and its Appearing, then OnAppearingAnimationEndAsync; a removed one gets
// OnDisappearingAnimationBeginAsync, its Disappearing, then OnDisappearingAnimationEnd. Animations only
// carry the values the XAML sets: there is no screen to animate on.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Mopups.Enums;
using Mopups.Interfaces;
using Mopups.Pages;

namespace Mopups.Enums
{
    /// <summary>
    /// Popup pages are kept on a locked list, bottom first. Pushing adds a page and then shows it.
    /// Removing takes it off and then hides it. PopAll hides the pages from the top down, awaiting
    /// each before the next.
    /// </summary>
    public enum MoveAnimationOptions
    {
        Center,
        Bottom,
    }
}

namespace Mopups.Animations
{
    /// <summary>Reads an easing written by name in XAML ("SinOut", "CubicIn", ...).</summary>
    public class EasingNameConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string);

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            => typeof(Easing).GetField((string)value)?.GetValue(null) ?? Easing.Linear;
    }

    public class ScaleAnimation
    {
        public uint DurationIn { get; set; } = 200;
        public uint DurationOut { get; set; } = 200;
        [System.ComponentModel.TypeConverter(typeof(EasingNameConverter))]
        public Easing EasingIn { get; set; } = Easing.Linear;
        [System.ComponentModel.TypeConverter(typeof(EasingNameConverter))]
        public Easing EasingOut { get; set; } = Easing.Linear;
        public bool HasBackgroundAnimation { get; set; } = true;
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
    }
}

namespace Mopups.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(Animations.ScaleAnimation), typeof(PopupPage));

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        public Animations.ScaleAnimation Animation
        {
            get => (Animations.ScaleAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        protected virtual Task OnAppearingAnimationEndAsync() => Task.CompletedTask;

        protected virtual Task OnDisappearingAnimationBeginAsync() => Task.CompletedTask;

        protected virtual void OnDisappearingAnimationEnd() { }

        internal async Task ShowAsync()
        {
            // Pages only appear inside a window that the application holds.
            Parent = Application.Current?.Windows.FirstOrDefault();
            SendAppearing();
            await OnAppearingAnimationEndAsync();
        }

        internal async Task HideAsync()
        {
            await OnDisappearingAnimationBeginAsync();
            SendDisappearing();
            OnDisappearingAnimationEnd();
            Parent = null;
        }
    }
}

namespace Mopups.Interfaces
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Mopups.Services
{
    public class MopupService : IPopupNavigation
    {
        private readonly List<PopupPage> _stack = new();

        public static IPopupNavigation Instance { get; } = new MopupService();

        /// <summary>Bottom first; the last one is on top.</summary>
        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (_stack)
                    return _stack.ToArray();
            }
        }

        /// <summary>
        /// The animate flag is ignored in this stub, unlike Mopups, which animates the popup in and
        /// out when it is true.
        /// </summary>
        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (_stack)
            {
                if (_stack.Contains(page))
                    throw new InvalidOperationException("The page is already on the popup stack");
                _stack.Add(page);
            }
            await page.ShowAsync();
        }

        public Task PopAsync(bool animate = true) =>
            RemovePageAsync(PopupStack.LastOrDefault() ?? throw new InvalidOperationException("The popup stack is empty"), animate);

        public async Task PopAllAsync(bool animate = true)
        {
            foreach (var page in PopupStack.Reverse())
                await RemovePageAsync(page, animate);
        }

        public async Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            lock (_stack)
            {
                if (!_stack.Remove(page))
                    throw new InvalidOperationException("The page is not on the popup stack");
            }
            await page.HideAsync();
        }
    }
}

namespace Mopups.Hosting
{
    public static class AppHostBuilderExtensions
    {
        /// <summary>The popup stack needs no platform set-up here.</summary>
        public static MauiAppBuilder ConfigureMopups(this MauiAppBuilder builder) => builder;
    }
}
