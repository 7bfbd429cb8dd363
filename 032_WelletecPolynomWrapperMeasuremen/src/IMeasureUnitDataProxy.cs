/*
 * Resolves a runtime interface by a fixed Guid and gives typed access to its members by position
 * in the classifier's AllMembers list. Slots 4 to 15 are read as attributes and slots 16 to 22 as
 * roles. Slots 0 to 3 are not exposed here; in MeasureElementData those positions hold Name,
 * Description, Id and Code. Every getter resolves the interface again, so nothing is cached
 * between calls.
 */
namespace Welletec.Polynom.Wrapper.Measurements;

using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

public static class IMeasureUnitDataProxy
{
    /// <summary>
    /// Each getter below casts this result to IRunTimeClassifier, so the returned interface must
    /// also implement that type or every getter throws InvalidCastException.
    /// </summary>
    public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("2e764905-886b-6e67-f9da-003e12c9c739")); }
    /// <summary>
    /// The indices are positional, so inserting or reordering members in the runtime model moves
    /// every accessor below onto a different member.
    /// </summary>
    public static IRunTimeAttribute AttributeDesignation { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[4]); } }
    public static IRunTimeAttribute AttributeDesignation_H1 { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[5]); } }
    public static IRunTimeAttribute AttributeDesignation_H2 { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[6]); } }
    /// <summary>
    /// Factor and offset attributes come as from-basic and to-basic pairs at slots 7 to 10, and
    /// AttributeFromBasic follows at slot 11.
    /// </summary>
    public static IRunTimeAttribute AttributeFromBasicFactor { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[7]); } }
    public static IRunTimeAttribute AttributeFromBasicOffset { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[8]); } }
    public static IRunTimeAttribute AttributeToBasicFactor { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[9]); } }
    public static IRunTimeAttribute AttributeToBasicOffset { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[10]); } }
    public static IRunTimeAttribute AttributeFromBasic { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[11]); } }
    public static IRunTimeAttribute AttributeCodeOkei { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[12]); } }
    public static IRunTimeAttribute AttributeInternationalDesignationOkei { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[13]); } }
    public static IRunTimeAttribute AttributeLiteralDesignation { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[14]); } }
    public static IRunTimeAttribute AttributeInternationalLiteralDesignation { get { return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[15]); } }
    /// <summary>
    /// From this slot on, the members are cast to IRunTimeRole, which throws InvalidCastException
    /// if a slot holds an attribute instead.
    /// </summary>
    public static IRunTimeRole RoleMeasureEntity { get { return (IRunTimeRole)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[16]); } }
    public static IRunTimeRole RoleWhereBasicUnit { get { return (IRunTimeRole)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[17]); } }
    public static IRunTimeRole RoleDummyConceptPropertySource { get { return (IRunTimeRole)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[18]); } }
    public static IRunTimeRole RoleDummyDoublePropValue { get { return (IRunTimeRole)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[19]); } }
    public static IRunTimeRole RoleDummyDirectPropValue { get { return (IRunTimeRole)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[20]); } }
    public static IRunTimeRole RoleTableColumnDefinition { get { return (IRunTimeRole)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[21]); } }
    public static IRunTimeRole RoleTablePropertyValueColumn { get { return (IRunTimeRole)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[22]); } }
}
