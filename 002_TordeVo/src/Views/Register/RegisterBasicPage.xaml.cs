/*
 * A registration page whose gender entry hides the on-screen keyboard whenever it gains focus.
 */
using System;
using System.Threading.Tasks;
using TordeVo.Controls;
using TordeVo.ViewModels.Register;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace TordeVo.Views.Register;

public partial class RegisterBasicPage : AppContentPage
{
	public RegisterBasicPage()
	{
		InitializeComponent();
    }

    private void OnGenderEntryFocused(object sender, FocusEventArgs e)
    {
        if (sender is Entry entry)
        {
            // The handler returns at once; the hide task is discarded rather than awaited.
            _ = HideSoftInput(entry);
        }
    }

    private static async Task HideSoftInput(Entry entry)
    {
        // The hide is requested only while the keyboard is actually showing.
        if (entry.IsSoftInputShowing())
        {
            await entry.HideSoftInputAsync(System.Threading.CancellationToken.None);
        }
    }
}
