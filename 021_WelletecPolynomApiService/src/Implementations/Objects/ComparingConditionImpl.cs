/*
 * Base for comparing conditions in the object API. It reads the condition's definition, definition
 * end, enabled and mandatory flags and name by member index, and it lets only the enabled flag be
 * written. Change notifications from the wrapped condition are mapped to queued property events.
 * Subclasses call each override first and fall back to their own members when it returns false, so
 * this class sees every index before them. Object references are converted with GetApiObjectData,
 * while the flags and the name are returned as they are.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal abstract class ComparingConditionImpl : ModelObjectImpl, IComparingConditionImpl
{
    internal ComparingConditionImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IComparingCondition fullMdmComparingCondition)
        : base(objectManager, apiObjectMeta, fullMdmComparingCondition, true)
    {
        ComparingCondition = fullMdmComparingCondition;
    }

    public IComparingCondition ComparingCondition { get; }

    /// <summary>
    /// Exposes the same wrapped condition through its naming interface, which GetValue uses to read
    /// Name.
    /// </summary>
    public IAbleToHaveName AbleToHaveName => ComparingCondition;

    public override bool ExecuteOperation(Operations.SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        return false;
    }

    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.ComparingCondition.ComparingConditionDefinition.Match(index))
        {
            value = ObjectManager.GetApiObjectData(ComparingCondition.ComparingConditionDefinition);
            return true;
        }

        if (Meta.ComparingCondition.ComparingConditionDefinitionEnd.Match(index))
        {
            value = ObjectManager.GetApiObjectData(ComparingCondition.ComparingConditionDefinitionEnd);
            return true;
        }

        if (Meta.ComparingCondition.IsEnabled.Match(index))
        {
            value = ComparingCondition.IsEnabled;
            return true;
        }

        if (Meta.ComparingCondition.IsMandatory.Match(index))
        {
            value = ComparingCondition.IsMandatory;
            return true;
        }

        // Name belongs to a shared interface, so it is matched in the context of the
        // ComparingCondition meta rather than by index alone. The Name event below passes the same
        // pair.
        if (Meta.IntfAbleToHaveName.Name.Match(Meta.ComparingCondition, index))
        {
            value = AbleToHaveName.Name;
            return true;
        }

        return false;
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        // IsEnabled is the only writable member here. IsMandatory, the name and the references are
        // read-only through this path.
        if (Meta.ComparingCondition.IsEnabled.Match(index))
        {
            // The cast expects a boxed bool, and any other value type throws InvalidCastException.
            var newValue = (bool)value;
            // Writes only when the value differs, so setting the current value leaves the wrapped
            // condition untouched.
            if (newValue != ComparingCondition.IsEnabled)
                ComparingCondition.IsEnabled = newValue;
            return true;
        }

        return false;
    }

    protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);

        // Keys are property names from the public API interfaces, each mapped to the meta member
        // whose event is queued. Names not listed queue nothing here.
        switch (propertyName)
        {
            case nameof(Welletec.Polynom.Api.IComparingCondition.ComparingConditionDefinition):
                EnqueuePropertyEvent(Meta.ComparingCondition.ComparingConditionDefinition);
                break;
            case nameof(Welletec.Polynom.Api.IComparingCondition.ComparingConditionDefinitionEnd):
                EnqueuePropertyEvent(Meta.ComparingCondition.ComparingConditionDefinitionEnd);
                break;
            case nameof(Welletec.Polynom.Api.IComparingCondition.IsEnabled):
                EnqueuePropertyEvent(Meta.ComparingCondition.IsEnabled);
                break;
            case nameof(Welletec.Polynom.Api.IComparingCondition.IsMandatory):
                EnqueuePropertyEvent(Meta.ComparingCondition.IsMandatory);
                break;
            case nameof(Welletec.Polynom.Api.IAbleToHaveName.Name):
                EnqueuePropertyEvent(Meta.ComparingCondition, Meta.IntfAbleToHaveName.Name);
                break;
        }
    }
}
