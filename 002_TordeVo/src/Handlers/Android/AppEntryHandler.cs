/*
 * An Android Entry handler that hides the text cursor for AppEntry controls. Any other Entry keeps
 * the default cursor.
 */
using TordeVo.Controls;
using Microsoft.Maui;
using Microsoft.Maui.Handlers;

namespace TordeVo.Handlers.Android;

public class AppEntryHandler : EntryHandler
{
    protected override void ConnectHandler(object platformView)
    {
        // The base call creates the native view first, so it exists before it is adjusted.
        base.ConnectHandler(platformView);
        if (platformView is not AndroidX.AppCompat.Widget.AppCompatEditText nativeView) return;

        if (VirtualView is AppEntry entry)
        {
            nativeView.SetCursorVisible(false);
        }
    }
}
