/*
 * Contract for an operation run by Execute, with or without a CancellationToken, that is an
 * IPublisher exposing integer Max and Current.
 */
using System.Threading;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.AsyncOperations
{
    public interface IAsyncOperation : IPublisher
    {
        void Execute(CancellationToken cancellationToken);

        void Execute();

        int Max { get; }

        int Current { get; }
    }
}
