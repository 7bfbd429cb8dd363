/*
 * The behaviour side of a single-value owner yields its one IProperty. It assigns from a common
 * value, ensures or deletes it, the same three operations as ISinglePropertyValueOwner.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

public interface ISinglePropertyValueOwnerBehavior : ICustomPropertyValueOwnerBehavior
{
    IProperty GetSingleProperty();
    void AssignPropertyValue(IPropertyValueCommon proxy);
    void DeletePropertyValue();
    void EnsurePropertyValue();
}
