/*
 * Builds the credit cards list page by loading its XAML markup.
 */
using TordeVo.Controls;

namespace TordeVo.Views.Convocation;

public partial class CreditCardsListPage : AppContentPage
{
	public CreditCardsListPage()
	{
		InitializeComponent();
	}
}
