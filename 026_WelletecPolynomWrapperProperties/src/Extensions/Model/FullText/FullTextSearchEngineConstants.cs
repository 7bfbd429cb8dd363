/*
 * Splits text into lowercase words on a fixed set of separators, and also at commas and dots
 * unless the comma or dot sits between two digits. SplitSearchPattern leaves out '*', '%' and '!',
 * so search-prefix markers survive the first split of a query.
 */
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText
{
	/// <summary>
	/// Константы, которые участвуют в полнотекстовом поиске по типам свойств контактов
	/// </summary>
	public static class FullTextSearchEngineConstants
	{
		private static char[] _splitSearchPattern;

		/// <summary>
		/// Built on first read and cached afterwards.
		/// </summary>
		public static char[] SplitSearchPattern => _splitSearchPattern ?? (_splitSearchPattern = SplitPattern.Except(new[] { '*', '%', '!' }).ToArray());

		public static readonly char[] SplitPattern = {
			' ', '!', '@', '#', '$', '%', '^', '&', '*',
			'(', ')', '-', '+', '=', '|', '\\', '/', '?',
			'<', '>', '`', '~', ':', ';', '\'', '"',
			'{', '}', '[', ']',
			'\u00A0', // Неразрывный пробел.
			'№'
		};

		private static readonly char[] SplitDigits = { ',', '.' };

		/// <summary>
		/// For example, "1,5 кг." gives "1,5" and "кг", and "a.b" gives "a" and "b". A comma or dot
		/// at index 0 leaves the word whole, and a trailing one is dropped.
		/// </summary>
		public static IReadOnlyList<string> SplitString(string text, char[] splitPattern)
		{
			var rawWords = text.ToLower()
				.Split(splitPattern, System.StringSplitOptions.RemoveEmptyEntries)
				.Select(s => s.Trim())
				.Where(s => !string.IsNullOrEmpty(s))
				.ToList();
			List<string> normalizedWords = new();

			foreach (var rawWord in rawWords)
			{
				string innerRawWord = rawWord;

				int i = 0;
				while (i < innerRawWord.Length)
				{
					i = innerRawWord.IndexOfAny(SplitDigits, i);

					// i < 1 covers both no separator found (-1) and a separator at the very start
					// (0); in both cases the remaining text is added whole.
					if (i < 1)
					{
						normalizedWords.Add(innerRawWord);
						break;
					}

					if (i == innerRawWord.Length - 1)
					{
						normalizedWords.Add(innerRawWord[..(innerRawWord.Length - 1)]);
						break;
					}

					if (char.IsDigit(innerRawWord[i - 1]) && char.IsDigit(innerRawWord[i + 1]))
					{
						// The separator is kept inside a number such as "1.2.3", and the scan
						// resumes after it.
						i++;
					}
					else
					{
						string leftPart = innerRawWord[..i];
						normalizedWords.Add(leftPart);

						innerRawWord = innerRawWord[(i + 1)..];
						i = 0;
					}
				}
			}

			return normalizedWords;
		}
	}
}
