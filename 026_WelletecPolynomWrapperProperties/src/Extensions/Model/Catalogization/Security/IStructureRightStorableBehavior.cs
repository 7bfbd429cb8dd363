/*
 * Behavior hooks behind a stored structure right: getting its parent and child rights, resetting
 * its unique-columns hash, and getting a reference right. SubscribeParentRightInner returns the
 * involved publishers as a list.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    public interface IStructureRightStorableBehavior
    {
        IList<Welletec.Polynom.Common.Subscriptions.IPublisher> SubscribeParentRightInner();

        IStructureRightStorable GetParentRight();

        IList<IStructureRightStorable> GetChildrenRights();

        void ResetUniqueColumnsHash();

        IReferenceRight GetReferenceRight(IReferenceSecurity referenceSecurity);
    }
}
