/*
 * Abstract base for property definitions made of rows. It adds only a read-only collection of row
 * items, which EnsureManagedCollection builds into _items on first access. Everything else comes
 * from PropertyDefinition.
 */
using Welletec.Polynom.Api.Collections;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal abstract class RowPropertyDefinition : PropertyDefinition, IRowPropertyDefinition
    {
        private ManagedApiCollection _items;

        protected RowPropertyDefinition(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public IApiReadOnlyCollection<IRowPropertyDefinitionItem> Items
        {
            get
            {
                return EnsureManagedCollection<IRowPropertyDefinitionItem>(Meta.Meta.RowPropertyDefinition.Items, ref _items);
            }
        }
    }
}
