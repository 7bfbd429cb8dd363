using System.Threading;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.AsyncOperations
{
    /// <summary>
    /// Base of long-running operations: derived operations do the work in Execute(CancellationToken)
    /// and count progress in Max and Current; each change is published as a property change.
    /// </summary>
    public abstract class AsyncOperation : Publisher, IAsyncOperation
    {
        private int _max;
        private int _current;

        protected AsyncOperation(ISubscriptionsManager subscriptionsManager) : base(subscriptionsManager)
        {
        }

        public abstract void Execute(CancellationToken cancellationToken);

        public void Execute() => Execute(CancellationToken.None);

        public int Max
        {
            get => _max;
            protected set
            {
                _max = value;
                EmitEvent(new PropertyChangedEvent(nameof(Max)));
            }
        }

        public int Current
        {
            get => _current;
            protected set
            {
                _current = value;
                EmitEvent(new PropertyChangedEvent(nameof(Current)));
            }
        }

        /// <summary>
        /// Thrown inside Execute when the token asks to stop; the operation catches it and ends.
        /// </summary>
        protected class OperationAbortedException : Exception
        {
        }
    }
}
