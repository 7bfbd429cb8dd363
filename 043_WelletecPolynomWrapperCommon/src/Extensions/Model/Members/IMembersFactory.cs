using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members
{
    /// <summary>
    /// Builds members that wrap server data and stay subscribed to it. Disposing the factory ends
    /// its lifetime.
    /// </summary>
    public interface IMembersFactory : IDisposable
    {
        /// <summary>
        /// Must be called with the registry before any Ensure or Create method is used.
        /// </summary>
        void Init(IModelRegistry registry);
        /// <summary>
        /// Метод, помогающий обернуть коллекцию элементов (полученную из сервера)
        /// </summary>
        /// <typeparam name="TData">Тип серверного элемента</typeparam>
        /// <typeparam name="TModel">Тип обертки серверного элемента</typeparam>
        /// <param name="weakReference">Ссылка, защищенная от утечки</param>
        /// <param name="collection">Обертываемая коллекция</param>
        /// <param name="owner">Владелец обертки коллекции</param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        IStoredCollectionMember<TModel> EnsureStoredCollectionMember<TData, TModel>(ref WeakReference<IStoredCollectionMember<TModel>> weakReference, IPublisherEnumerable<TData> collection, object owner, [CallerMemberName] string propertyName = null)
            where TData : ICoreObject;
        /// <summary>
        /// Метод, помогающий обернуть коллекцию элементов (полученную из сервера)
        /// </summary>
        /// <typeparam name="TData">Тип серверного элемента</typeparam>
        /// <typeparam name="TModel">Тип обертки серверного элемента</typeparam>
        /// <param name="weakReference">Ссылка, защищенная от утечки</param>
        /// <param name="collectionFunc">Обертываемая коллекция, полученная при помощи функции</param>
        /// <param name="owner">Владелец обертки коллекции</param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        IStoredCollectionMember<TModel> EnsureStoredCollectionMember<TData, TModel>(ref WeakReference<IStoredCollectionMember<TModel>> weakReference, Func<IPublisherEnumerable<TData>> collectionFunc, object owner, [CallerMemberName] string propertyName = null)
            where TData : ICoreObject
            where TModel : IModelObject;
        /// <summary>
        /// The weakReference parameter is passed by ref. An existing live member is reused,
        /// otherwise a new one is created and written back, so the owner keeps no strong reference.
        /// getPublishersFunc supplies the publishers whose changes recompute the items.
        /// </summary>
        [OverloadResolutionPriority(1)] // calls that name no publisher func take this form
        ICalculatedCollectionMember<T> EnsureCalculatedCollectionMember<T>(ref WeakReference<ICalculatedCollectionMember<T>> weakReference, IPublisher owner, Func<IEnumerable<T>> getItemsFunc, Func<IList<IPublisher>> getPublishersFunc = null, [CallerMemberName] string propertyName = null);
        /// <summary>
        /// Same as the overload above, but with a single publisher. When the optional argument is
        /// left out, the call is ambiguous with the list overload unless getPublisherFunc is named
        /// or typed.
        /// </summary>
        ICalculatedCollectionMember<T> EnsureCalculatedCollectionMember<T>(ref WeakReference<ICalculatedCollectionMember<T>> weakReference, IPublisher owner, Func<IEnumerable<T>> getItemsFunc, Func<IPublisher> getPublisherFunc = null, [CallerMemberName] string propertyName = null);
        /// <summary>
        /// getItemsFunc receives a sequence and returns the items. It maps an input to a result
        /// instead of producing the items from nothing.
        /// </summary>
        ICalculatedCollectionMember<T> EnsureCalculatedCollectionMember<T>(ref WeakReference<ICalculatedCollectionMember<T>> weakReference, IPublisher owner, Func<IEnumerable<T>, IEnumerable<T>> getItemsFunc, Func<IList<IPublisher>> getPublishersFunc = null, [CallerMemberName] string propertyName = null);
        /// <summary>
        /// Creates a calculated member for a reference type. The propertyName argument comes before
        /// the publisher function here, unlike the ModelObject overloads.
        /// </summary>
        ICalculatedMember<T> CreateCalculatedMemberWeakObject<T>(IPublisher owner, Func<T> getValueFunc, [CallerMemberName] string propertyName = null, Func<IPublisher> getPublisherFunc = null)
            where T : class;
        /// <summary>
        /// List-of-publishers overload. Leaving the last argument out makes the call ambiguous with
        /// the single-publisher overload.
        /// </summary>
        [OverloadResolutionPriority(1)] // calls that name no publisher func take this form
        ICalculatedMember<T> CreateCalculatedMemberWeakObject<T>(IPublisher owner, Func<T> getValueFunc, [CallerMemberName] string propertyName = null, Func<IList<IPublisher>> getPublishersFunc = null)
            where T : class;
        /// <summary>
        /// Only for model objects. setValueFunc lets the value be written back, and its bool result
        /// reports whether the write was taken.
        /// </summary>
        [OverloadResolutionPriority(1)] // calls that name no publisher func take this form
        ICalculatedMember<T> CreateCalculatedMemberWeakModelObject<T>(IPublisher owner, Func<T> getValueFunc, Func<IList<IPublisher>> getPublishersFunc = null, [CallerMemberName] string propertyName = null, Func<T, bool> setValueFunc = null)
            where T : class, IModelObject;
        /// <summary>
        /// Single-publisher overload of the model-object form. Pass the function as a typed
        /// argument to choose it.
        /// </summary>
        ICalculatedMember<T> CreateCalculatedMemberWeakModelObject<T>(IPublisher owner, Func<T> getValueFunc, Func<IPublisher> getPublisherFunc = null, [CallerMemberName] string propertyName = null, Func<T, bool> setValueFunc = null)
            where T : class, IModelObject;
        /// <summary>
        /// T has no constraint, so value types are allowed. This form is not weak.
        /// </summary>
        [OverloadResolutionPriority(1)] // calls that name no publisher func take this form
        ICalculatedMember<T> CreateCalculatedMember<T>(IPublisher owner, Func<T> getValueFunc, [CallerMemberName] string propertyName = null, Func<IList<IPublisher>> getPublishersFunc = null, Func<T, bool> setValueFunc = null);
        /// <summary>
        /// Single-publisher form. Name the argument to keep it apart from the list overload.
        /// </summary>
        ICalculatedMember<T> CreateCalculatedMember<T>(IPublisher owner, Func<T> getValueFunc, [CallerMemberName] string propertyName = null, Func<IPublisher> getPublisherFunc = null, Func<T, bool> setValueFunc = null);
    }
}
