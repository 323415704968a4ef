/*
 * Location permission and position helpers that report results through CallResult.
 * GetCurrentLocation checks the when-in-use status, asks for permission only if not granted, and
 * then requests a medium-accuracy fix with a 10-second timeout. Every outcome is returned as a
 * result carrying a message and an ExtraData flag, rather than thrown.
 */
using TordeVo.AppConfig;
using TordeVo.Common;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TordeVo.Toolkit;

public static class AppPermissionsHelper
{
    public static class Location
    {
        public static async Task<CallResult<PermissionStatus>> GetStatusPermission()
        {
            // This reads the status without prompting the user.
            return new CallResult<PermissionStatus>(await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>());
        }

        public static async Task<CallResult> HasPermission()
        {
            var cr = new CallResult();

            if ((await GetStatusPermission()).Result == PermissionStatus.Granted)
                cr.SetSuccess();

            return cr;
        }

        public static async Task<CallResult<PermissionStatus>> RequestPermission()
        {
            var cr = new CallResult<PermissionStatus>(PermissionStatus.Unknown);

            // When permission is already granted, Granted is returned with no prompt.
            if ((await HasPermission()).IsSuccess)
            {
                cr.SetResult(PermissionStatus.Granted);
            }
            else
            {
                var r = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                // Only Granted calls SetResult. The other listed statuses add a message to a
                // result that started as Unknown. A status not listed here gets no message.
                switch (r)
                {
                    case PermissionStatus.Granted:
                        cr.SetResult(r);
                        break;

                    case PermissionStatus.Unknown:
                        cr.SetError("Não foi possível obter acesso à localização.");
                        break;

                    case PermissionStatus.Denied:
                        cr.SetError("Não foi possível obter acesso à localização. Você precisa permitir o acesso.");
                        break;

                    case PermissionStatus.Disabled:
                        cr.SetError("Não foi possível obter acesso à localização. Verifique se o serviço de localização está ativo em seu dispositivo.");
                        break;

                    case PermissionStatus.Restricted:
                        cr.SetError("Não foi possível obter acesso à localização. Acesso restrito.");
                        break;
                }
            }

            return cr;
        }

        public static async Task<CallResult<Microsoft.Maui.Devices.Sensors.Location, bool>> GetCurrentLocation(CancellationToken cancellationToken)
        {
            var cr = new CallResult<Microsoft.Maui.Devices.Sensors.Location, bool>(null!);
            var cr2 = await GetStatusPermission();

            if (cr2.Result != PermissionStatus.Granted)
                cr2 = await RequestPermission();

            if (cr2.Result is PermissionStatus.Granted)
            {
                try
                {
                    var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));

                    var location = await Geolocation.GetLocationAsync(request, cancellationToken);

                    // A fix whose latitude is exactly 0, or NaN (where both comparisons are
                    // false), counts as no location.
                    var r = (location != null && (location.Latitude > 0 || location.Latitude < 0))
                        ? location
                        : null;

                    if (r != null)
                        cr.SetResult(r);
                    else
                    {
                        // ExtraData is true for this and every failure below except
                        // PermissionException, which sets it false.
                        cr.SetError("Não foi possível obter sua localização.");
                        cr.ExtraData = true;
                    }
                }
                catch (FeatureNotSupportedException ex)
                {
                    cr.SetError("Não foi possível obter sua localização: Não disponível.", ex);
                    cr.ExtraData = true;
                }
                catch (FeatureNotEnabledException ex)
                {
                    cr.SetError("Não foi possível obter sua localização. Verifique se o serviço de localização está ativo em seu dispositivo.", ex);
                    cr.ExtraData = true;
                }
                catch (PermissionException ex)
                {
                    cr.SetError("Não foi possível obter sua localização. Você precisa permitir o acesso.", ex);
                    cr.ExtraData = false;
                }
                catch (Exception ex)
                {
                    cr.SetError($"Não foi possível obter sua localização: {ex.Message}", ex);
                    cr.ExtraData = true;
                }
            }
            else
            {
                cr.SetError(cr2.Message);
                // The flag is true only when the status is none of Unknown, Denied or Disabled.
                // For example, Restricted gives true and Denied gives false.
                cr.ExtraData = (cr2.Result is (PermissionStatus.Unknown or PermissionStatus.Denied or PermissionStatus.Disabled)) == false;
            }

            return cr;
        }
    }
}
