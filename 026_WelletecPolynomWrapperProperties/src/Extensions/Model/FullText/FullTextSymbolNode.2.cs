/*
 * Node of a character tree: each node holds a character, its children keyed by the next character,
 * and the identifiers recorded there.
 */
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText;

public class FullTextSymbolNode
{
    public FullTextSymbolNode(char chr)
    {
        Chr = chr;
    }

    public char Chr { get; }

    public Dictionary<char, FullTextSymbolNode> Children { get; } = new();

    public HashSet<CoreObjectIdentifier> ContractPropValueIdentifiers { get; } = new();
}
