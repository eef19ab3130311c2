/*
 * Lets callers sort an in-memory sequence ascending or descending from a flag instead of choosing
 * between OrderBy and OrderByDescending themselves.
 */
using dalvilio.Extern.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace dalvilio.Extensions
{
    public static class EnumerableExtension
    {
        public static IOrderedEnumerable<TSource> OrderByWithDirection<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, bool descending)
        {
            if (descending)
                return source.OrderByDescending(keySelector);
            return source.OrderBy(keySelector);
        }

    }
}
