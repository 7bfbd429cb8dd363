namespace Welletec.Polynom.Wrapper.Properties;

using System;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;

/// <summary>
/// Holds the plain double of a property value with its MinValue/MaxValue bounds, format and hash;
/// DoublePropertyValueData objects link here through RoleUnmeasuredDoublePropertyValue.
/// </summary>
public class UnmeasuredDoublePropertyValueData : CoreObject, IUnmeasuredDoublePropertyValueData
{
    /// <summary>
    /// <para xml:lang="EN">Creates new instance of <see cref="UnmeasuredDoublePropertyValueData" />.</para>
    /// <para xml:lang="RU">Создает новый экземпляр класса <see cref="UnmeasuredDoublePropertyValueData" />.</para>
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
    protected UnmeasuredDoublePropertyValueData( ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = default(CoreObjectStorageType), ObjectState state = ObjectState.Normal ) : base( objectManager, cls, identifier, storageType, state )
    {
    }

    /// <summary>
    /// <para xml:lang="EN">Marks the object for deleting.</para>
    /// <para xml:lang="RU">Marks the object for deleting.</para>
    /// </summary>
    public void Delete()
    {
        PrivateDelete();
        return;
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
        return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier( typeof( UnmeasuredDoublePropertyValueData ) );
    }

    public static IRunTimeAttribute AttributeValue
    {
        // Each accessor fetches the classifier again and reads AllMembers by position. The index
        // must match the classifier's member order, and a caller reading many members in a loop
        // can keep the returned member.
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
    }

    public static IRunTimeAttribute AttributeMinValue
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; }
    }

    public static IRunTimeAttribute AttributeMaxValue
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[2]; }
    }

    public static IRunTimeAttribute AttributeFormatType
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[3]; }
    }

    public static IRunTimeAttribute AttributeHash
    {
        get { return (IRunTimeAttribute)RunTimeClass().AllMembers[4]; }
    }

    public static IRunTimeRole RoleDoublePropertyValues
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; }
    }

    public PropValueDoubleFormat FormatType
    {
        // The stored value is an Int32, unboxed as such before the conversion to the (UInt32) enum.
        get { return (PropValueDoubleFormat)(Int32)GetMemberValue( AttributeFormatType ); }
        // Written as Int32 so the stored type matches what the getter unboxes; for example, a
        // format with numeric value 2 is stored as the Int32 2.
        set { SetMemberValue( AttributeFormatType, (Int32)value ); }
    }

    public Int32 Hash
    {
        get { return (Int32)GetMemberValue( AttributeHash ); }
        set { SetMemberValue( AttributeHash, value ); }
    }

    public Double MaxValue
    {
        // Unboxing needs an exact boxed Double; a null or a differently typed stored value throws
        // here rather than being converted.
        get { return (Double)GetMemberValue( AttributeMaxValue ); }
        set { SetMemberValue( AttributeMaxValue, value ); }
    }

    /// <summary>
    /// MinValue, MaxValue and Value are set independently; this class checks no relation between
    /// them.
    /// </summary>
    public Double MinValue
    {
        get { return (Double)GetMemberValue( AttributeMinValue ); }
        set { SetMemberValue( AttributeMinValue, value ); }
    }

    public Double Value
    {
        get { return (Double)GetMemberValue( AttributeValue ); }
        set { SetMemberValue( AttributeValue, value ); }
    }

    public ICoreObjectWrapperCollection<IDoublePropertyValueData> DoublePropertyValues
    {
        // There is no setter; only the collection returned by the member store is exposed.
        get { return (ICoreObjectWrapperCollection<IDoublePropertyValueData>)GetMemberValue( (IRunTimeClassifierMember)RoleDoublePropertyValues ); }
    }
}
