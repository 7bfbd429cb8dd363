/*
 * Declares a comparing condition that also owns a single property value, so the condition carries
 * the value it compares against. Its members expose the stored data and that value, the publishers
 * tied to the value, and a hook for reassigning it.
 */
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    #region Interface IComparingConditionForPropValue

    public interface IComparingConditionForPropValue : IComparingCondition, ISinglePropertyValueOwner
    {
        IComparingConditionForPropValueData Data { get; }
        IPropertyValue PropertyValue { get; }

        IEnumerable<IPublisher> GetPublishersForPropertyValue();
        void ReassignValueIfItIsNecessary();
    }

    #endregion
}
