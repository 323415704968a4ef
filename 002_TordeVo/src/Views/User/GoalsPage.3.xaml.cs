/*
 * Adds a publicly readable and writable goal selection to the partial goals page class, which
 * derives from AppContentPage.
 */
using TordeVo.Controls;
using TordeVo.Enums;
using TordeVo.Enums.Components;
using TordeVo.Models;
using TordeVo.Models.ControlModels;
using TordeVo.Navigation;
using TordeVo.ViewModels;
using TordeVo.ViewModels.User;
using TordeVo.Views.ContentPages;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;
using Prism.Navigation;
using Sharpnado.CollectionView.Maui.Views;

namespace TordeVo.Views.User;

public partial class GoalsPage : AppContentPage
{
    /// <summary>
    /// Plain auto-property: setting it only stores the value and raises no property-change
    /// notification, so bindings will not see later assignments.
    /// </summary>
    public Goal SelectedGoal {get; set;}
}
