/*
 * Keeps an in-memory full-text index of contact property values and ranks them against search
 * words. Each added sentence is normalized and split into words, and each distinct word is
 * threaded into a character trie whose final node records the value's identifier. _nodesByChar
 * lists every trie node by character, so EndWith and Contains lookups can start in the middle of a
 * word. A search collects an identifier set per pattern word from the trie and intersects the
 * sets, then rechecks each survivor against its stored word list and sorts by a computed priority.
 * Adding, removing and searching all take one lock, which guards the trie, the per-character lists
 * and the stored sentences.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Welletec.Polynom.Common.Internator;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText
{
	/// <summary>
	/// Движок для полнотекстового поиска по типам свойств контактов
	/// </summary>
	public class FullTextSearchEngine
	{
		/// <summary>
		/// Character pairs folded together by NormalizeString; after lowercasing, each key
		/// character is replaced by its value.
		/// </summary>
		private readonly IReadOnlyDictionary<char, char> _similarCharactersTable;

		public FullTextSearchEngine(IReadOnlyDictionary<char, char> similarCharactersTable)
		{
			this._similarCharactersTable = similarCharactersTable;
		}

		private readonly object _locker = new();

		/// <summary>
		/// Root of the trie. Its own symbol is never matched or put into _nodesByChar; only its
		/// descendants are.
		/// </summary>
		private readonly FullTextSymbolNode _rootNode = new(' ');

		/// <summary>
		/// Every trie node created so far, grouped by its symbol, so a search can find each place a
		/// character occurs at any depth. A node is appended only when it is first created, so no
		/// list holds duplicates.
		/// </summary>
		private readonly Dictionary<char, List<FullTextSymbolNode>> _nodesByChar = new();

		/// <summary>
		/// For each value identifier, this holds the word list last indexed for it and the owner
		/// identifier that Search returns. The list keeps duplicates and sentence order, which
		/// Search uses for word positions.
		/// </summary>
		private readonly Dictionary<CoreObjectIdentifier, KeyValuePair<List<string>, CoreObjectIdentifier>> _contractPropertyValues = new();

		/// <summary>
		/// Walks the word one character at a time from the given node, creating missing children
		/// and registering each new one in _nodesByChar. It then adds the identifier to the node
		/// reached by the last character. For example, if "ac" was indexed first, adding "ab"
		/// reuses the 'a' node and creates only the 'b' node.
		/// </summary>
		private void AddWordToNode(FullTextSymbolNode node, string word, CoreObjectIdentifier contractPropValiueIdentifier)
		{
			foreach (char symbol in word)
			{
				if (!node.Children.TryGetValue(symbol, out FullTextSymbolNode child))
				{
					child = new FullTextSymbolNode(symbol);
					node.Children.Add(symbol, child);

					if (!this._nodesByChar.TryGetValue(symbol, out List<FullTextSymbolNode> childrenNodesForChar))
					{
						childrenNodesForChar = new List<FullTextSymbolNode>();
						this._nodesByChar.Add(symbol, childrenNodesForChar);
					}

					childrenNodesForChar.Add(child);
				}

				node = child;
			}

			// Only the node where the word ends holds the identifier; the prefix nodes above it
			// stay empty unless another word ends there.
			node.ContractPropValueIdentifiers.Add(contractPropValiueIdentifier);
		}

		public static string Reverse(string s)
		{
			char[] charArray = s.ToCharArray();
			Array.Reverse(charArray);
			return new string(charArray);
		}

		private void InnerAddWord(string word, CoreObjectIdentifier contractPropValueIdentifier)
		{
			this.AddWordToNode(this._rootNode, word, contractPropValueIdentifier);
		}

		/// <summary>
		/// Follows the word down the trie and removes the identifier from the node it reaches.
		/// Nodes stay in the trie and in _nodesByChar even when their sets become empty.
		/// </summary>
		private static void RemoveWordFromNode(FullTextSymbolNode node, string word, CoreObjectIdentifier contractPropValueIdentifier)
		{
			foreach (char symbol in word)
			{
				if (!node.Children.TryGetValue(symbol, out FullTextSymbolNode child))
					break;
				node = child;
			}

			node.ContractPropValueIdentifiers.Remove(contractPropValueIdentifier);
		}

		private void InnerRemoveWord(string word, CoreObjectIdentifier contractPropValueIdentifier)
		{
			RemoveWordFromNode(this._rootNode, word, contractPropValueIdentifier);
		}

		/// <summary>
		/// Lowercases the value, with null becoming empty, then applies every replacement from the
		/// similar-characters table in turn. Indexed text and search text are both folded this way,
		/// so they compare equally.
		/// </summary>
		public string NormalizeString(string value)
		{
			value = value?.ToLower() ?? string.Empty;
			return this._similarCharactersTable.Aggregate(value, (current, pair) => current.Replace(pair.Key, pair.Value));
		}

		/// <summary>
		/// Collects identifiers depth-first from the node and all its descendants, that is, from
		/// every word that has the path to this node as a prefix.
		/// </summary>
		private static void RecursiveUnionChildren(FullTextSymbolNode node, HashSet<CoreObjectIdentifier> contractPropValueIdentifiers)
		{
			contractPropValueIdentifiers.UnionWith(node.ContractPropValueIdentifiers);
			foreach (FullTextSymbolNode child in node.Children.Values)
			{
				RecursiveUnionChildren(child, contractPropValueIdentifiers);
			}
		}

		/// <summary>
		/// Follows the pattern from the given node, and any missing character gives an empty set.
		/// Match takes only the end node's identifiers, so "иван" does not find "иванов". Any other
		/// kind gathers the whole subtree, so "ив" finds both.
		/// </summary>
		private static HashSet<CoreObjectIdentifier> SearchStartWithOrMatch(FullTextSymbolNode node, FtsWord ftsWord)
		{
			foreach (char symbol in ftsWord.Str)
			{
				if (!node.Children.TryGetValue(symbol, out FullTextSymbolNode child))
					return new HashSet<CoreObjectIdentifier>();

				node = child;
			}

			if (ftsWord.Kind == FtsWordKind.Match)
				return new HashSet<CoreObjectIdentifier>(node.ContractPropValueIdentifiers);

			HashSet<CoreObjectIdentifier> contractPropValueIdentifiers = new();
			RecursiveUnionChildren(node, contractPropValueIdentifiers);

			return contractPropValueIdentifiers;
		}

		/// <summary>
		/// Finds words that end with the pattern. Every node holding the first character is a
		/// possible start, and the remainder must then lead exactly to the end of a word. For "ов",
		/// the remainder "в" is matched under each 'о' node, so "иванов" and "ов" qualify but
		/// "овал" does not.
		/// </summary>
		private HashSet<CoreObjectIdentifier> SearchEndWith(FtsWord ftsWord)
		{
			HashSet<CoreObjectIdentifier> contractPropValueIdentifiers = new();

			if (!this._nodesByChar.TryGetValue(ftsWord.Str.First(), out List<FullTextSymbolNode> startNodes))
				return contractPropValueIdentifiers;

			string subStr = ftsWord.Str.Substring(1);

			// For a one-character pattern, this takes words that end at any node carrying that
			// character.
			if (string.IsNullOrEmpty(subStr))
			{
				foreach (FullTextSymbolNode node in startNodes)
				{
					contractPropValueIdentifiers.UnionWith(node.ContractPropValueIdentifiers);
				}
			}
			else
			{
				FtsWord subFtsWord = new(subStr, FtsWordKind.Match);
				foreach (FullTextSymbolNode node in startNodes)
				{
					contractPropValueIdentifiers.UnionWith(SearchStartWithOrMatch(node, subFtsWord));
				}
			}

			return contractPropValueIdentifiers;
		}

		/// <summary>
		/// Finds words that contain the pattern anywhere. Like SearchEndWith, it starts from each
		/// node of the first character, but it gathers whole subtrees below the end of the path
		/// rather than only the end node.
		/// </summary>
		private HashSet<CoreObjectIdentifier> SearchContains(FtsWord ftsWord)
		{
			HashSet<CoreObjectIdentifier> contractPropValueIdentifiers = new();

			if (!this._nodesByChar.TryGetValue(ftsWord.Str.First(), out List<FullTextSymbolNode> startNodes))
				return contractPropValueIdentifiers;

			string subStr = ftsWord.Str.Substring(1);

			if (string.IsNullOrEmpty(subStr))
			{
				foreach (FullTextSymbolNode node in startNodes)
				{
					RecursiveUnionChildren(node, contractPropValueIdentifiers);
				}
			}
			else
			{
				// The remainder keeps the Contains kind, which SearchStartWithOrMatch treats like
				// StartWith and so collects the subtree.
				FtsWord subFtsWord = new(subStr, ftsWord.Kind);

				foreach (FullTextSymbolNode node in startNodes)
				{
					contractPropValueIdentifiers.UnionWith(SearchStartWithOrMatch(node, subFtsWord));
				}
			}

			return contractPropValueIdentifiers;
		}

		/// <summary>
		/// Picks the trie search by kind. None and any other kind give an empty set, which later
		/// empties the whole intersection.
		/// </summary>
		private HashSet<CoreObjectIdentifier> SearchContractPropValueIdentifiers(FtsWord ftsWord)
		{
			switch (ftsWord.Kind)
			{
				case FtsWordKind.StartWith:
				case FtsWordKind.Match:
					return SearchStartWithOrMatch(this._rootNode, ftsWord);
				case FtsWordKind.EndWith:
					return this.SearchEndWith(ftsWord);
				case FtsWordKind.Contains:
					return this.SearchContains(ftsWord);
				default:
					return new HashSet<CoreObjectIdentifier>();
			}
		}

		/// <summary>
		/// Normalizes and splits the text and indexes it under the value identifier, returning
		/// false when no words remain. If the identifier was indexed before, only the difference is
		/// applied: words no longer present are removed and new words are added, while words shared
		/// by both versions keep their trie entry. The stored word list and owner are replaced on
		/// every successful call.
		/// </summary>
		public bool AddSentence(string text, CoreObjectIdentifier contractPropValueIdentifier, CoreObjectIdentifier ownerIdentifier)
		{
			text = this.NormalizeString(text);

			if (string.IsNullOrEmpty(text))
				return false;

			var sentenceWords = GetSentenceWords(text);
			var innerSentenceWords = sentenceWords.Distinct().ToList();

			if (sentenceWords.Count == 0)
				return false;

			lock (this._locker)
			{
				if (this._contractPropertyValues.TryGetValue(contractPropValueIdentifier, out var pair))
				{
					// The stored list may contain duplicates, so it is made distinct before the
					// two versions are compared.
					List<string> distinctSentenceWords = pair.Key.Distinct().ToList();

					foreach (string word in distinctSentenceWords.Except(innerSentenceWords))
					{
						this.InnerRemoveWord(word, contractPropValueIdentifier);
					}

					foreach (string word in innerSentenceWords.Except(distinctSentenceWords))
					{
						this.InnerAddWord(word, contractPropValueIdentifier);
					}
				}
				else
				{
					foreach (string word in innerSentenceWords)
					{
						this.InnerAddWord(word, contractPropValueIdentifier);
					}
				}

				var newPair = new KeyValuePair<List<string>, CoreObjectIdentifier>(sentenceWords, ownerIdentifier);
				this._contractPropertyValues[contractPropValueIdentifier] = newPair;
			}

			return true;
		}

		/// <summary>
		/// Removes the identifier from the trie for each distinct stored word and then forgets the
		/// value. An identifier that was never added is ignored.
		/// </summary>
		public void RemoveSentence(CoreObjectIdentifier contractPropValueIdentifier)
		{
			lock (this._locker)
			{
				if (!this._contractPropertyValues.TryGetValue(contractPropValueIdentifier, out var pair))
					return;

				foreach (string word in pair.Key.Distinct())
				{
					this.InnerRemoveWord(word, contractPropValueIdentifier);
				}

				this._contractPropertyValues.Remove(contractPropValueIdentifier);
			}
		}

		/// <summary>
		/// Splits the text on the full separator set and passes each word through
		/// StringInternator.Instance.Add, keeping the string that call returns.
		/// </summary>
		private static List<string> GetSentenceWords(string sentence)
		{
			var splitString = FullTextSearchEngineConstants.SplitString(sentence, FullTextSearchEngineConstants.SplitPattern);
			return splitString.Select(t => StringInternator.Instance.Add(t)).ToList();
		}

		/// <summary>
		/// Returns every sentence word that satisfies the pattern by plain string comparison,
		/// together with its index. Because this checks the stored words rather than the trie,
		/// positions are available for ranking.
		/// </summary>
		private static IReadOnlyList<KeyValuePair<string, int>> GetSentenceWordIndexes(FtsWord patternWord, IReadOnlyList<string> sentenceWords)
		{
			List<KeyValuePair<string, int>> sentenceWordIndexes = new();

			for (int sentenceWordIndex = 0; sentenceWordIndex < sentenceWords.Count; sentenceWordIndex++)
			{
				string sentenceWord = sentenceWords[sentenceWordIndex];

				bool isSuit = patternWord.Kind switch
					{
						FtsWordKind.StartWith => sentenceWord.StartsWith(patternWord.Str),
						FtsWordKind.Contains => sentenceWord.Contains(patternWord.Str),
						FtsWordKind.EndWith => sentenceWord.EndsWith(patternWord.Str),
						FtsWordKind.Match => sentenceWord == patternWord.Str,
						_ => throw new ArgumentOutOfRangeException()
					};

				if (isSuit)
					sentenceWordIndexes.Add(new KeyValuePair<string, int>(sentenceWord, sentenceWordIndex));
			}

			return sentenceWordIndexes;
		}

		/// <summary>
		/// A candidate identifier paired with its computed rank; smaller ranks sort first.
		/// </summary>
		private readonly struct SentenceWithPriority
		{
			public readonly int Priority;

			public readonly CoreObjectIdentifier ContractPropValueIdentifier;

			public SentenceWithPriority(int priority, CoreObjectIdentifier contractPropValueIdentifier)
			{
				this.Priority = priority;
				this.ContractPropValueIdentifier = contractPropValueIdentifier;
			}
		}

		/// <summary>
		/// Ищем совпадения по составленному поисковому запросу.
		/// </summary>
		/// <returns>Список контактов для предложения отсортированных по релевантности</returns>
		[SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
		public IReadOnlyList<KeyValuePair<CoreObjectIdentifier, CoreObjectIdentifier>> Search(IReadOnlyList<FtsWord> patternWords)
		{
			// Returns (value identifier, owner identifier) pairs sorted by ascending priority. A
			// null or empty pattern list gives an empty result.
			if (patternWords == null || patternWords.Count == 0)
				return Array.Empty<KeyValuePair<CoreObjectIdentifier, CoreObjectIdentifier>>();

			lock (this._locker)
			{
				var possibleContractPropValueIdentifiers = this.GetCommonContractPropValueIdentifiers(patternWords);

				if (possibleContractPropValueIdentifiers.Count == 0)
					return Array.Empty<KeyValuePair<CoreObjectIdentifier, CoreObjectIdentifier>>();

				List<SentenceWithPriority> sentenceWithPriorities = new();

				foreach (CoreObjectIdentifier contractPropValueIdentifier in possibleContractPropValueIdentifiers)
				{
					var opPair = this._contractPropertyValues[contractPropValueIdentifier];
					var sentenceWords = opPair.Key;

					// Priority starts as the difference between the sentence's word count and the
					// pattern's word count.
					int priority = Math.Abs(sentenceWords.Count - patternWords.Count);

					bool isSuitContractPropValue = true;

					for (int patternWordIndex = 0; patternWordIndex < patternWords.Count; patternWordIndex++)
					{
						var patternWord = patternWords[patternWordIndex];
						var sentenceWordIndexes = GetSentenceWordIndexes(patternWord, sentenceWords);

						// A candidate that came out of the trie can still fail here, because the
						// stored words are rechecked for each pattern word; a failing candidate is
						// dropped.
						if (!sentenceWordIndexes.Any())
						{
							isSuitContractPropValue = false;
							break;
						}

						// For each pattern word, the best sentence word minimizes (length
						// difference << 11) + (position difference << 16), so a word out of place
						// weighs far more than a length gap. For example, pattern "ив" at index 0
						// against ["иванов","иван"] scores "иванов" as 4<<11 = 8192 and "иван" as
						// (2<<11)+(1<<16) = 69632, so 8192 is added.
						var minWordPriority = sentenceWordIndexes
							.Select(pair => new
							{
								pair,
								sentenceWord = pair.Key
							}).Select(x => new
							{
								x.pair,
								wordPriority = Math.Abs(x.sentenceWord.Length - patternWord.Str.Length) << 11
							}).Select(x => new
							{
								x.pair,
								x.wordPriority,
								positionPriority = Math.Abs(patternWordIndex - x.pair.Value) << 16
							})
							.Min(a => a.wordPriority + a.positionPriority);

						priority += minWordPriority;
					}

					if (isSuitContractPropValue)
						sentenceWithPriorities.Add(new SentenceWithPriority(priority, contractPropValueIdentifier));
				}

				// OrderBy is a stable sort, so candidates with equal priorities keep the order in
				// which they were enumerated.
				return sentenceWithPriorities
					.OrderBy(t => t.Priority)
					.Select(sentenceWithPriority => new KeyValuePair<CoreObjectIdentifier, CoreObjectIdentifier>(
						sentenceWithPriority.ContractPropValueIdentifier, this._contractPropertyValues[sentenceWithPriority.ContractPropValueIdentifier].Value))
					.ToList();
			}
		}

		/// <summary>
		/// Runs one trie search per pattern word and sorts the resulting sets smallest first. It
		/// then intersects the remaining sets into the first one, stopping as soon as that becomes
		/// empty.
		/// </summary>
		private HashSet<CoreObjectIdentifier> GetCommonContractPropValueIdentifiers(IReadOnlyList<FtsWord> patternWords)
		{
			List<HashSet<CoreObjectIdentifier>> contactPropValueCandidates =
				patternWords.Select(this.SearchContractPropValueIdentifiers).OrderBy(t => t.Count).ToList();

			HashSet<CoreObjectIdentifier> possibleContractPropValueIdentifiers = contactPropValueCandidates.First();

			foreach (var candidateContractPropValueIdentifiers in contactPropValueCandidates.Skip(1))
			{
				possibleContractPropValueIdentifiers.IntersectWith(candidateContractPropValueIdentifiers);

				if (possibleContractPropValueIdentifiers.Count == 0)
					break;
			}

			return possibleContractPropValueIdentifiers;
		}
	}
}
