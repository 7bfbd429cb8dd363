/*
 * Abstract base for simple row definition items. It adds one string attribute, Value, read and
 * written through the descriptor at index 1 of AllMembers in this class's classifier.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using System;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using System.Runtime.CompilerServices;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Calc;
namespace Welletec.Polynom.Wrapper.Properties
{
/// <summary>
/// Subclasses such as SetPropertyDefinitionItemData declare their own AttributeId and
/// AttributeValue at the same indices 0 and 1.
/// </summary>
public abstract class SimpleRowPropertyDefinitionItemData:RowPropertyDefinitionItemData, ISimpleRowPropertyDefinitionItemData{
// /Constructors/

protected SimpleRowPropertyDefinitionItemData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Synchronized) : base (objectManager, cls, identifier, storageType, state) { }
// /Meta/

public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass() => RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Welletec.Polynom.Wrapper.Properties.SimpleRowPropertyDefinitionItemData)) as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass;
/// <summary>
/// Both accessors re-resolve RunTimeClass() on each use and cast by position.
/// </summary>
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeId => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[0] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute;
public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeValue => ((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[1] as Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute;
// /Attribute:Value/

public string Value
{
// Qualified with this class's name, so the getter uses this classifier's descriptor even on a
// subclass instance. It returns null when the member is unset or holds something other than a
// string.
get{ return GetMemberValue(Welletec.Polynom.Wrapper.Properties.SimpleRowPropertyDefinitionItemData.AttributeValue) as System.String;}
 // Stores any string, null included, without checks.
 set{ SetMemberValue(Welletec.Polynom.Wrapper.Properties.SimpleRowPropertyDefinitionItemData.AttributeValue, value);}}

}
}
