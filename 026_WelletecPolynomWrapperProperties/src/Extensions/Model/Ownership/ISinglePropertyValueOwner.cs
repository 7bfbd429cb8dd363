/*
 * A single-value owner narrows a property value owner to one value. It adds that value's
 * definition, an assignability check, and assign, ensure and delete operations. Its Data hides the
 * base Data with a differently typed one.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

public interface ISinglePropertyValueOwner : IPropertyValueOwner
{
    public ISinglePropertyValueOwnerData Data { get; }
    bool CanAssignPropertyValue();
    void DeletePropertyValue();
    void EnsurePropertyValue();
    IPropertyDefinition GetPropertyDefinition();
    void AssignPropertyValue(IPropertyValueCommon proxy);
}
