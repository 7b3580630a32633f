/*
 * String utilities: UTF-8 Base64 round trips, edit distance, comparison-aware substring search, a
 * digit-or-symbol check and whitespace removal.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace AlbeLix.Helper {
	public static class StringHelper {
		public static string Base64Encode(string plainText)
		{
			// Null, empty and whitespace-only input is returned as is, not encoded.
			if (string.IsNullOrWhiteSpace(plainText))
				return plainText;

			var plainTextBytes = UTF8Encoding.UTF8.GetBytes(plainText);
			return System.Convert.ToBase64String(plainTextBytes);
		}

		public static string Base64Decode(string base64EncodedData)
		{
			if (string.IsNullOrWhiteSpace(base64EncodedData))
				return base64EncodedData;

			// Input that is not valid Base64 throws FormatException, which is not caught here.
			var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
			return UTF8Encoding.UTF8.GetString(base64EncodedBytes);
		}

		/// <summary>
		/// Fills a table where d[i, j] is the edit distance between the first i chars of s and the
		/// first j chars of t; "kitten" to "sitting" gives 3. A null argument throws when Length is
		/// read.
		/// </summary>
		public static int ComputeLevenshteinDistance(string s, string t)
		{
			int n = s.Length;
			int m = t.Length;
			int[,] d = new int[n + 1, m + 1];

			if (n == 0)
			{
				return m;
			}

			if (m == 0)
			{
				return n;
			}
			// First column and row: turning a prefix into the empty string costs one deletion per
			// char.
			for (int i = 0; i <= n; d[i, 0] = i++) ;
			for (int j = 0; j <= m; d[0, j] = j++) ;

			for (int i = 1; i <= n; i++)
			{
				for (int j = 1; j <= m; j++)
				{
					int cost = (t[j - 1] == s[i - 1]) ? 0 : 1;

					d[i, j] = Math.Min(
						Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1),
						d[i - 1, j - 1] + cost);
				}
			}

			return d[n, m];
		}

		public static bool Contains(this string source, string toCheck, StringComparison comp)
		{
			return source != null && toCheck != null && source.IndexOf(toCheck, comp) >= 0;
		}

		public static bool DoesStringContainMixedChars(string stringToCheck)
		{
			if (string.IsNullOrWhiteSpace(stringToCheck))
			{
				return false;
			}

			// Letters alone give false; only a digit or one of the listed symbols makes it true.
			bool containsNumber = Regex.IsMatch(stringToCheck, @"\d");
			bool containsSpecial = Regex.IsMatch(stringToCheck, @"[!$#%=§°+/]");

			return containsNumber || containsSpecial;
		}
		public static string RemoveWhiteSpaces(string value) {
			return new string(value.Where(c => !char.IsWhiteSpace(c)).ToArray());
		}
	}
}
