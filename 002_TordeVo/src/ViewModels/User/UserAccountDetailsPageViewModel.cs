/*
 * Backs the account-details page: it shows the visible checklist items for the user's kind, a
 * summary message built from their pending state, and a command that navigates to the selected
 * item's link. The items come from the shared AccountDetails lists, so the message reads the
 * statuses that AccountDetails.CheckPending() refreshes each time the page is navigated to. The
 * message is a LocalizedString whose text is assembled only when Localized is read.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DryIoc;
using LocalizationResourceManager.Maui;
using Prism.Navigation;
using TordeVo.Extensions;
using TordeVo.Models.Enums;
using Fonts = TordeVo.AppConfig.FontelloConstants;

namespace TordeVo.ViewModels.User;

public partial class UserAccountDetailsPageViewModel : ViewModelBase
{
    private readonly ILocalizationResourceManager _localizationResource = TordeVo.AppConfig
        .PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>();

    [ObservableProperty] private AppObservableCollection<AccountDetailsItem> _accountDetailsItems;
    [ObservableProperty] private bool _isGoalkeeper;
    [ObservableProperty] private LocalizedString _userMessage;

    public IAsyncRelayCommand<AccountDetailsItem> SelectAccountDetailItemCommand { get; private set; }

    public UserAccountDetailsPageViewModel(INavigationService navigationService) : base(navigationService)
    {
        // Builds the initial list and message from the statuses as they stand now; the refresh
        // happens later, in OnNavigatedTo.
        IsGoalkeeper = TordeVo.AppConfig.PrisaviaSettings.User.IsGoalkeeper;
        var itemsToShow = TordeVo.AppConfig.PrisaviaSettings.User.IsGoalkeeper ? AccountDetails.GetGoalkeeperItemsList() : AccountDetails.GetContratanteItemsList();
        AccountDetailsItems = new AppObservableCollection<AccountDetailsItem>(itemsToShow);
        UserMessage = GetUserMessage(itemsToShow);
        // The command is enabled only while the base view model's CanExecute is true.
        SelectAccountDetailItemCommand = new AsyncRelayCommand<AccountDetailsItem>(SelectAccountDetailItem, x => CanExecute);
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);

        // Refreshes the shared item statuses first, so the message computed below reads current
        // values.
        AccountDetails.CheckPending();
        
        // Compares against PrisaviaSettings.IsGoalkeeper while the list was built from
        // User.IsGoalkeeper; the list is rebuilt only when the user kind changes.
        if (IsGoalkeeper != TordeVo.AppConfig.PrisaviaSettings.IsGoalkeeper)
        {
            var itemsToShow = TordeVo.AppConfig.PrisaviaSettings.IsGoalkeeper ? AccountDetails.GetGoalkeeperItemsList() : AccountDetails.GetContratanteItemsList();
            AccountDetailsItems = new AppObservableCollection<AccountDetailsItem>(itemsToShow);
            OnPropertyChanged(nameof(AccountDetailsItems));
        }

        IsGoalkeeper = TordeVo.AppConfig.PrisaviaSettings.User.IsGoalkeeper;
        
        // Uses the items currently bound, which are the same objects CheckPending() just updated.
        // A step whose visibility changed is not added to or removed from the collection unless
        // the list was rebuilt above.
        UserMessage = GetUserMessage(AccountDetailsItems);
    }

    /// <summary>
    /// Goalkeepers get one of two "all done" texts or a sentence listing what is pending. Hiring
    /// users get one of two texts, depending on whether anything is pending.
    /// </summary>
    public static LocalizedString GetUserMessage(IEnumerable<AccountDetailsItem> itemsToShow)
    {
        var msgParts = new List<LocalizedString>();
        var localizationResource = TordeVo.AppConfig.PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>();
        
        if (TordeVo.AppConfig.PrisaviaSettings.User.IsGoalkeeper)
        {
            var genericPendingItems = false;
            var termsPendingItem = false;
            // The terms-of-use item at index Documents is singled out: a pending item other than
            // it counts as generic, and the item itself counts as terms.
            var docsKey = AccountDetails.GoalkeeperItems[AccountDetails.Documents].Key ?? AccountDetails.GoalkeeperItems[AccountDetails.Documents].Title;
            
            if (itemsToShow.Where(x=>x.IsPending).Any(x=> !(new[]{docsKey}).Contains(x.Key ?? x.Title)))
            {
                genericPendingItems = true;
            }

            if (itemsToShow.Where(x=>x.IsPending).Any(x=>(x.Key ?? x.Title) == (AccountDetails.GoalkeeperItems[AccountDetails.Documents].Key ?? AccountDetails.GoalkeeperItems[AccountDetails.Documents].Title)))
            {
                termsPendingItem = true;
            }

            var termsName = new LocalizedString(()=> $"<b>{localizationResource["TermsUseTitle"]}</b>");
            
            // When nothing is pending, the text depends on whether the goalkeeper is marked
            // Available.
            if (!genericPendingItems && !termsPendingItem)
            {
                if (TordeVo.AppConfig.PrisaviaSettings.User.Current.Goalkeeper.Availability != ApiEnums.GoalkeeperModelAvailability.Available )
                {
                    msgParts.Add( new LocalizedString(()=> localizationResource["UserAccountDetailsPageText5"]));
                }
                else
                {
                    msgParts.Add( new LocalizedString(()=> localizationResource["UserAccountDetailsPageText6"]));
                }                
            }
            else
            {
                var pendintItemsMessageParts = new List<LocalizedString>();
                msgParts.Add( new LocalizedString(()=> localizationResource["UserAccountDetailsPageText1"]));

                if (genericPendingItems)
                {
                    pendintItemsMessageParts.Add( new LocalizedString(()=> localizationResource["UserAccountDetailsPageText2"]));
                }

                if (termsPendingItem)
                {
                    pendintItemsMessageParts.Add( new LocalizedString(()=> $"assine o {termsName.Localized}"));
                }

                // Joins the parts into a sentence in which the last part ends with a period and,
                // when there is more than one part, gets Text4 before it. With both parts the
                // result is Text1 + Text2 + " " + Text4 + " assine o <b>terms</b>."; with one part
                // it is Text1 + " " + part + ".".
                var lastPendItem = pendintItemsMessageParts.Count -1;
                for (var i = 0; i < pendintItemsMessageParts.Count; i++)
                {
                    // Copies the loop variable because the lambdas run later, when Localized is
                    // read. A C# for loop shares one i across iterations, and by then that i would
                    // equal Count.
                    var idx = i;
                    if (idx == lastPendItem)
                    {
                        msgParts.Add( new LocalizedString(()=>(pendintItemsMessageParts.Count == 1 ? string.Empty : localizationResource["UserAccountDetailsPageText4"]) + " " + pendintItemsMessageParts[idx].Localized +"."));
                    }
                    else if (idx < (lastPendItem -1))
                    {
                        msgParts.Add( new LocalizedString(()=>pendintItemsMessageParts[idx].Localized + ", "));   
                    }
                    else
                    {
                        msgParts.Add( new LocalizedString(()=>pendintItemsMessageParts[idx].Localized + " "));
                    }
                }
            }
        }
        else
        {
            var anyPending = itemsToShow.Any(x => x.IsPending);
            msgParts.Add(anyPending
                ? new LocalizedString(()=> localizationResource["UserAccountDetailsPageText7"])
                : new LocalizedString(()=>localizationResource["UserAccountDetailsPageText8"]));
        }


        // Concatenates the parts on every read of Localized, so the text follows the culture at
        // read time.
        return new LocalizedString(()=> string.Concat(msgParts.Select(p=>p.Localized)));
    }

    private async Task SelectAccountDetailItem(AccountDetailsItem item)
    {
        // Keeps the block in force for one extra second after navigation returns.
        using (Execute.Block(this))
        {
            await NavigationService.NavigateExAsync(item.Link);
            await Task.Delay(1000);
        }
    }
}
