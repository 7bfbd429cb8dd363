/*
 * Turns a raw search string into FtsWord patterns and runs the engine's search with them. The
 * string is normalized with the engine's table and split while keeping '%', '!' and '*'. A leading
 * marker on a token chooses Contains, Match or EndWith, and an unmarked token is StartWith.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText
{
	public class FullTextSearchIterator
	{
		private readonly FullTextSearchEngine _engine;

		private readonly List<FtsWord> _words = new();

		public FullTextSearchIterator(FullTextSearchEngine engine, string searchString)
		{
			this._engine = engine;

			searchString = this._engine.NormalizeString(searchString);
			var values = FullTextSearchEngineConstants.SplitString(string.IsNullOrEmpty(searchString)
				? string.Empty
				: searchString.Trim(), FullTextSearchEngineConstants.SplitSearchPattern);

			// Пробегаем по всем значениям контакта для наложения фильтра.
			foreach (string splitString in values)
			{
				FtsWordKind wordKind;

				char firstChar = splitString[0];
				string normalWord = splitString;
				
				switch (firstChar)
				{
					case '%':
						wordKind = FtsWordKind.Contains;
						normalWord = splitString[1..];
						break;
					case '!':
						wordKind = FtsWordKind.Match;
						normalWord = splitString[1..];
						break;
					default:
						if (firstChar == '*')
						{
							wordKind = FtsWordKind.EndWith;
							normalWord = splitString[1..];
						}
						else
						{
							wordKind = FtsWordKind.StartWith;
						}
							
						break;
				}

				if (!string.IsNullOrEmpty(normalWord))
				{
					// After the marker is stripped, the rest is split again on the full separator
					// set, and each piece gets the same kind. For example, "%ан*ов" gives Contains
					// "ан" and Contains "ов". A lone marker adds nothing.
					var innerWords = FullTextSearchEngineConstants.SplitString(normalWord, FullTextSearchEngineConstants.SplitPattern);
					this._words.AddRange(innerWords.Select(s => new FtsWord(s, wordKind)));
				}
			}
		}

		/// <summary>
		/// The patterns are fixed at construction, while each call searches the engine's current
		/// index.
		/// </summary>
		public IReadOnlyList<KeyValuePair<CoreObjectIdentifier, CoreObjectIdentifier>> Search() => this._engine.Search(this._words);
	}
}
