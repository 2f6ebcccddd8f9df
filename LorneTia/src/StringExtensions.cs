/*
 * Matches strings against wildcard patterns in which * stands for any run of characters and ?
 * stands for one character. Each pattern becomes an anchored, case-insensitive regex, built once
 * per call, then applied to one string or lazily to each item of a sequence.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
namespace LorneTia
{
	public static class StringExtensions
	{
		/// <summary>
		/// Gets whether this string is similar to another string 
		/// </summary>
		public static Boolean Like( this string sInput, string sWildcard )
		{
			Regex cRegex = CreateRegexForLike( sWildcard );
			return Like( sInput, cRegex );
		}

		/// <summary>
		/// Create a regular expression based on the a string wildcard
		/// </summary>
		/// <param name="sWildcard">Wildcard in string form i.e. &quot;*abc?</param>
		/// <returns>Regex version of the wildcard</returns>
		private static Regex CreateRegexForLike( string sWildcard )
		{
			// Escape first makes every other regex metacharacter literal, then the escaped \* and
			// \? become .* and . so "a*.txt" turns into ^a.*\.txt$. Singleline lets the wildcards
			// match newlines too.
			return new Regex( "^" + Regex.Escape( sWildcard ).Replace( @"\*", ".*" ).Replace( @"\?", "." ) + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline );
		}

		/// <summary>
		/// Check  if an input string is like a given regular expression string
		/// </summary>
		private static Boolean Like( string sInput, Regex cRegex )
		{
			return cRegex.IsMatch( sInput );
		}

		/// <summary>
		/// See: http://stackoverflow.com/questions/499101/c-sharp-linq-string-comparison-with-wildcard
		/// </summary>
		/// <param name="cStrings">The enumarable strings to emumerate over. </param>
		/// <param name="sWildcard">The string wildcard to search on. </param>
		/// <returns>An enumerable collection of strings that pass the like &quot;wildcard&quot; and are a sub-set of the original collection.  </returns>
		public static IEnumerable<string> Like( this IEnumerable<string> cStrings, string sWildcard )
		{
			// Deferred: the regex is built on the first MoveNext and then reused for every item.
			Regex regex = CreateRegexForLike( sWildcard );
			foreach ( var item in cStrings )
			{
				if ( Like( item, regex ) ) yield return item;
			}
		}

	}
}
