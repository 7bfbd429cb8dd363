namespace Welletec.Polynom.Wrapper.Properties;

using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;

/// <summary>
/// Exposes only the member descriptors of the integer property definition classifier; it adds no
/// typed instance accessors of its own.
/// </summary>
public class IntegerPropertyDefinitionData : PropertyDefinitionData, IIntegerPropertyDefinitionData
{
    /// <summary>
    /// <para xml:lang="EN">Creates new instance of <see cref="IntegerPropertyDefinitionData" />.</para>
    /// <para xml:lang="RU">Создает новый экземпляр класса <see cref="IntegerPropertyDefinitionData" />.</para>
    /// </summary>
    /// <param name="objectManager">
    /// <para xml:lang="EN">The reference to the object manager.</para>
    /// <para xml:lang="RU">Ссылка на менеджер объектов.</para>
    /// </param>
    /// <param name="cls">
    /// <para xml:lang="EN">The type of the object.</para>
    /// <para xml:lang="RU">Тип объекта.</para>
    /// </param>
    /// <param name="identifier">
    /// <para xml:lang="EN">The identifier of the object.</para>
    /// <para xml:lang="RU">Идентификатор объекта.</para>
    /// </param>
    /// <param name="storageType">
    /// <para xml:lang="EN">The storage type of the object.</para>
    /// <para xml:lang="RU">The storage type of the object.</para>
    /// </param>
    /// <param name="state">
    /// <para xml:lang="EN">The state of the object.</para>
    /// <para xml:lang="RU">Состояние объекта.</para>
    /// </param>
    protected IntegerPropertyDefinitionData( ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = default(CoreObjectStorageType), ObjectState state = ObjectState.Normal ) : base( objectManager, cls, identifier, storageType, state )
    {
    }

    /// <summary>
    /// <para xml:lang="EN">Returns a typed object that contains all the metadata for the current class.</para>
    /// <para xml:lang="RU">Возвращает типизированный объект, содержащий все метаданные для текущего класса.</para>
    /// </summary>
    /// <returns>
    /// <para xml:lang="EN">An object that contains all the metadata for the current class.</para>
    /// <para xml:lang="RU">An object that contains all the metadata for the current class.</para>
    /// </returns>
    public new static IRunTimeClass RunTimeClass()
    {
        // The "new" modifier hides the base RunTimeClass, so calls through this type get the
        // classifier for IntegerPropertyDefinitionData itself.
        return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier( typeof( IntegerPropertyDefinitionData ) );
    }

    public static IRunTimeAttribute AttributeId
    {
        // Positions 0 to 18 must follow the classifier's member order exactly. Inserting a member
        // earlier in the model shifts every later index, and a position past the end of AllMembers
        // fails on access.
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
    }

    public static IRunTimeAttribute AttributeAbsoluteCode
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; }
    }

    public static IRunTimeRole RolePersistentSubscribers
    {
        // Every accessor calls RunTimeClass() again; keep the returned descriptor when reading
        // several members in a row.
        get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; }
    }

    public static IRunTimeRole RolePersistentSubscriptionData
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; }
    }

    /// <summary>
    /// Attributes and roles are interleaved: Description is at 4 between roles, and Name is at 13.
    /// If the member at a position does not implement the interface it is cast to, the cast throws
    /// InvalidCastException.
    /// </summary>
    public static IRunTimeAttribute AttributeDescription
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[4]; }
    }

    public static IRunTimeRole RoleStringAttributes
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; }
    }

    public static IRunTimeRole RoleOwnerNode
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; }
    }

    public static IRunTimeRole RoleComparingConditionDefinitionEnd
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[7]; }
    }

    public static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[8]; }
    }

    public static IRunTimeRole RolePropValueOwnerImpl
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[9]; }
    }

    public static IRunTimeRole RolePropertyImplementationData
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[10]; }
    }

    public static IRunTimeRole RoleStructureItemTableSettings
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[11]; }
    }

    public static IRunTimeRole RoleTableColumnDefinitionData
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[12]; }
    }

    public static IRunTimeAttribute AttributeName
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[13]; }
    }

    public static IRunTimeRole RolePropValues
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[14]; }
    }

    public static IRunTimeRole RoleInPropertySources
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[15]; }
    }

    public static IRunTimeRole RoleInSearchConditions
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[16]; }
    }

    public static IRunTimeRole RoleDirectOwner
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[17]; }
    }

    public static IRunTimeRole RoleDirectPropValueData
    {
        // This is the last position, so AllMembers must hold at least 19 entries.
        get { return (IRunTimeRole)RunTimeClass().AllMembers[18]; }
    }
}
