/*
 * Keeps two shared, mutable checklists of profile steps, one for hiring users and one for
 * goalkeepers, and decides whether the signed-in user still has any step pending. The integer
 * constants index into these lists by position, so they must stay in step with the order of the
 * initializers. CheckPending() rewrites Status and IsHidden on the shared items from the current
 * user's data, merges in items from a cache, and publishes the outcome as an event. The
 * Get…ItemsList methods give callers filtered lists of the visible items, and because those lists
 * hold the same item objects, later status changes show up in them.
 */
using System.Linq;
using DryIoc;
using LocalizationResourceManager.Maui;
using TordeVo.Models.Enums;
using Fonts = TordeVo.AppConfig.FontelloConstants;

namespace TordeVo.ViewModels.User;

public class AccountDetails
{
    /// <summary>
    /// Positions into the item lists. The hiring list has only three entries, so only Profile,
    /// Picture and Address are valid indexes there.
    /// </summary>
    public const int Profile = 0;
    public const int Picture = Profile + 1;
    public const int Address = Picture + 1;
    public const int RegionDistance = Address + 1;
    public const int BankAccount = RegionDistance + 1;
    /// <summary>
    /// Documents is BankAccount + 2 = 6 and Quiz is BankAccount + 1 = 5, which match the seventh
    /// (terms-of-use upload) and sixth (questionnaire) entries of GoalkeeperItems.
    /// </summary>
    public const int Documents = BankAccount + 2;
    public const int Quiz = BankAccount + 1;
    /// <summary>
    /// Each title is a lambda, so the localization manager is resolved and the text looked up when
    /// the title is read, not when this static list is built.
    /// </summary>
    public static List<AccountDetailsItem> ContratanteItems { get; set; } = new()
    {
        new AccountDetailsItem(ProfileConstants.Profile, Fonts.ProfileContactTitle,
            () => TordeVo.AppConfig.PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>()["ProfileContactTitle"]),
        new AccountDetailsItem(ProfilePictureModel.ModelName, Fonts.ProfilePhotoTitle,
            () => TordeVo.AppConfig.PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>()["ProfilePhotoTitle"]),
        new AccountDetailsItem($"{ContratantesAddressModel.ModelName}/0", Fonts.AddresTitle,
            () => TordeVo.AppConfig.PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>()["AddresTitle"]),

    };

    /// <summary>
    /// These links are built once, when the static initializer runs. The bank-account and quiz
    /// links embed the current user's Id as it was at that moment, and with no user that segment is
    /// empty, e.g. ".../0/".
    /// </summary>
    public static List<AccountDetailsItem> GoalkeeperItems { get; set; } = new()
    {
        new AccountDetailsItem(ProfileConstants.Profile, Fonts.ProfileContactTitle,
            () => TordeVo.AppConfig.PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>()["ProfileContactTitle"]),
        new AccountDetailsItem(ProfilePictureModel.ModelName, Fonts.ProfilePhotoTitle,
            () => TordeVo.AppConfig.PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>()["ProfilePhotoTitle"]),
        new AccountDetailsItem($"{TordeVo.Helpers.Constants.Configuration.getPDG.MenuEndereco}/0", Fonts.AddresTitle,
            () => TordeVo.AppConfig.PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>()["AddresTitle"]),
        new AccountDetailsItem(GoleiroAreaAtuacaoModel.ModelName, Fonts.AreaAcitivityTitle,
            () => TordeVo.AppConfig.PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>()["AreaAcitivityTitle"]),
        new AccountDetailsItem(
            $"{AppConfig.MenuConstants.Profile.BankAccount}/0/{TordeVo.AppConfig.PrisaviaSettings.User.Current?.Id}",
            Fonts.BankAccountTitle,
            () => TordeVo.AppConfig.PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>()["BankAccountTitle"]),

        new AccountDetailsItem($"{AppConfig.MenuConstants.Profile.Quiz}/0/{TordeVo.AppConfig.PrisaviaSettings.User.Current?.Id}", Fonts.QuestionnaireTitle,
            () => TordeVo.AppConfig.PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>()["QuestionnaireTitle"]),
        new AccountDetailsItem($"{CloudinaryConfig<bool>.UploadDocPath}", Fonts.TermsUseTitle,
            () => TordeVo.AppConfig.PrisaviaSettings.Instances.Container.Resolve<ILocalizationResourceManager>()["TermsUseTitle"]),
    };

    /// <summary>
    /// Re-entrancy guard for CheckPending(). It stays set for the whole update and is cleared in
    /// finally, so a nested call made during a check returns false at once instead of recursing.
    /// </summary>
    private static bool _isChecking;

    /// <summary>
    /// Returns a new list of the visible items; the items in it are the shared objects themselves.
    /// </summary>
    public static List<AccountDetailsItem> GetGoalkeeperItemsList()
    {
        return GoalkeeperItems.Where(x => !x.IsHidden).ToList();
    }
    public static List<AccountDetailsItem> GetContratanteItemsList()
    {
        return ContratanteItems.Where(x => !x.IsHidden).ToList();
    }
    /// <summary>
    /// Reads the stored status of one item without recomputing it, so the answer is only as fresh
    /// as the last CheckPending() run. An index past the end of the selected list, such as Quiz for
    /// a hiring user, throws ArgumentOutOfRangeException.
    /// </summary>
    public static bool CheckPending(int item)
    {
        return (TordeVo.AppConfig.PrisaviaSettings.User.IsContratante ? ContratanteItems : GoalkeeperItems)[item].Status ==
               AccountDetailStatus.Pending;
    }
    /// <summary>
    /// Recomputes the step statuses for the current user, then reports whether any visible step is
    /// pending.
    /// </summary>
    public static bool CheckPending()
    {
        // Returns false without publishing the event when a check is already running or nobody is
        // signed in.
        if (_isChecking)
            return false;
        var hasCurrentUser = TordeVo.AppConfig.PrisaviaSettings.User.Current is not null;
        if (!hasCurrentUser)
            return false;

        bool result = false;

        try
        {
            _isChecking = true;

            // New cache wrapper; the extra-item merge below runs only when its Result holds items.
            var cache = new Helpers.CacheItem<List<AccountDetailsItem>>();

            if (TordeVo.AppConfig.PrisaviaSettings.User.IsContratante)
            {
                // Hiring users always have the contact step marked done. The photo step is done
                // once ImageUrl is non-empty, and the address step once an address exists and
                // HasDefaultAddress is false.
                ContratanteItems[Profile].Status = AccountDetailStatus.Completed;
                ContratanteItems[Picture].Status = string.IsNullOrEmpty(TordeVo.AppConfig.PrisaviaSettings.User.Current!.ImageUrl)
                    ? AccountDetailStatus.Pending
                    : AccountDetailStatus.Completed;
                ContratanteItems[Address].Status = TordeVo.AppConfig.PrisaviaSettings.User.Current.Address == null || TordeVo.AppConfig.PrisaviaSettings.User.Current.HasDefaultAddress
                    ? AccountDetailStatus.Pending
                    : AccountDetailStatus.Completed;
            }
            else
            {
                var goalkeeper = TordeVo.AppConfig.PrisaviaSettings.User.Current.Goalkeeper;

                // With no goalkeeper record, no goalkeeper status is touched and the values from
                // the previous run stay in place.
                if (goalkeeper != null)
                {
                    GoalkeeperItems[Profile].Status = TordeVo.AppConfig.PrisaviaSettings.User.Current.DateOfBirth == null
                                                || goalkeeper.Genre == default
                        ? AccountDetailStatus.Pending
                        : AccountDetailStatus.Completed;
                    GoalkeeperItems[Picture].Status = string.IsNullOrEmpty(TordeVo.AppConfig.PrisaviaSettings.User.Current.ImageUrl)
                        ? AccountDetailStatus.Pending
                        : AccountDetailStatus.Completed;
                    GoalkeeperItems[Address].Status = TordeVo.AppConfig.PrisaviaSettings.User.Current.Address == null || TordeVo.AppConfig.PrisaviaSettings.User.Current.HasDefaultAddress
                        ? AccountDetailStatus.Pending
                        : AccountDetailStatus.Completed;
                    // A missing or zero service distance counts as pending: DistanceService null
                    // becomes 0 and gives Pending, while 15 gives Completed.
                    GoalkeeperItems[RegionDistance].Status = (goalkeeper.DistanceService ?? 0) == 0
                        ? AccountDetailStatus.Pending
                        : AccountDetailStatus.Completed;
                    GoalkeeperItems[BankAccount].Status = goalkeeper.BankAccount == null || goalkeeper.HasDefaultBankAccount
                        ? AccountDetailStatus.Pending
                        : AccountDetailStatus.Completed;
                    // The documents step is hidden by default and is shown, as pending, only while
                    // the goalkeeper's status is DocumentPending. When it is hidden its Status is
                    // left as it was, which does not affect the result because hidden items are
                    // filtered out.
                    GoalkeeperItems[Documents].IsHidden = true;
                    
                    if (goalkeeper.Status == ApiEnums.GoalkeeperModelStatus.DocumentPending)
                    {
                        GoalkeeperItems[Documents].Status = AccountDetailStatus.Pending;
                        GoalkeeperItems[Documents].IsHidden = false;
                    }

                    // The quiz has three cases: null hides it as completed, true shows it as
                    // completed, and false shows it as pending.
                    if (goalkeeper.QuizzApproved != null)
                    {
                        if (goalkeeper.QuizzApproved == true)
                        {
                            GoalkeeperItems[Quiz].Status = AccountDetailStatus.Completed;
                            GoalkeeperItems[Quiz].IsHidden = false;
                        }
                        else
                        {
                            GoalkeeperItems[Quiz].Status = AccountDetailStatus.Pending;
                            GoalkeeperItems[Quiz].IsHidden = false;
                        }
                    }
                    else
                    {
                        GoalkeeperItems[Quiz].Status = AccountDetailStatus.Completed;
                        GoalkeeperItems[Quiz].IsHidden = true;
                    }
                }
            }

            var itemsList = TordeVo.AppConfig.PrisaviaSettings.User.IsContratante ? ContratanteItems : GoalkeeperItems;
            var allExtraItems = new List<AccountDetailsItem>();

            // Throughout the merge, items are matched by Key, falling back to Title.
            if (cache?.Result != null && cache.Result.Any())
            {
                // First pass: drops extra items added by earlier runs that the cache no longer
                // lists. ToList() takes a snapshot, so removing from itemsList does not disturb
                // the enumeration.
                foreach (var accountDetailsExtraItem in itemsList.Where(x => x.IsExtraItem).ToList())
                {
                    if (cache.Result
                        .FirstOrDefault(x => (x.Key ?? x.Title) == (accountDetailsExtraItem.Key ?? accountDetailsExtraItem.Title)) == default)
                    {
                        var itemToRemove =
                            itemsList.FirstOrDefault(x => (x.Key ?? x.Title) == (accountDetailsExtraItem.Key ?? accountDetailsExtraItem.Title));
                        if (itemToRemove != default)
                        {
                            itemsList.Remove(itemToRemove);
                        }
                    }
                }

                // Second pass: an item already in the list takes the cached Status and IsHidden.
                // An unknown item is flagged IsExtraItem, so the first pass can prune it on a
                // later run, and it is appended after the loop.
                foreach (var accountDetailsExtraItem in cache.Result)
                {
                    var existentItem = itemsList.FirstOrDefault(x =>
                        (x.Key ?? x.Title) == (accountDetailsExtraItem.Key ?? accountDetailsExtraItem.Title));
                    if (existentItem == default)
                    {
                        accountDetailsExtraItem.IsExtraItem = true;
                        allExtraItems.Add(accountDetailsExtraItem);
                    }
                    else
                    {
                        existentItem.Status = accountDetailsExtraItem.Status;
                        existentItem.IsHidden = accountDetailsExtraItem.IsHidden;
                    }
                }
            }

            if (allExtraItems.Any())
            {
                itemsList.AddRange(allExtraItems);
            }

            // For example, if a goalkeeper's photo is missing and the quiz is hidden, the picture
            // item is visible and pending, so the result is true.
            result = itemsList.Where(x => !x.IsHidden).Any(x => x.Status == AccountDetailStatus.Pending);
        }

        catch (Exception e)
        {
            // Any failure during the update counts as nothing pending.
            Console.WriteLine(e);
            result = false;
        }
        finally
        {
            _isChecking = false;
        }

        // This is published after the guard is released, so a handler that calls CheckPending()
        // again runs a full check.
        TordeVo.AppConfig.AppUtils.PublishEvent<TordeVo.PrismUtils.HasPendingAccountDetailsEvevnt, bool>(result);
        return result;
    }
}
