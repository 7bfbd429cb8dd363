/*
 * Collection member over stored data items. Its own logic only maps each data item to a model
 * object through the factory passed in by MembersFactory.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

public sealed class StoredCollectionMember<TData, TModel> : BaseCollectionWrappingMember<TData, TModel>, IStoredCollectionMember<TModel>
    where TData : ICoreObject
{
    private readonly IModelObjectsFactory _factory;

    public StoredCollectionMember(IPublisherEnumerable<TData> dataCollection, IModelObjectsFactory factory, ISubscriptionsManager subscriptionsManager, object owner, string propertyName)
        : base(dataCollection, subscriptionsManager, owner, propertyName)
    {
        _factory = factory;
    }

    /// <summary>
    /// The cast throws InvalidCastException if the factory returns an object that is not a TModel.
    /// </summary>
    protected override TModel GetModelItem(TData dataItem)
    {
        return (TModel) _factory.Create(dataItem);
    }
}
