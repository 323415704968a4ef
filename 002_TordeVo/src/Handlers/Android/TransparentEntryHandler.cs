/*
 * An Android Entry handler that makes the native edit box fully transparent.
 */
using Microsoft.Maui;
using Microsoft.Maui.Handlers;

namespace TordeVo.Handlers.Android;

public class TransparentEntryHandler : EntryHandler
{
    protected override void ConnectHandler(object view)
    {
        base.ConnectHandler(view);
        if (view is not AndroidX.AppCompat.Widget.AppCompatEditText platformView) return;

        platformView.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
        // Clearing the tint as well as the background colour keeps the default tinted underline
        // from showing.
        platformView.BackgroundTintList = global::Android.Content.Res.ColorStateList.ValueOf(global::Android.Graphics.Color.Transparent);
    }
}
