/*
 * A property owner scope whose meta is always the full text search meta.
 */
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects;

internal class FullTextSearchScope : PropertyOwnerScope
{
    public FullTextSearchScope(int objectId) : base(Meta.FullTextSearchScope, objectId)
    {
    }
}
