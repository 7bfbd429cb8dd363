/*
 * Wraps a group node from the runtime model that can own cataloged definitions. Its static
 * accessors hide those of the base group class, resolve this type's classifier and take members by
 * position. Twelve inherited descriptors sit at positions 0 to 11, and the definitions role
 * follows at 12. The Definitions property reads that last role to give the definitions placed in
 * this group.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// The class is declared concrete, yet its only constructor is protected, so only derived types can
/// call it directly.
/// </summary>
public class DefinitionGroupData : BaseGroupData, IDefinitionGroupData
{
    protected DefinitionGroupData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier,
        CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
        Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Real)
        : base(objectManager, cls, identifier, storageType, state)
    {
    }

    #region RunTimeModel

    //Класс
    public new static IRunTimeClass RunTimeClass()
    {
        // Each accessor below calls this again, so the lookup runs on every access.
        return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(DefinitionGroupData));
    }

    //Атрибут
    public new static IRunTimeAttribute AttributeDescription
    {
        // Here the description comes first and the id third, unlike the definition and catalog
        // layouts, so positions cannot be copied between these classes.
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
    }

    //Атрибут
    public new static IRunTimeAttribute AttributeName
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; }
    }

    //Атрибут
    public new static IRunTimeAttribute AttributeId
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[2]; }
    }

    //Роль
    public new static IRunTimeRole RoleChildNodes
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; }
    }

    //Роль
    public new static IRunTimeRole RoleParentNode
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[4]; }
    }

    //Роль
    public new static IRunTimeRole RoleWhereRootNode
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; }
    }

    //Роль
    public new static IRunTimeRole RoleAllParentNodes
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; }
    }

    //Роль
    public new static IRunTimeRole RoleAllChildNodes
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[7]; }
    }

    //Роль
    public new static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllChildNodes
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[8]; }
    }

    //Роль
    public new static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllParentNodes
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[9]; }
    }

    //Роль
    public new static IRunTimeRole RoleCatalog
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[10]; }
    }

    //Роль
    public new static IRunTimeRole RoleSerialNumbers
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[11]; }
    }

    //Роль
    public static IRunTimeRole RoleDefinitions
    {
        // Declared without new as the one member this class adds. It sits at position 12, after
        // the inherited layout.
        get { return (IRunTimeRole)RunTimeClass().AllMembers[12]; }
    }

    #endregion RunTimeModel

    #region Роли для навигации

    //Definitions
    public ICoreObjectWrapperCollection<ICatalogedDefinitionData> Definitions
    {
        // Items are typed as ICatalogedDefinitionData, whose wrapper exposes an OwnerNode role
        // typed as this group's interface.
        get { return (ICoreObjectWrapperCollection<ICatalogedDefinitionData>)GetMemberValue(RoleDefinitions); }
    }

    #endregion Роли для навигации
}
