using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreZa
{
    public static class GenericExtensionMethods
    {
        /// <summary>
        /// Each element must occur as often in the one sequence as in the other, in any order.
        /// </summary>
        public static bool SameElements<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second)
        {
            EqualityComparer<TSource> comparer = EqualityComparer<TSource>.Default;
            return first.Count() == second.Count() && first.All(e => first.Count(f => comparer.Equals(f, e)) == second.Count(s => comparer.Equals(s, e)));
        }

        /// <summary>
        /// This is true for an empty source.
        /// </summary>
        public static bool None<TSource>(this IEnumerable<TSource> source, Func<TSource, Boolean> predicate)
        {
            return !source.Any(predicate);
        }
    }
}
