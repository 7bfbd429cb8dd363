/*
 * Pairs a display name with the ScopesTreeViewKind it selects; both are fixed at construction.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.TreeView
{
	public class ScopesTreeViewType
	{
		public ScopesTreeViewType(string name, ScopesTreeViewKind kind)
		{
			Name = name;
			Kind = kind;
		}

		public string Name { get; private set; }

		public ScopesTreeViewKind Kind { get; private set; }
	}
}
