/*
 * Adds a mapping to the MAUI map handler that, for each native map view it runs on, waits
 * asynchronously for the Google map. It then applies the silver style from a raw resource and
 * hides the zoom and my-location buttons. CustomizeMap must be called for the mapping to be
 * registered.
 */
using Android.Content;
using Android.Content.Res;
using Android.Gms.Maps;
using Android.OS;
using Android.Views;
using Java.Lang;
using Microsoft.Maui.Maps.Handlers;
using Exception = System.Exception;
using MapStyleOptions = Android.Gms.Maps.Model.MapStyleOptions;
using Resource = TordeVo.Resource;

namespace TordeVo
{
    public static class MapHandlerModifier
    {
        public static void CustomizeMap()
        {
            MapHandler.Mapper.AppendToMapping("CustomizeMap", (handler, view) =>
            {
                if (handler.PlatformView is { } nativeMap)
                {
                    nativeMap.GetMapAsync(new MapReadyCallback());
                }
            });
        }
        
        private class MapReadyCallback : Java.Lang.Object, IOnMapReadyCallback
        {
            /// <summary>
            /// Runs once the map is ready; a null map is ignored and left unstyled.
            /// </summary>
            public void OnMapReady(GoogleMap? googleMap)
            {
                if (googleMap == null)
                    return;
                
                googleMap.SetMapStyle(
                    MapStyleOptions.LoadRawResourceStyle(Android.App.Application.Context, Resource.Raw.silver_map_style));
                
                googleMap.UiSettings.ZoomControlsEnabled = false;
                googleMap.UiSettings.MyLocationButtonEnabled = false;
            }
        }
    }
}
