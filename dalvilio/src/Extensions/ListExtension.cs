/*
 * Shuffles a list in place with Fisher–Yates using cryptographic randomness, and filters a
 * sequence lazily to the first element per key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace dalvilio.Extensions;

public static class ListExtension
{
    public static void Shuffle<T>(this IList<T> list)
    {
        using var provider = new RNGCryptoServiceProvider();
        var n = list.Count;
        while (n > 1)
        {
            var box = new byte[4];
            uint value;
            // Rejection sampling keeps value % n unbiased. For n = 3, only 4294967295 is rejected.
            do
            {
                provider.GetBytes(box);
                value = BitConverter.ToUInt32(box, 0);
            }
            while (!(value < (uint)n * (uint.MaxValue / (uint)n)));
            var k = (int)(value % (uint)n);
            n--;
            (list[k], list[n]) = (list[n], list[k]);
        }
    }

    public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, System.Func<TSource, TKey> keySelector)
    {
        var seenKeys = new HashSet<TKey>();
        // Add returns false for a repeated key, so only the first element for each key passes.
        return source.Where(element => seenKeys.Add(keySelector(element)));
    }
}
