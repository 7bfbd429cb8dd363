/*
 * Exposes a table property definition column through the API, adding to its base class two async
 * operations that set or reset uniqueness in the table. It also gives read access to
 * IsUniqueInTable and TablePropertyDefinition, and write access to IsUniqueInTable. Each
 * dispatcher asks the base class first and returns false when the metadata index matches nothing.
 * Wrapper property changes for those two properties are forwarded as API property events.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class TablePropertyDefinitionColumnImpl : ContractPropertySourceImpl, ITablePropertyDefinitionColumnImpl
{
    internal TablePropertyDefinitionColumnImpl(ObjectManager objectManager, ITablePropertyDefinitionColumn fullMdmTablePropertyDefinitionColumn) : base(objectManager, Meta.TablePropertyDefinitionColumn, fullMdmTablePropertyDefinitionColumn)
    {
        this.TablePropertyDefinitionColumn = fullMdmTablePropertyDefinitionColumn;
    }

    public ITablePropertyDefinitionColumn TablePropertyDefinitionColumn { get; }

    /// <summary>
    /// Each async task is passed to ObjectManager.GetData, and that result is returned through the
    /// operation.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        if (Meta.TablePropertyDefinitionColumn.SetIsUniqueInTableAsync.Match(index))
            return operationImpl.ReturnResult(this.ObjectManager.GetData(this.TablePropertyDefinitionColumn.SetIsUniqueInTableAsync()));

        if (Meta.TablePropertyDefinitionColumn.ResetIsUniqueInTableAsync.Match(index))
            return operationImpl.ReturnResult(this.ObjectManager.GetData(this.TablePropertyDefinitionColumn.ResetIsUniqueInTableAsync()));

        return false;
    }

    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.TablePropertyDefinitionColumn.IsUniqueInTable.Match(index))
        {
            value = this.TablePropertyDefinitionColumn.IsUniqueInTable;
            return true;
        }

        if (Meta.TablePropertyDefinitionColumn.TablePropertyDefinition.Match(index))
        {
            // Converted to API object data rather than handing out the wrapper object.
            value = this.ObjectManager.GetApiObjectData(this.TablePropertyDefinitionColumn.TablePropertyDefinition);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The value is unboxed straight to bool: null throws NullReferenceException and a non-bool
    /// value throws InvalidCastException.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        if (Meta.TablePropertyDefinitionColumn.IsUniqueInTable.Match(index))
        {
            var wrapperValue = this.TablePropertyDefinitionColumn.IsUniqueInTable;
            var implValue = (bool)value;

            // Assigning only on a real change means setting the current value again does not write
            // to the wrapper.
            if (wrapperValue != implValue)
                this.TablePropertyDefinitionColumn.IsUniqueInTable = implValue;

            return true;
        }

        return false;
    }

    /// <summary>
    /// The base handling runs first; any other property name is left to it.
    /// </summary>
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);

        switch (propertyName)
        {
            case nameof(this.TablePropertyDefinitionColumn.IsUniqueInTable):
                this.EnqueuePropertyEvent(Meta.TablePropertyDefinitionColumn.IsUniqueInTable);
                break;

            case nameof(this.TablePropertyDefinitionColumn.TablePropertyDefinition):
                this.EnqueuePropertyEvent(Meta.TablePropertyDefinitionColumn.TablePropertyDefinition);
                break;
        }
    }
}
