using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText
{
    /// <summary>
    /// Scope of the owners found by a full-text search.
    /// </summary>
    public interface IFullTextSearchScope : IPropertyOwnerScope
    {
    }
}
