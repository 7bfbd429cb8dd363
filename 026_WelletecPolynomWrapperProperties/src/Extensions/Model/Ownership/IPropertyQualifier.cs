/*
 * A property qualifier is a model object with an id. It exposes its data, the property
 * implementations and table column definitions it holds, and two roles. Each role has its own
 * Ensure, Get and Remove members. GetPropDef gives the qualifier's property definition.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

public interface IPropertyQualifier : IAbleToHaveId, IAbleToDie, IModelObject
{
    IPropertyQualifierData Data { get; }
    IModelCollection<IPropertyImplementation> PropertyImplementationData { get; }

    #region role PropertyOwner propValueOwnerImpl

    IModelCollection<IPropertyOwner> PropValueOwnerImpl { get; }
    /// <summary>
    /// For the owner role, an IPropertyOwner goes in and the IPropertyImplementation for that
    /// pairing comes back; Remove answers with a bool instead.
    /// </summary>
    IPropertyImplementation EnsureRolePropValueOwnerImpl(IPropertyOwner obj);
    IPropertyImplementation GetRolePropValueOwnerImpl(IPropertyOwner obj);
    bool RemoveRolePropValueOwnerImpl(IPropertyOwner obj);

    #endregion

    #region role TableSettings StructureItemTableSettings

    IModelCollection<ITableSettings> StructureItemTableSettings { get; }
    /// <summary>
    /// This region has the same shape for table settings: an ITableSettings goes in and an
    /// ITableColumnDefinition comes back.
    /// </summary>
    public ITableColumnDefinition EnsureRoleStructureItemTableSettings(ITableSettings obj);
    public ITableColumnDefinition GetRoleStructureItemTableSettings(ITableSettings obj);
    public bool RemoveRoleStructureItemTableSettings(ITableSettings obj);

    #endregion

    IModelCollection<ITableColumnDefinition> TableColumnDefinitionData { get; }

    IPropertyDefinition GetPropDef();
}
