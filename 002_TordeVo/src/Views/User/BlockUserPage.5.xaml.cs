/*
 * Shows one goalkeeper taken from a static field and passes it to the view model. The constructor
 * sets the bindings; each time the page appears it fills its controls, loads conditions, checks
 * favorite state, then clears the field.
 */
using CommunityToolkit.Maui.Extensions;
using TordeVo.Controls;
using TordeVo.Extensions;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services.Queries;
using TordeVo.Themes.Enums;
using TordeVo.ViewModels.User.Main;

namespace TordeVo.Views.User;

public partial class BlockUserPage : AppContentPage
{
    /// <summary>
    /// Shared by every instance; set it before the page appears, because OnAppearing reads it and
    /// then resets it.
    /// </summary>
    public static GoalkeeperModel? GoalkeeperToBlock;
    public BlockUserViewModel ViewModel => (BlockUserViewModel)BindingContext;
    public BlockUserPage(BlockUserViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        ((ImageButton)this.btnFavorite)?.SetBinding(Image.SourceProperty, new Binding("FavoriteIconType", BindingMode.OneWay, GoalkeeperHelper.FavoriteConverter, converterParameter: GoalkeeperToBlock));
        // The converter parameter keeps the field's value at construction, so a goalkeeper
        // assigned later never reaches these converters.
        this.imgGoalkeeper?.SetBinding(Image.SourceProperty, new Binding("ImageUrl", BindingMode.OneWay, GoalkeeperHelper.AvatarImageConverter, converterParameter: GoalkeeperToBlock));
        this.lblNickName?.SetBinding(Label.TextProperty, new Binding("NameAndNickName", BindingMode.OneWay, GoalkeeperHelper.NameConverter, converterParameter: GoalkeeperToBlock));
    }

    protected async override void OnAppearing()
    {
        base.OnAppearing();
        this.imgGoalkeeper.ImageUrl = GoalkeeperToBlock?.ImageUrl;
        this.lblNickName.Text = GoalkeeperToBlock?.NameAndNickName;
        this.ViewModel.GoalkeeperToBlock = GoalkeeperToBlock;
        await this.ViewModel.LoadConditionsAsync();
        await GoalkeeperHelper.VerifyIsFavoriteAsync((ImageButton)this.btnFavorite, GoalkeeperToBlock);
        // Cleared only after both awaits, so a later appearance with no new assignment shows null.
        GoalkeeperToBlock = null;
    }
}
