using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText
{
	/// <summary>
	/// One character of the prefix tree; a word is the path of symbols from the root.
	/// </summary>
	public class FullTextSymbolNode
	{
		/// <summary>
		/// Символ ноды
		/// </summary>
		public char Symbol { get; init; }

		/// <summary>
		/// Дочерние ноды.
		/// </summary>
		public Dictionary<char, FullTextSymbolNode> Children { get; } = new();

		/// <summary>
		/// Идентификаторы значения контакта свойства. Если пустое, то скорее всего ноды дочерние и она заполнится. Если нода рут, то слово пустое.
		/// </summary>
		public HashSet<CoreObjectIdentifier> ContractPropValueIdentifiers { get; } = new();

		public FullTextSymbolNode(char symbol) => this.Symbol = symbol;
	}
}
