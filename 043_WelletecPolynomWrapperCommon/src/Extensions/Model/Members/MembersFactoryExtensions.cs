using System.Runtime.CompilerServices;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members
{
    /// <summary>
    /// Lets the registries pass the engine's AllInstances&lt;T&gt;() (typed IEnumerable&lt;T&gt;, in fact
    /// the class's wrapper collection, an IPublisherEnumerable&lt;T&gt;) to EnsureStoredCollectionMember.
    /// </summary>
    public static class MembersFactoryExtensions
    {
        public static IStoredCollectionMember<TModel> EnsureStoredCollectionMember<TData, TModel>(this IMembersFactory factory, ref WeakReference<IStoredCollectionMember<TModel>> weakReference, IEnumerable<TData> collection, object owner, [CallerMemberName] string propertyName = null)
            where TData : ICoreObject
        {
            return factory.EnsureStoredCollectionMember(ref weakReference, (IPublisherEnumerable<TData>)collection, owner, propertyName);
        }
    }
}
