namespace Welletec.Polynom.Wrapper.Measurements;

using System;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

/// <summary>Единица измерения</summary>
public class MeasureUnitData : MeasureElementData, IMeasureUnitData
{
    protected MeasureUnitData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Unchanged) : base(objectManager, cls, identifier, storageType, state)
    {
    }

    public static new IRunTimeClass RunTimeClass() { return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(MeasureUnitData)); }
    // Positions 0-3 are the element's Name, Description, Id and Code.
    public static IRunTimeAttribute AttributeFromBasic => (IRunTimeAttribute)RunTimeClass().AllMembers[11];
    public static IRunTimeAttribute AttributeFromBasicFactor => (IRunTimeAttribute)RunTimeClass().AllMembers[7];
    public static IRunTimeAttribute AttributeFromBasicOffset => (IRunTimeAttribute)RunTimeClass().AllMembers[8];
    public static IRunTimeAttribute AttributeToBasicFactor => (IRunTimeAttribute)RunTimeClass().AllMembers[9];
    public static IRunTimeAttribute AttributeToBasicOffset => (IRunTimeAttribute)RunTimeClass().AllMembers[10];
    public static IRunTimeAttribute AttributeDesignation => (IRunTimeAttribute)RunTimeClass().AllMembers[4];
    public static IRunTimeAttribute AttributeDesignation_H1 => (IRunTimeAttribute)RunTimeClass().AllMembers[5];
    public static IRunTimeAttribute AttributeDesignation_H2 => (IRunTimeAttribute)RunTimeClass().AllMembers[6];
    public static IRunTimeAttribute AttributeCodeOkei => (IRunTimeAttribute)RunTimeClass().AllMembers[12];
    public static IRunTimeAttribute AttributeInternationalDesignationOkei => (IRunTimeAttribute)RunTimeClass().AllMembers[13];
    public static IRunTimeAttribute AttributeInternationalLiteralDesignation => (IRunTimeAttribute)RunTimeClass().AllMembers[15];
    public static IRunTimeAttribute AttributeLiteralDesignation => (IRunTimeAttribute)RunTimeClass().AllMembers[14];
    public static IRunTimeRole RoleMeasureEntity => (IRunTimeRole)RunTimeClass().AllMembers[16];
    public static IRunTimeRole RoleWhereBasicUnit => (IRunTimeRole)RunTimeClass().AllMembers[17];

    public bool FromBasic { get => (bool)GetMemberValue(AttributeFromBasic); set => SetMemberValue(AttributeFromBasic, value); }
    public double FromBasicFactor { get => (double)GetMemberValue(AttributeFromBasicFactor); set => SetMemberValue(AttributeFromBasicFactor, value); }
    public double FromBasicOffset { get => (double)GetMemberValue(AttributeFromBasicOffset); set => SetMemberValue(AttributeFromBasicOffset, value); }
    public double ToBasicFactor { get => (double)GetMemberValue(AttributeToBasicFactor); set => SetMemberValue(AttributeToBasicFactor, value); }
    public double ToBasicOffset { get => (double)GetMemberValue(AttributeToBasicOffset); set => SetMemberValue(AttributeToBasicOffset, value); }
    public string Designation { get => (string)GetMemberValue(AttributeDesignation); set => SetMemberValue(AttributeDesignation, value); }
    public int Designation_H1 { get => (int)GetMemberValue(AttributeDesignation_H1); set => SetMemberValue(AttributeDesignation_H1, value); }
    public Guid Designation_H2 { get => (Guid)GetMemberValue(AttributeDesignation_H2); set => SetMemberValue(AttributeDesignation_H2, value); }
    public string CodeOkei { get => (string)GetMemberValue(AttributeCodeOkei); set => SetMemberValue(AttributeCodeOkei, value); }
    public string InternationalDesignationOkei { get => (string)GetMemberValue(AttributeInternationalDesignationOkei); set => SetMemberValue(AttributeInternationalDesignationOkei, value); }
    public string InternationalLiteralDesignation { get => (string)GetMemberValue(AttributeInternationalLiteralDesignation); set => SetMemberValue(AttributeInternationalLiteralDesignation, value); }
    public string LiteralDesignation { get => (string)GetMemberValue(AttributeLiteralDesignation); set => SetMemberValue(AttributeLiteralDesignation, value); }
    public IMeasureEntityData MeasureEntity { get => (IMeasureEntityData)GetMemberValue(RoleMeasureEntity); set => SetMemberValue(RoleMeasureEntity, value); }
    public IMeasureEntityData WhereBasicUnit { get => (IMeasureEntityData)GetMemberValue(RoleWhereBasicUnit); set => SetMemberValue(RoleWhereBasicUnit, value); }
}
