/*
 * Base class for value/description items that keeps stored hashes in step with the item's content.
 * Setting a new Description or calling CompleteCreate runs RecalculateHash. That method turns the
 * bytes supplied by the subclass's GetBytes into an int hash and a big hash and stores them as
 * Data.Hash and Data.BigHash. It then writes a separate value hash, from CalculateValueHash, to
 * every property-value data record that the subclass returns.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription;

/// <summary>
///     Абстрактный класс для элементов списка описаний.
/// </summary>
public abstract class EnumWithDescriptionItem : RowPropertyDefinitionItem, IEnumWithDescriptionItem
{
    /// <summary>
    ///     Конструктор.
    /// </summary>
    /// <param name="data">Данные.</param>
    /// <param name="registry">Peecтр модели описаний свойств.</param>
    /// <param name="subscriptionsManager">Менеджер подписок.</param>
    protected EnumWithDescriptionItem(IEnumWithDescriptionItemData data, IPropertiesModelRegistry registry,
        ISubscriptionsManager subscriptionsManager)
        : base(data, registry, subscriptionsManager)
    {
    }

    /// <inheritdoc />
    public IEnumWithDescriptionItemData Data => (IEnumWithDescriptionItemData)base.Data;

    /// <inheritdoc />
    public string Description
    {
        get => Data.Description;
        set
        {
            var prevValue = Data.Description;

            // An unchanged description returns early, so the hashes are not recomputed.
            if (prevValue == value)
                return;

            Data.Description = value;
            RecalculateHash();
        }
    }

    /// <inheritdoc />
    public void CompleteCreate()
    {
        // The constructor computes no hashes, so this call is needed once the item's data is fully
        // set.
        RecalculateHash();
    }

    /// <summary>
    /// Both hashes come from the same byte array, so they always describe the same content.
    /// </summary>
    private MultiColumnUniquenessHash CalculateHash()
    {
        var bytes = GetBytes();
        var intHash = PropertyValueProxy.ComputeIntHash(bytes);
        var guidHash = PropertyValueProxy.ComputeGuidHash(bytes);

        return new MultiColumnUniquenessHash(intHash, guidHash);
    }
    
    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        // A change to Description is raised as a property-changed notification on this wrapper.
        if (memberName == nameof(Description))
        {
            OnPropertyChanged(nameof(Description));
        }
    }

    protected abstract byte[] GetBytes();

    protected abstract int CalculateValueHash();

    protected void RecalculateHash()
    {
        // The uniqueness hashes are stored on the item's data before the value hash is pushed to
        // the linked value records.
        var currentUniqueness = CalculateHash();
        Data.Hash = currentUniqueness.Hash;
        Data.BigHash = currentUniqueness.BigHash;

        var valueHash = CalculateValueHash();
        foreach (var enumWithDescriptionPropertyValueData in GetEnumWithDescriptionPropertyValueData())
        {
            // Every linked value record gets the same hash.
            enumWithDescriptionPropertyValueData.Hash = valueHash;
        }
    }

    protected abstract IEnumerable<IEnumWithDescriptionPropertyValueData> GetEnumWithDescriptionPropertyValueData();
}
