/*
 * Wraps a catalog object from the runtime model that holds definitions, and adds nothing beyond
 * construction and static accessors. Each accessor resolves this type's classifier and takes a
 * member by its position in AllMembers: name, id, root nodes, all catalog nodes and serial numbers
 * sit at positions 0 to 4.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties;

public abstract class DefinitionCatalogData : BaseCatalogData, IDefinitionCatalogData
{
    protected DefinitionCatalogData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier,
        CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
        Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Real)
        : base(objectManager, cls, identifier, storageType, state)
    {
    }

    #region RunTimeModel

    //Класс
    public new static IRunTimeClass RunTimeClass()
    {
        // The new modifier hides the base catalog's accessors, so a caller that names this type
        // gets the members of this classifier.
        return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(DefinitionCatalogData));
    }

    //Атрибут
    public new static IRunTimeAttribute AttributeName
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
    }

    //Атрибут
    public new static IRunTimeAttribute AttributeId
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; }
    }

    //Роль
    public new static IRunTimeRole RoleRootNodes
    {
        // Positions 2 to 4 are roles. If the model's member order changes, these casts throw.
        get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; }
    }

    //Роль
    public new static IRunTimeRole RoleAllCatalogNodes
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; }
    }

    //Роль
    public new static IRunTimeRole RoleSerialNumbers
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[4]; }
    }

    #endregion RunTimeModel
}
