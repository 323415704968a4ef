/*
 * Adapts a C# delegate to the Java window-insets listener interface, so a lambda can handle
 * insets; whatever the delegate returns is passed back as the result.
 */
using System;
using Android.Views;
using AndroidX.Core.View;
using Java.Lang;
using View = Android.Views.View;

namespace TordeVo;

public class OnApplyWindowInsetsListener : Java.Lang.Object, IOnApplyWindowInsetsListener
{
    private readonly Func<View, WindowInsetsCompat, WindowInsetsCompat> _onApply;

    public OnApplyWindowInsetsListener(Func<View, WindowInsetsCompat, WindowInsetsCompat> onApply)
    {
        _onApply = onApply;
    }

    public WindowInsetsCompat OnApplyWindowInsets(View v, WindowInsetsCompat insets)
    {
        return _onApply(v, insets);
    }
}
