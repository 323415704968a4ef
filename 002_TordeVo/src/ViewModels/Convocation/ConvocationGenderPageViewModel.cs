/*
 * Runs a gender-choice step in a convocation flow. Initialize fills the two Portuguese options
 * and, when PlaceParameters arrive with a gender already set, preselects the matching option.
 * SelectItem writes the tapped option back into the same PlaceParameters and passes them on to
 * ConvocationLevelPage. PlaceParameters is the state shared across pages: Initialize supplies it,
 * and SelectItem later updates it. CanGoBack lets the user leave freely once a gender is chosen
 * and otherwise asks first.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TordeVo.Controls;
using TordeVo.Extensions;
using TordeVo.Interfaces;
using TordeVo.Models.Enums;
using TordeVo.Models.Enums.ApiEnums;
using TordeVo.Services;
using Prism.Navigation;

namespace TordeVo.ViewModels.Convocation;

public partial class ConvocationGenderPageViewModel : ViewModelBase, ICanGoBack
{
    [ObservableProperty]
    private AppObservableCollection<string> _genders;
    [ObservableProperty]
    private PlaceParameters _placeParameters;

    [ObservableProperty]
    private string _selectedGender;
    
    public IAsyncRelayCommand<string> SelectItemCommand { get; private set; }

    public ConvocationGenderPageViewModel(INavigationService navigationService) : base(navigationService)
    {
        Genders = new AppObservableCollection<string>();
    
        // The canExecute check ignores its argument and defers to the inherited CanExecute state.
        SelectItemCommand = new AsyncRelayCommand<string>(SelectItem,
            canExecute: x => CanExecute);
    }

    public override void Initialize(INavigationParameters parameters)
    {
        // These display strings are also the values compared when mapping to and from the gender
        // enum, so changing them changes the mapping.
        Genders.AddRange([ "Feminino", "Masculino" ]);
        
        if (parameters.ContainsKey(nameof(PlaceParameters)))
        {
            var placeParameters = parameters.GetValue<PlaceParameters>(nameof(PlaceParameters));

            PlaceParameters = placeParameters;

            if (PlaceParameters.Gender is not null)
            {
                // Example: a stored Male selects "Masculino", and any other non-null value selects
                // "Feminino".
                SelectedGender =
                    Genders.FirstOrDefault(x =>
                        x == (PlaceParameters.Gender == ConvocationModelGender.Male ? "Masculino" : "Feminino"));
            }
        }

        base.Initialize(parameters);
    }
    
    private async Task SelectItem(string item)
    {
        // The using scope covers the awaited navigation, so the block lasts until navigation
        // completes.
        using (Execute.Block(this))
        {
            SelectedGender = item;
            
            // Any item other than "Masculino" maps to Female.
            PlaceParameters.Gender = item == "Masculino" 
                ? ConvocationModelGender.Male 
                : ConvocationModelGender.Female;
                
            var navigationParameters = PlaceParameters.CreateNavigationParameters(PlaceParameters);
            
            navigationParameters.Add("IsComingFromPlaceSelection", true);

            await NavigationService
                .NavigateExAsync("ConvocationLevelPage", navigationParameters);
        }
    }
    
    public async Task<bool> CanGoBack()
    {
        if (SelectedGender is not null)
            return true;

        var result = await AppDialogService.ConfirmAsync("Você precisa selecionar o tipo de jogo tocando no tipo desejado.\nDeseja sair sem selecionar o tipo de jogo?");

        // Only an explicit Yes allows leaving; any other popup result keeps the user on the page.
        return result.Result == PopupResult.Yes;
    }
}
