/*
 * The same direction switch as the enumerable version, but for IQueryable, taking an expression so
 * a query provider can translate the sort.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace dalvilio.Extensions
{
    public static class QueryableExtension
    {
        public static IOrderedQueryable<TSource> OrderByWithDirection<TSource, TKey>(this IQueryable<TSource> source, Expression<Func<TSource, TKey>> keySelector, bool descending)
        {
            if (descending)
                return source.OrderByDescending(keySelector);
            return source.OrderBy(keySelector);
        }
    }
}
