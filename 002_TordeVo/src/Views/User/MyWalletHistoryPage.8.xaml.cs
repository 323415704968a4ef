/*
 * Defines a page, derived from AppContentPage, whose constructor builds its layout from the paired
 * XAML markup.
 */
using TordeVo.Constants;
using TordeVo.Controls;
using TordeVo.Domain.Models;
using TordeVo.Toolkit.MarkupExtensions;
using TordeVo.ViewModels.User;
using Mopups.Services;
using Sharpnado.MaterialFrame;
using Sharpnado.Tabs;

namespace TordeVo.Views.User;
public partial class MyWalletHistoryPage : AppContentPage
{
	public MyWalletHistoryPage()
	{
		// Named XAML elements stay null until this call creates them.
		InitializeComponent();
	}
}
