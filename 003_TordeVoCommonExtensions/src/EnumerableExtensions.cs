/*
 * Adds null-tolerant emptiness checks, a per-item action loop and zero-based first-match searches
 * to any sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TordeVo.Common.Extensions;

public static class EnumerableExtensions
{
    public static bool IsNullOrEmpty<T>(this IEnumerable<T>? enumerable)
    {
        if (enumerable == null)
        {
            return true;
        }

        return !enumerable.Any();
    }

    /// <summary>
    /// Returns false for null, so it is the exact inverse of IsNullOrEmpty.
    /// </summary>
    public static bool AnyNotNull<T>(this IEnumerable<T>? enumerable)
    {
        if (enumerable == null)
        {
            return false;
        }
        
        return enumerable.Any();
    }

    public static void ForEach<T>(this IEnumerable<T>? enumeration, Action<T> action)
    {
        // A null sequence throws NullReferenceException here, because the operator only silences
        // the compiler's null warning.
        foreach (T item in enumeration!)
        {
            action(item);
        }
    }

    public static int IndexOf<T>(this IEnumerable<T> enumerable, T item)
    {
        if (enumerable == null)
        {
            throw new ArgumentNullException("enumerable");
        }

        int count = 0;
        foreach (T item2 in enumerable)
        {
            // object.Equals matches two nulls, so for [5, 7, 7] and 7 the scan stops at index 1.
            if (object.Equals(item2, item))
            {
                return count;
            }
            count++;
        }

        // No match, or an empty sequence, gives -1.
        return -1;
    }

    public static int IndexOf<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate)
    {
        int count = 0;
        foreach (T arg in enumerable)
        {
            if (predicate(arg))
            {
                return count;
            }
            count++;
        }

        return -1;
    }
}
