/*
 * Lookups on Prism navigation parameters by value type or by key without regard to case, each
 * returning the first match in enumeration order or default when nothing matches.
 */
using Prism.Navigation;
using AppUtils = TordeVo.AppConfig.AppUtils;

namespace TordeVo.Extensions;

public static class NavigationParametersExtensions
{
    public static bool ContainsType<T>(this INavigationParameters parameters)
    {
        foreach (var item in parameters)
        {
            // A null value never matches, because "is T" is false for null.
            if (item.Value is T)
            {
                return true;
            }
        }

        return false;
    }

    public static T? GetValueOfType<T>(this INavigationParameters parameters)
    {
        foreach (var item in parameters)
        {
            if (item.Value is T val)
            {
                return val;
            }
        }

        return default(T?);
    }
    
    public static T? GetValueCaseInsensitive<T>(this INavigationParameters parameters, string key)
    {
        foreach (var item in parameters)
        {
            if (item.Key.Equals(key, StringComparison.InvariantCultureIgnoreCase))
            {
                // Throws InvalidCastException when the value under the key is not a T.
                return (T)item.Value;
            }
        }

        return default(T?);
    }
}
