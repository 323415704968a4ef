/*
 * Attaches the signed-in user's id, full name and account type (Goleiro or Contratante) to the
 * Sentry scope, so later events carry them. Clear resets the scope user.
 */
using Sentry;
using System.Collections.Generic;

namespace TordeVo.Helpers;

public static class SentryUserHelper
{
    public static void Set(Models.GeneralApiModels.UserModel user)
    {
        // A user without an id leaves the scope unchanged.
        if (user is null || string.IsNullOrWhiteSpace(user.Id)) return;

        var tipo = user.AppIsGoalkeeper ? "Goleiro" : "Contratante";

        SentrySdk.ConfigureScope(scope =>
        {
            scope.User = new SentryUser
            {
                Id = user.Id,
                Username = user.FullName,
                Other = new Dictionary<string, string>
                {
                    { "Tipo", tipo },
                }
            };
        });
    }

    public static void Clear()
    {
        SentrySdk.ConfigureScope(scope =>
        {
            // An empty SentryUser replaces the previous identity instead of just clearing fields.
            scope.User = new SentryUser();
        });
    }
}
