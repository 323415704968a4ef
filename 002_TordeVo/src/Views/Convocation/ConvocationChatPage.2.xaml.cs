/*
 * Loads the chat page's XAML layout, then binds it to the view model passed into the constructor.
 */
using TordeVo.Controls;
using TordeVo.ViewModels.Convocation;
using CommunityToolkit.Maui;

namespace TordeVo.Views.Convocation;

public partial class ConvocationChatPage : AppContentPage
{
	public ConvocationChatPage(ConvocationChatPageViewModel vm) : base()
	{
		InitializeComponent();
		BindingContext = vm;
	}
}
