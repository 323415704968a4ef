/*
 * Looks up a resource by key and returns it as T. Passing no dictionary, or null, falls back to
 * the application's resources. A missing key, or a value of another type, yields default.
 */
using Microsoft.Maui.Controls;

namespace TordeVo.Extensions;

public static class ApplicationExtensions
{
    public static T GetResource<T>(string key)
    {
        return GetResource<T>(Application.Current.Resources, key);
    }

    public static T GetResource<T>(this ResourceDictionary resources, string key)
    {
        if ((resources ?? Application.Current.Resources).TryGetValue(key, out var style) && style is T resource)
        {
            return resource;
        }

        // fallback to default, usually null
        return default;
    }
}
