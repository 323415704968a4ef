/*
 * Starts the MAUI application on Android. Before building the app from MauiProgram, it adds an
 * Entry handler mapping that tints the native edit text's background black, which recolours its
 * underline.
 */
using System;
using Akavache;
using Android.App;
using Android.Content.Res;
using Android.Runtime;
using TordeVo.Controls;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.ApplicationModel;

namespace TordeVo
{
    [Application]
    public class MainApplication(IntPtr handle, JniHandleOwnership ownership) : MauiApplication(handle, ownership)
    {
        protected override MauiApp CreateMauiApp()
        {
            // https://github.com/dotnet/maui/issues/8223
            EntryHandler.Mapper.AppendToMapping("RemoveUnderLine", (r, v) =>
            {
                // TransparentEntry keeps its own background tint, and platform views that are not
                // AppCompatEditText are left unchanged.
                if (v is TransparentEntry) return;

                (r.PlatformView as AndroidX.AppCompat.Widget.AppCompatEditText)?.BackgroundTintList = ColorStateList.ValueOf(Microsoft.Maui.Graphics.Colors.Black.ToAndroid());
            });

            return MauiProgram.CreateMauiApp();
        }
    }
}
