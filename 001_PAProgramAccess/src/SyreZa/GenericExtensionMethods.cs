using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreZa
{
    public static class GenericExtensionMethods
    {
        /// <summary>
        /// Intersect yields distinct elements, so lists that hold duplicates can compare unequal
        /// even when their contents are the same.
        /// </summary>
        public static bool SameElements<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second)
        {
            return first.Count() == second.Count() && first.Intersect( second).Count() == first.Count();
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
