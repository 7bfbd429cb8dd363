/*
 * Concrete comparing condition that adds no members of its own; it only re-declares the three
 * static member accessors so that, when reached through this type's name, they resolve against
 * this class's own run-time classifier.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

public class ComparingConditionForPropertyOwnerData : ComparingConditionData, IComparingConditionForPropertyOwnerData
{
    protected ComparingConditionForPropertyOwnerData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = 0, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Normal)
        : base(objectManager, cls, identifier, storageType, state)
    {
    }

    public new static IRunTimeClass RunTimeClass()
    {
        return (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ComparingConditionForPropertyOwnerData));
    }

    /// <summary>
    /// Static members bind at compile time, so the inherited IsEnabled and role properties keep
    /// using ComparingConditionData's accessors, not these; this classifier must list the same
    /// three members at positions 0 to 2.
    /// </summary>
    public new static IRunTimeAttribute AttributeIsEnabled => (IRunTimeAttribute) RunTimeClass().AllMembers[0];

    public new static IRunTimeRole RoleCompatibilityCondition => (IRunTimeRole) RunTimeClass().AllMembers[1];

    public new static IRunTimeRole RoleComparingConditionDefinition => (IRunTimeRole) RunTimeClass().AllMembers[2];
}
