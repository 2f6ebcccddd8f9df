/*
 * Extension methods that report positions in a List<T>: indices equal to a key, indices that
 * satisfy a predicate, or one index group per distinct value. Every method scans from index 0
 * upward, so indices come out in ascending order. The grouping methods call Distinct and then
 * rescan the whole list once for each distinct value.
 */
using System.Collections.Generic;
using System.Linq;

namespace LorneTia
{
    public static class CollectionUtils
    {
        /// <summary>
        /// Finds all indices of a given key in the source List
        /// </summary>
        public static IEnumerable<int> FindAllIndices<TSource>(this List<TSource> source, TSource cSearchKey)
        {
            // Iterator: the scan starts only when enumerated and reads Count on every pass, so
            // items added during enumeration are also scanned. For [a, b, a] and key a it yields
            // 0, then 2.
            int iIndex = 0;

            while (iIndex < source.Count)
            {
                // Equals is called on the element, so a null element throws when it is reached.
                if (source[iIndex].Equals(cSearchKey))
                {
                    yield return iIndex;
                }
                iIndex++;
            }

        }

      /// <summary>
      /// Gets a list of lists with all the distinct indices
      /// </summary>
       public static List<List<int>> DistinctIndices<TSource>(this List<TSource> source, IEqualityComparer<TSource> comparer)
        {
            // The same comparer drives Distinct and the later match, so the groups agree with it.
            // With a case-insensitive comparer, ["x", "X", "y"] gives [[0, 1], [2]]. An empty list
            // gives an empty outer list.
            IEnumerable<TSource> cDistinctSource = source.Distinct(comparer);

            List<List<int>> cList = new List<List<int>>();


            foreach (var c in cDistinctSource)
            {

                List<int> cResult = new List<int>();
                for (int i = 0; i < source.Count; i++)
                {
                    if (comparer.Equals(source[i], c))
                    {
                        cResult.Add(i);
                    }
                }
                cList.Add(cResult);
            }

            return cList;
        }

        /// <summary>
        /// Gets a list of lists with all the distinct indices
        /// </summary>
        public static List<List<int>> DistinctIndices<TSource>(this List<TSource> source) where TSource : System.IEquatable<TSource>
        {
            IEnumerable<TSource> cDistinctSource = source.Distinct();

            List<List<int>> cList = new List<List<int>>();


            foreach (var c in cDistinctSource)
            {

                List<int> cResult = new List<int>();
                for (int i = 0; i < source.Count; i++)
                {
                    if (source[i].Equals(c))
                    {
                        cResult.Add(i);
                    }
                }
                cList.Add(cResult);
            }

            return cList;
        }

        /// <summary>
        /// Gets a list of indices based on a predicate
        /// </summary>
        public static List<int> FindAllIndices<TSource>(this List<TSource> source, System.Predicate<TSource> match)
        {
            // Eager, unlike the key overload: it returns a new list, which is empty when nothing
            // matches.
            List<int> cIndexList = new List<int>();

            for (int i = 0; i < source.Count; i++)
            {
                if (match(source[i]))
                {
                    cIndexList.Add(i);
                }
            }

            return cIndexList;

        }

    }
}
