/*
 * Turns a sequence of rows into a sequence of columns: output row i holds element i of every input
 * row, so [[1, 2, 3], [4, 5]] gives [1, 4] and [2, 5]. One enumerator per input row advances in
 * lockstep, and output stops as soon as any row runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace LorneTia
{
	/// <summary>
	/// &quot;T&quot; - means Transform. Similar to Functional Programming Language tranposing. Another word for this is &quot;pivot&quot;.
	/// SOURCE: http://stackoverflow.com/questions/1819892/how-to-transpose-an-array-in-c-sharp
	/// </summary>
	public static class LinqExtensions
	{
		/// <summary>
		///         Tranposes a collection. This would take a matrix (flip it on its side) and output it.
		///         Similar to Functional Programming Language tranposing. Another word for this is &quot;pivot&quot;.
		///         See: http://stackoverflow.com/questions/1819892/how-to-transpose-an-array-in-c-sharp
		/// </summary>
		/// <typeparam name="T">The type of item to transform. </typeparam>
		/// <param name="source">The collection to transpose. </param>
		/// <returns>The transposed collection. </returns>
		public static IEnumerable<IEnumerable<T>> Transpose<T>(this IEnumerable<IEnumerable<T>> source)
		{
			// ToArray enumerates the outer sequence once, on the first MoveNext.
			var enumerators = source.Select(e => e.GetEnumerator()).ToArray();
			try
			{
				while (enumerators.All(e => e.MoveNext()))
				{
					yield return enumerators.Select(e => e.Current).ToArray();
				}
			}
			finally
			{
				// The finally block also runs when a caller stops early, so every row enumerator
				// is released.
				Array.ForEach(enumerators, e => e.Dispose());
			}
		}
	} // end class
} // end namespace
