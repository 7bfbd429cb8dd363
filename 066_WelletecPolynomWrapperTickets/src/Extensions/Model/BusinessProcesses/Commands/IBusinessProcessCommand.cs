/*
 * Defines a business-process command that can be identified, published and subscribed to. It shows
 * a name and icon code and reports whether it can run, whether it needs a user comment, its
 * storage type and its write access.
 */
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.Commands
{
    public interface IBusinessProcessCommand : IIdentificable
                , IPublisher, ISubscriptionMember
    {
        int IconCode { get; }

        string Name { get; }

        void Execute(string comment);

        /// <summary>
        /// Overload that lets the caller say whether a user comment is needed for this run.
        /// </summary>
        void Execute(string comment, bool isUserCommentNeeded);

        bool CanExecute { get; }

        bool IsUserCommentNeeded { get; }

        CoreObjectStorageType StorageType { get; }

        bool WriteAccess { get; }
    }
}
