/*
 * Abstract base for property definitions whose items are a collection of row items; it narrows the
 * inherited Data to row data and leaves supplying and reordering those items to subclasses.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties
{
    public abstract class RowPropertyDefinition : PropertyDefinition, IRowPropertyDefinition
    {
        #region Constructors

        protected RowPropertyDefinition(IRowPropertyDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Hides the base Data with a cast, which throws InvalidCastException if the base holds
        /// non-row data.
        /// </summary>
        public new IRowPropertyDefinitionData Data => (IRowPropertyDefinitionData)base.Data;

        /// <summary>
        /// Explicit implementation, so Items is reachable only through IRowPropertyDefinition; it
        /// forwards to the subclass's collection.
        /// </summary>
        IModelCollection<IRowPropertyDefinitionItem> IRowPropertyDefinition.Items => RowPropertyDefinitionItems;

        public abstract void ItemsMove(int startIndex, int targetIndex);

        protected abstract IModelCollection<IRowPropertyDefinitionItem> RowPropertyDefinitionItems { get; }

        #endregion

    }
}
