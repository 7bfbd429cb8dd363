/*
 * Maps API requests on additional user options onto the wrapped full MDM object. It covers two
 * boolean flags, which can be read and written, and the collection of per-list user options. Every
 * entry point tries the base ModelObjectImpl first and answers only indexes the base does not
 * claim. Changes to either flag on the wrapped object come back to the API as property events.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal sealed class AdditionalUserOptionsImpl : ModelObjectImpl, IAdditionalUserOptionsImpl
{
    internal AdditionalUserOptionsImpl(ObjectManager objectManager, IAdditionalUserOptions fullMdmAdditionalUserOptions)
        : base(objectManager, Meta.AdditionalUserOptions, fullMdmAdditionalUserOptions, true)
    {
        AdditionalUserOptions = fullMdmAdditionalUserOptions;
    }

    public IAdditionalUserOptions AdditionalUserOptions { get; }

    /// <summary>
    /// This type adds no operations, so only operations handled by the base succeed, and every
    /// other index returns false.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when the index names the restricted lists collection and the new collection
    /// reports alive.
    /// </summary>
    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        if (base.GetMemberCollection(operationImpl, index, collectionId))
        {
            return true;
        }

        if (Meta.AdditionalUserOptions.UserOptionsForRestrictedLists.Match(index))
        {
            // A fresh CollectionImpl is built for each request, owned by this object and resolved
            // through PropertiesModelRegistry.
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, AdditionalUserOptions.UserOptionsForRestrictedLists, collectionId).IsAlive();
        }

        return false;
    }

    /// <summary>
    /// Both flags are read straight from the wrapped object, after the base has had the first
    /// chance to claim the index.
    /// </summary>
    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        if (Meta.AdditionalUserOptions.IsSuitableForAllRestrictedLists.Match(index))
        {
            value = AdditionalUserOptions.IsSuitableForAllRestrictedLists;
            return true;
        }

        if (Meta.AdditionalUserOptions.IsWithoutAllRestrictedLists.Match(index))
        {
            value = AdditionalUserOptions.IsWithoutAllRestrictedLists;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each flag is written only when the new value differs. A matched index returns true even when
    /// nothing was written.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.AdditionalUserOptions.IsSuitableForAllRestrictedLists.Match(index))
        {
            var isSuitableForAllRestrictedLists = AdditionalUserOptions.IsSuitableForAllRestrictedLists;
            // The unboxing throws when value is null or is not a boxed bool.
            bool isSuitableForAllRestrictedListsNew = (bool)value;
            // With current true and new true, the setter is skipped and no write reaches the
            // wrapped object. With current true and new false, false is assigned.
            if (isSuitableForAllRestrictedLists != isSuitableForAllRestrictedListsNew)
            {
                AdditionalUserOptions.IsSuitableForAllRestrictedLists = isSuitableForAllRestrictedListsNew;
            }

            return true;
        }

        if (Meta.AdditionalUserOptions.IsWithoutAllRestrictedLists.Match(index))
        {
            var isWithoutAllRestrictedLists = AdditionalUserOptions.IsWithoutAllRestrictedLists;
            // The same unboxing rule and change check apply as for the first flag.
            bool isWithoutAllRestrictedListsNew = (bool)value;
            if (isWithoutAllRestrictedLists != isWithoutAllRestrictedListsNew)
            {
                AdditionalUserOptions.IsWithoutAllRestrictedLists = isWithoutAllRestrictedListsNew;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// The base handling runs first. After that, only the two flag names raise an API property
    /// event, and other property names are left to the base.
    /// </summary>
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);

        switch (propertyName)
        {
            case nameof(IAdditionalUserOptions.IsSuitableForAllRestrictedLists):
                EnqueuePropertyEvent(Meta.AdditionalUserOptions.IsSuitableForAllRestrictedLists);
                break;
            case nameof(IAdditionalUserOptions.IsWithoutAllRestrictedLists):
                EnqueuePropertyEvent(Meta.AdditionalUserOptions.IsWithoutAllRestrictedLists);
                break;
        }
    }
}
