/*
 * Wraps a stored double property value and exposes its measure unit and its unmeasured double
 * value. Each static accessor calls RunTimeClass() and picks a member by its position in
 * AllMembers. The instance properties pass those members to the base GetMemberValue and
 * SetMemberValue.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Measurements;

public class DoublePropertyValueData : PropValueData, IDoublePropertyValueData
{
    protected DoublePropertyValueData( ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = default(CoreObjectStorageType), ObjectState state = ObjectState.Normal ) : base( objectManager, cls, identifier, storageType, state )
    {
    }

    public new static IRunTimeClass RunTimeClass()
    {
        // Every static accessor repeats this lookup, because nothing is cached here.
        return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier( typeof( DoublePropertyValueData ) );
    }

    public static IRunTimeAttribute AttributeHash
    {
        // Indexes 0 to 5 rely on the member order in AllMembers. If that order changes, each
        // accessor returns a different member, and a mismatched cast throws.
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

    public static IRunTimeRole RoleMeasureUnit
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[4]; }
    }

    public static IRunTimeRole RoleUnmeasuredDoublePropertyValue
    {
        get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; }
    }

    public IMeasureUnitData MeasureUnit
    {
        // The role is cast to IRunTimeClassifierMember to choose that GetMemberValue overload. A
        // stored value of another type fails the IMeasureUnitData cast.
        get { return (IMeasureUnitData)GetMemberValue( (IRunTimeClassifierMember)RoleMeasureUnit ); }
        set { SetMemberValue( RoleMeasureUnit, value ); }
    }

    public IUnmeasuredDoublePropertyValueData UnmeasuredDoublePropertyValue
    {
        get { return (IUnmeasuredDoublePropertyValueData)GetMemberValue( (IRunTimeClassifierMember)RoleUnmeasuredDoublePropertyValue ); }
        set { SetMemberValue( RoleUnmeasuredDoublePropertyValue, value ); }
    }
}
