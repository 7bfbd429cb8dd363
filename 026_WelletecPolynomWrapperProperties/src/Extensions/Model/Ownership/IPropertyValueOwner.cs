/*
 * A property value owner keeps its direct property values and property definitions. It assigns a
 * value for a definition and contract from a proxy, and is told of each change through
 * OnPropertyValueChanged.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

public interface IPropertyValueOwner : IAbleToDie, IModelObject
{
    public ICustomPropertyValueOwnerData Data { get; }
    public IModelCollection<IDirectPropValue> DirectPropValueData { get; }
    public IModelCollection<IPropertyDefinition> PropDef { get; }
    /// <summary>
    /// The callback gets both the old and the new value, plus the contract and the definition the
    /// change belongs to.
    /// </summary>
    void OnPropertyValueChanged(IPropertyValue oldPropertyValue, IPropertyValue newPropertyValue,
        IContract concept, IPropertyDefinition propDef);

    #region role PropertyDefinition propDef

    /// <summary>
    /// In the propDef role a definition goes in and its IDirectPropValue comes back; Remove returns
    /// a bool.
    /// </summary>
    IDirectPropValue EnsureRolePropDef(IPropertyDefinition obj);
    IDirectPropValue GetRolePropDef(IPropertyDefinition obj);
    bool RemoveRolePropDef(IPropertyDefinition obj);

    #endregion


    IPropertyValue AssignPropertyValue(IPropertyDefinition propertyDefinition, IContract contract, IPropertyValueProxy proxy);
}
