/*
 * String-valued item of a value/description property. Value may not be set to null, and a real
 * change to it recalculates all hashes. The identity bytes are the value followed by the property
 * definition Id. The value hash is built from the value and the description. The owning definition
 * is read through the registry's factory from the stored definition data.
 */
using System.Text;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.String;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;

/// <summary>
///     Значение свойства, содержащее в качестве элементов пары значение/описание. Хранит данные в формате строки.
/// </summary>
public class EnumStringItem : EnumWithDescriptionItem, IEnumStringItem
{
    /// <summary>
    /// Kept so the PropertyDefinition getter can reach the definitions factory.
    /// </summary>
    private readonly IPropertiesModelRegistry _registry;

    /// <summary>
    ///     Конструктор.
    /// </summary>
    /// <param name="data">Данные.</param>
    /// <param name="registry">Peecтр модели описаний свойств.</param>
    /// <param name="subscriptionsManager">Менеджер подписок.</param>
    public EnumStringItem(IEnumStringItemData data, IPropertiesModelRegistry registry,
        ISubscriptionsManager subscriptionsManager)
        : base(data, registry, subscriptionsManager)
    {
        _registry = registry;
    }

    /// <inheritdoc />
    public new IEnumStringItemData Data => (IEnumStringItemData)base.Data;

    /// <inheritdoc />
    /// <exception cref="EnumWithDescriptionItemStringCannotHaveNullValueException">Если <paramref name="value"/> == null.</exception>
    public string Value
    {
        get => Data.Value;
        set
        {
            // Captured before the null check so the later comparison sees the old value.
            var prevValue = Value;

            if (value == null)
                throw new EnumWithDescriptionItemStringCannotHaveNullValueException(StringResources.CannotHaveNullValueException);

            Data.Value = value;

            // Compares with the value read back from Data, and skips hash work when the value is
            // unchanged.
            if (prevValue != Value)
                RecalculateHash();
        }
    }

    /// <inheritdoc />
    public IEnumStringPropertyDefinition PropertyDefinition
    {
        // Each read asks the factory for a definition wrapper built from the stored data.
        get => _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateEnumStringPropertyDefinition(Data.PropertyDefinition);
        // Stores only the underlying data; a null definition clears it.
        private set => Data.PropertyDefinition = value?.Data;
    }

    protected override IRowPropertyDefinition RowPropertyDefinition => PropertyDefinition;

    protected override int CalculateValueHash()
    {
        // Includes Description, which GetBytes leaves out, so the value hash changes with the
        // description while the uniqueness hashes do not.
        return PropertyValueProxy.ComputeIntHash(EnumStringValueTools.GetBytes(Value, Description));
    }

    protected override byte[] GetBytes()
    {
        using var memoryStream = new MemoryStream();
        {
            // leaveOpen is true, and the writer is disposed and flushed at the end of its block,
            // before ToArray reads the stream.
            using var bw = new BinaryWriter(memoryStream, Encoding.UTF8, true);
            {
                // BinaryWriter writes a string as a length prefix followed by UTF-8 bytes, so "ab"
                // becomes 0x02 0x61 0x62; a null value writes nothing.
                if (Value != null)
                    bw.Write(Value);

                // Adding the definition Id makes equal values under different definitions hash
                // differently.
                bw.Write(PropertyDefinition.Id.ToString());
            }
        }

        return memoryStream.ToArray();
    }

    protected override IEnumerable<IEnumWithDescriptionPropertyValueData> GetEnumWithDescriptionPropertyValueData()
    {
        // These are the records that RecalculateHash stamps with the value hash.
        return Data.PropValueEnum;
    }

    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        // Value and PropertyDefinition changes are passed on as notifications, on top of the base
        // handling of Description.
        switch (memberName)
        {
            case nameof(Value): OnPropertyChanged(nameof(Value));
                break;
            case nameof(PropertyDefinition): OnPropertyChanged(nameof(PropertyDefinition));
                break;
        }
    }
}
