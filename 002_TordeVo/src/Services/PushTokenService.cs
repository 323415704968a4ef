/*
 * Registers this device's push token with the backend and keeps a preference flag recording
 * whether registration is still pending. With no token given, it asks Firebase Cloud Messaging for
 * one, and any failure there sets the flag. A token is sent only when it differs from the one
 * stored in the session, and the session copy is updated only after the API reports success.
 * IsPushTokenPending reads the same flag.
 */
using Plugin.Firebase.CloudMessaging;
using FluentValidation;
using TordeVo.AppConfig;
using TordeVo.Common.Extensions;
using TordeVo.Models.Enums;
using TordeVo.Models.GeneralApiModels;
using TordeVo.Services.ApiConnection.Interfaces;
using TordeVo.Services.Interfaces;
using Serilog;

namespace TordeVo.Services;

public class PushTokenService
    : IPushTokenService
{
    private readonly IApiServices _apiServices;

    /// <summary>
    /// Preference key shared by every write in TryRegisterPushTokenAsync and the read in
    /// IsPushTokenPending.
    /// </summary>
    const string PushTokenPendingKey = "IsPushTokenPending";

    public PushTokenService(IApiServices apiServices)
    {
        _apiServices = apiServices;
    }

    public async Task TryRegisterPushTokenAsync(string? token = null)
    {
        // Se não fornecido, tenta obter via FCM
        try
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                await CrossFirebaseCloudMessaging.Current.CheckIfValidAsync();
                token = await CrossFirebaseCloudMessaging.Current.GetTokenAsync();
                // Marked pending as soon as a token is fetched, so it stays pending until the API
                // call below succeeds.
                Preferences.Default.Set(PushTokenPendingKey, true);
            }
        }
        catch (Exception ex)
        {
            // Verifica se é um erro específico de FCM indisponível
            if (ex.Message.Contains("SERVICE_NOT_AVAILABLE", StringComparison.OrdinalIgnoreCase) ||
                ex.Message.Contains("Invalid argument", StringComparison.OrdinalIgnoreCase) ||
                ex.Message.Contains("FIS_AUTH_ERROR", StringComparison.OrdinalIgnoreCase))
            {
                // The matched message fragments only choose a warning over an error log; both
                // branches mark the token pending.
                Preferences.Default.Set(PushTokenPendingKey, true);
                Log.Warning($"Falha ao obter token de push (FCM indisponível ou erro de autenticação): {ex.Message}");
            }
            else
            {
                // Para outros erros
                Preferences.Default.Set(PushTokenPendingKey, true);
                Log.Error(ex, "Erro inesperado ao tentar obter token de push");
            }
        }
        
        // When no token was obtained, neither branch runs, so the flag stays as the fetch step
        // left it.
        if (token.HasValue() && token != PrisaviaSettings.Session.PushToken)
        {
            // Trimmed so an empty part at either end leaves no stray space.
            var infoVersion = $"{DeviceInfo.Version} - {DeviceInfo.Manufacturer} {DeviceInfo.Model}".Trim();
            var call = await _apiServices.CreateDeviceTokenAsync(new DeviceTokenInboundModel
            {
                AppVersion = PrisaviaSettings.AppInfo.Version,
                Token = token,
                DeviceVersion = infoVersion,
                Type = PrisaviaSettings.Platform.IsIos 
                    ? ApiEnums.DeviceTokenInboundModelType.Apns 
                    : ApiEnums.DeviceTokenInboundModelType.Firebase
            });

            if (call.Success)
            {
                PrisaviaSettings.Session.PushToken = token;
                Preferences.Default.Set(PushTokenPendingKey, false);
            }
            else
            {
                // On failure the flag stays pending and the API message, if there is one, is shown
                // to the user.
                Preferences.Default.Set(PushTokenPendingKey, true);
                if (call.Message != null)
                    await AppDialogService.ShowAlertAsync(call.Message);
            }
        }
        else if (token.HasValue())
        {
            // A token equal to the stored one is already registered, so nothing is sent and the
            // flag is cleared.
            Preferences.Default.Set(PushTokenPendingKey, false);
        }
    }

    public bool IsPushTokenPending()
    {
        // Returns false when the key was never written.
        return Preferences.Default.Get(PushTokenPendingKey, false);
    }
}
