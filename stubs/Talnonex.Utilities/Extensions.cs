// Stand-in for Talnonex.Utilities.Extensions (outside library, not available): the members this
// program calls, written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Talnonex.Utilities.Extensions
{
    public static class StringExtension
    {
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

        /// <summary>
        /// '*' stands for any text and '?' for one character; a null or empty pattern matches all.
        /// </summary>
        public static bool MatchesWildcardPattern(this string value, string pattern, bool ignoreCase, bool ignoreLeadingAndTrailingWhiteSpace)
            => Wildcard.IsMatch(value, pattern, ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None, ignoreLeadingAndTrailingWhiteSpace);

        public static bool CompareIgnoreCase(this string value, string other)
            => string.Equals(value, other, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Drops the access-key underscores: "_Open" gives "Open", "__" gives "_".
        /// </summary>
        public static string RemoveUnderscoreShortcutChar(string text)
            => text == null ? null : Regex.Replace(text, "_(_?)", "$1");
    }

    public static class CollectionExtension
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> sequence) => sequence == null || !sequence.Any();

        public static bool IsIndexValid(this ICollection collection, int index) => index >= 0 && index < collection.Count;
    }
}
