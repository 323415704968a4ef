/*
 * For a goalkeeper whose status is NotVerified or OnVerification, reloads the profile without
 * blocking the caller, then acts on the refreshed status. OnVerification leads to
 * ConvocationConfirmationPage unless it is already shown. Any other status, while that page is
 * shown, leads back through GoToStart, which runs this check again from HomePage.
 */
using System;
using System.Collections.Generic;
using DryIoc;
using TordeVo.AppConfig;
using TordeVo.Models.Enums.ApiEnums;
using Microsoft.Maui.ApplicationModel;

namespace TordeVo.AppConfig;

public static class FirstConvocationCheck
{
    public static void GoToConfirmationPageIfNeeded()
    {

        if ((PrisaviaSettings.User.Current != null) && (PrisaviaSettings.IsGoalkeeper))
        {
            if ((PrisaviaSettings.User.Current.Goalkeeper.Status == GoalkeeperModelStatus.NotVerified) || (PrisaviaSettings.User.Current.Goalkeeper.Status == GoalkeeperModelStatus.OnVerification))
            {
                // The method returns at once, and the continuation does the follow-up work after
                // the reload.
                AppUtils.ReloadUserProfile().ContinueWith(async (t) =>
                {
                    if (t.Result)
                    {
                        var pageName = AppUtils.GetCurrentPageName();
                        var pageNameToCompare = "ConvocationConfirmationPage";
                        // The status read here is the refreshed one, which may differ from the one
                        // checked above.
                        if (PrisaviaSettings.User.Current.Goalkeeper.Status == GoalkeeperModelStatus.OnVerification)
                        {
                            if (pageName != pageNameToCompare)
                            {
                                // Navigation is moved onto the main thread. A missing
                                // FirstConvocationId becomes 0.
                                await MainThread.InvokeOnMainThreadAsync(() => AppUtils.GoToFirstConvocationConfirmation(PrisaviaSettings.User.Current.Goalkeeper.FirstConvocationId.GetValueOrDefault()));
                            }
                        }
                        else
                        {
                            if (pageName == pageNameToCompare)
                            {
                                var mainPage = Resolver.Resolve<Prism.Navigation.INavigationService>(PrisaviaSettings.Instances.Container);
                                await MainThread.InvokeOnMainThreadAsync(() => AppUtils.GoToStart(mainPage));
                            }
                        }
                    }
                });
            }
        }
    }
}
