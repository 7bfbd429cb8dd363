/*
 * Wraps a definition from the runtime model and adds a textual code and a link to an owning
 * definition group. Its static accessors look up the classifier for this type and pick each member
 * by its position in AllMembers. Positions 0 to 5 repeat the base layout and position 6 adds the
 * owner role. The instance properties read and write through those accessors on the core object's
 * shared member store.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties;

public abstract class CatalogedDefinitionData : DefinitionData, ICatalogedDefinitionData
{
        /// <summary>Code, read and written by the member name (the class has no positional Code attribute).</summary>
        public string Code { get => (string)GetMemberValue("Code"); set => SetMemberValue("Code", value); }
    /// <summary>
    /// Passes every argument straight to the definition base. By default the object is persistent
    /// and in the real state.
    /// </summary>
    protected CatalogedDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls,
        CoreObjectIdentifier identifier,
        CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
        Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Real)
        : base(objectManager, cls, identifier, storageType, state)
    {
    }

    #region RunTimeModel

    //Класс
    public new static IRunTimeClass RunTimeClass()
    {
        // This lookup runs again on every call, so each static accessor below resolves this type's
        // classifier and not the base classifier that DefinitionData's own accessors use.
        return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(CatalogedDefinitionData));
    }

    //Атрибут
    public new static IRunTimeAttribute AttributeId
    {
        // Positions 0 to 5 must match the base order. The explicit casts throw
        // InvalidCastException if an attribute and a role trade places in the model.
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
    }

    //Атрибут
    public new static IRunTimeAttribute AttributeAbsoluteCode
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; }
    }

    //Роль
    public new static IRunTimeRole RolePersistentSubscribers
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; }
    }

    //Роль
    public new static IRunTimeRole RolePersistentSubscriptionData
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; }
    }

    //Атрибут
    public new static IRunTimeAttribute AttributeDescription
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[4]; }
    }

    //Роль
    public new static IRunTimeRole RoleStringAttributes
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; }
    }

    //Роль
    public static IRunTimeRole RoleOwnerNode
    {
        // Position 6 is the only member this class adds on top of the base layout.
        get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; }
    }

    #endregion RunTimeModel

    #region Роли для навигации

    //OwnerNode
    public IDefinitionGroupData OwnerNode
    {
        // Returns the object held in the owner role, cast to the group interface. A stored object
        // that does not implement IDefinitionGroupData makes the cast throw.
        get { return (IDefinitionGroupData)GetMemberValue(RoleOwnerNode); }
        set { SetMemberValue(RoleOwnerNode, value); }
    }

    #endregion Роли для навигации
}
