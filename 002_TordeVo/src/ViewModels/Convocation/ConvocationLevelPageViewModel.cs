/*
 * Lets the user pick a convocation level from the static level list and sends the choice back to
 * the page that opened it. Initialize reads an incoming PlaceParameters to preselect its level and
 * to learn whether the caller came from place selection. SelectItem writes the chosen level into
 * that same PlaceParameters object and navigates back with it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TordeVo.Extensions;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.StaticData;
using Prism.Navigation;

namespace TordeVo.ViewModels.Convocation;

public partial class ConvocationLevelPageViewModel : ViewModelBase
{
    [ObservableProperty]
    private AppObservableCollection<ConvocationLevelItem> _levels;

    [ObservableProperty]
    private PlaceParameters _placeParameters;

    [ObservableProperty]
    private bool _isComingFromPlaceSelection;

    [ObservableProperty]
    private ConvocationLevelItem _selectedLevel;

    public IAsyncRelayCommand<ConvocationLevelItem> SelectItemCommand { get; private set; }
    
    public ConvocationLevelPageViewModel(INavigationService navigationService)
        : base(navigationService)
    {
        // Entries with a null Level are dropped, so every listed item maps to a
        // ConvocationModelLevel.
        var dataCollection = 
            new AppObservableCollection<ConvocationLevelItem>(ConvocationLevelList.Data.Where(x => x.Level != null).ToList());

        // The Nenhum entry gets its own display name here, and SelectItem renames it again after a
        // choice.
        dataCollection.FirstOrDefault(x => x.Level == ConvocationModelLevel.Nenhum).Name = "Não quero informar";
        
        Levels = dataCollection;
        
        // The item argument is ignored, so the command is enabled only by the base class's
        // CanExecute.
        SelectItemCommand = new AsyncRelayCommand<ConvocationLevelItem>(SelectItem, x => CanExecute);
    }

    public override void Initialize(INavigationParameters parameters)
    {
        if (parameters.ContainsType<PlaceParameters>())
        {
            var value = parameters.GetValueOfType<PlaceParameters>();
            PlaceParameters = value;

            if (PlaceParameters.Level.HasValue)
            {
                // If no listed item has that level, SelectedLevel is set to null.
                SelectedLevel = Levels.FirstOrDefault(x => x.Level == PlaceParameters.Level);
            }
            
            IsComingFromPlaceSelection = parameters.GetValue<bool>(nameof(IsComingFromPlaceSelection));
        }
        base.Initialize(parameters);
    }

    private async Task SelectItem(ConvocationLevelItem? item)
    {
        using (Execute.Block(this))
        {
            SelectedLevel = item;
            if (PlaceParameters != null)
            {
                PlaceParameters.Level = item.Level;
            }
            
            Levels.FirstOrDefault(x => x.Level == ConvocationModelLevel.Nenhum).Name = "Não informado";
            
            if (IsComingFromPlaceSelection)
            {
                // When coming from place selection, navigation pops back to ConvocationPage
                // instead of one page, and the return skips the plain GoBackAsync.
                await NavigationService.GoBackToAsync("ConvocationPage",
                    PlaceParameters.CreateNavigationParameters(PlaceParameters!));   
                return;
            }
        
            await NavigationService.GoBackAsync(PlaceParameters.CreateNavigationParameters(PlaceParameters!));
        }
        
    }
    
}
