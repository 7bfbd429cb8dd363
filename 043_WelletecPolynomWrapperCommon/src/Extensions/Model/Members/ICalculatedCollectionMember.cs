/*
 * Declares a member that exposes a model collection of T, covariant in T.
 */
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Members
{
    public interface ICalculatedCollectionMember<out T>
    {
        IModelCollection<T> Collection { get; }
    }
}
