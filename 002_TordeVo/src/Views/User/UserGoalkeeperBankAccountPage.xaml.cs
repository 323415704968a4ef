/*
 * Lifts a frame while the on-screen keyboard is shown and moves focus to an entry when the view
 * model reports that the Pix entry's visibility changed. Keyboard events come from static
 * KeyboardHelper events and are subscribed in the constructor and OnAppearing, then removed in
 * OnDisappearing. The view model handler is attached whenever the binding context changes or the
 * page appears, and detached when it disappears.
 */
using System;
using TordeVo.Helpers;
using TordeVo.ViewModels.User;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace TordeVo.Views.User;

public partial class UserGoalkeeperBankAccountPage
{
    public UserGoalkeeperBankAccountPage()
    {
        InitializeComponent();

        KeyboardHelper.KeyboardShown += OnKeyboardShown;
        KeyboardHelper.KeyboardHidden += OnKeyboardHidden;

        // A binding context already set by this point raises no later change event for this
        // handler, so it is wired here directly.
        if (BindingContext is not null)
            OnBindingContextChanged();

        BindingContextChanged += UserGoalkeeperBankAccountPage_BindingContextChanged;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Removing before adding keeps one handler when the constructor has already subscribed.
        KeyboardHelper.KeyboardShown  -= OnKeyboardShown;
        KeyboardHelper.KeyboardShown  += OnKeyboardShown;
        KeyboardHelper.KeyboardHidden -= OnKeyboardHidden;
        KeyboardHelper.KeyboardHidden += OnKeyboardHidden;

        // Reattaches the view model handler that OnDisappearing removed.
        OnBindingContextChanged();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        KeyboardHelper.KeyboardShown  -= OnKeyboardShown;
        KeyboardHelper.KeyboardHidden -= OnKeyboardHidden;

        if (BindingContext is UserGoalkeeperBankAccountPageViewModel vm)
            vm.PixEntryVisibilityChanged -= OnPixEntryVisibilityChanged;
    }


    private void OnKeyboardShown()
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // A negative TranslationY moves the frame up by 170 units, and the hidden handler
            // restores 0.
            FrameView.TranslationY = -170;
        });
    }

    private void OnKeyboardHidden()
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            FrameView.TranslationY = 0;
        });
    }

    private void UserGoalkeeperBankAccountPage_BindingContextChanged(object? sender, EventArgs e)
    {
        OnBindingContextChanged();
    }

    private void OnBindingContextChanged()
    {
        if (BindingContext is UserGoalkeeperBankAccountPageViewModel vm)
        {
            // Removing first keeps a single handler when this runs from both the constructor and
            // OnAppearing.
            vm.PixEntryVisibilityChanged -= OnPixEntryVisibilityChanged;
            vm.PixEntryVisibilityChanged += OnPixEntryVisibilityChanged;
        }
    }

    private void OnPixEntryVisibilityChanged(object? sender, EventArgs e)
    {
        if (BindingContext is not UserGoalkeeperBankAccountPageViewModel vm)
            return;
        
        if (vm.PixEntryVisible)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                AppEntry.Focus();
            });
        }
        else
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                AppEntry.Unfocus();
            });
        }
    }
}
