namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;

/// <summary>
/// An integer property value adds an Int32 Value attribute after the members shared with the
/// PropValueData base.
/// </summary>
public class IntegerPropertyValueData : PropValueData, IIntegerPropertyValueData
{
    /// <summary>
    /// <para xml:lang="EN">Creates new instance of <see cref="IntegerPropertyValueData" />.</para>
    /// <para xml:lang="RU">Создает новый экземпляр класса <see cref="IntegerPropertyValueData" />.</para>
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
    protected IntegerPropertyValueData( ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = default(CoreObjectStorageType), ObjectState state = ObjectState.Normal ) : base( objectManager, cls, identifier, storageType, state )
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
        // The "new" modifier makes IntegerPropertyValueData.RunTimeClass() return this class's
        // classifier rather than the base one, so the positions below index this class's member
        // list.
        return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier( typeof( IntegerPropertyValueData ) );
    }

    public static IRunTimeAttribute AttributeHash
    {
        // Positions 0 to 3 line up with DoublePropertyValueData. Here Value takes position 4,
        // where the double class has its MeasureUnit role.
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
    }

    public static IRunTimeRole RolePropDef
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; }
    }

    public static IRunTimeRole RoleDirectPropValues
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; }
    }

    public static IRunTimeRole RoleContractPropValues
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; }
    }

    public static IRunTimeAttribute AttributeValue
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[4]; }
    }

    public Int32 Value
    {
        // The stored value must be a boxed Int32; a null, a boxed Int64 or a Double throws on
        // unboxing instead of converting.
        get { return (Int32)GetMemberValue( AttributeValue ); }
        // This class checks no range: zero and negative values are written as given.
        set { SetMemberValue( AttributeValue, value ); }
    }
}
