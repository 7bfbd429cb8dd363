using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <summary>
/// Server-side adapter for the serial numbers of one owner: the number within its group, catalog,
/// reference and vault.
/// </summary>
internal class SerialNumbersImpl : ModelObjectImpl, ISerialNumbersImpl
{
    internal SerialNumbersImpl(ObjectManager objectManager, ISerialNumbers fullMdmSerialNumbers)
        : base(objectManager, Meta.SerialNumbers, fullMdmSerialNumbers, true)
    {
        SerialNumbers = fullMdmSerialNumbers;
    }

    public ISerialNumbers SerialNumbers { get; }

    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.SerialNumbers.GroupNumber.Match(index))
        {
            value = SerialNumbers.GroupNumber;
            return true;
        }

        if (Meta.SerialNumbers.CatalogNumber.Match(index))
        {
            value = SerialNumbers.CatalogNumber;
            return true;
        }

        if (Meta.SerialNumbers.ReferenceNumber.Match(index))
        {
            value = SerialNumbers.ReferenceNumber;
            return true;
        }

        if (Meta.SerialNumbers.VaultNumber.Match(index))
        {
            value = SerialNumbers.VaultNumber;
            return true;
        }

        return false;
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        // A number is written only when it changes, so an unchanged value raises no event.
        if (Meta.SerialNumbers.GroupNumber.Match(index))
        {
            if (SerialNumbers.GroupNumber != (int)value)
                SerialNumbers.GroupNumber = (int)value;
            return true;
        }

        if (Meta.SerialNumbers.CatalogNumber.Match(index))
        {
            if (SerialNumbers.CatalogNumber != (int)value)
                SerialNumbers.CatalogNumber = (int)value;
            return true;
        }

        if (Meta.SerialNumbers.ReferenceNumber.Match(index))
        {
            if (SerialNumbers.ReferenceNumber != (int)value)
                SerialNumbers.ReferenceNumber = (int)value;
            return true;
        }

        if (Meta.SerialNumbers.VaultNumber.Match(index))
        {
            if (SerialNumbers.VaultNumber != (int)value)
                SerialNumbers.VaultNumber = (int)value;
            return true;
        }

        return false;
    }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);

        switch (propertyName)
        {
            case nameof(ISerialNumbers.GroupNumber):
                EnqueuePropertyEvent(Meta.SerialNumbers.GroupNumber);
                break;
            case nameof(ISerialNumbers.CatalogNumber):
                EnqueuePropertyEvent(Meta.SerialNumbers.CatalogNumber);
                break;
            case nameof(ISerialNumbers.ReferenceNumber):
                EnqueuePropertyEvent(Meta.SerialNumbers.ReferenceNumber);
                break;
            case nameof(ISerialNumbers.VaultNumber):
                EnqueuePropertyEvent(Meta.SerialNumbers.VaultNumber);
                break;
        }
    }
}
