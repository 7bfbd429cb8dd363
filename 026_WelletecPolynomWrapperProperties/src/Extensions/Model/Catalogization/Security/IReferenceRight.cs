/*
 * Declares one right entry of a reference's security settings. It pairs a settable role with
 * stored data, can reset a hash over its unique columns, and supports deletion with a preparation
 * step.
 */
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    public interface IReferenceRight : IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, IAbleToDie, IInNeedToCompleteCreate, IDeleteableWithPreparing, IDeleteable
    {
        IReferenceRightData Data { get; }

        /// <summary>
        /// Typed as IRole, while IReferenceSecurity.RemoveRight takes an ISecurityAccessSubject
        /// instead.
        /// </summary>
        Welletec.Polynom.Wrapper.Security.Extensions.Model.IRole Subject { get; set; }

        void ResetUniqueColumnsHash();
    }
}
