using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Engine.MetaModel.Common;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Links;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Runtime;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Objects;
using Welletec.Polynom.Wrapper.Engine.Interfaces;
using Welletec.Polynom.Wrapper.Engine;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Queries;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Objects.Slim;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Objects.Requests;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Cachier;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Calculations;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Changes;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Files;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Changes.Interfaces;
using Welletec.Polynom.Wrapper.Engine.Security;
using Welletec.Polynom.Wrapper.Engine.ClassIds;
using Welletec.Polynom.Wrapper.Engine.RuntimeModel.Parameters;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <summary>
    /// Behavior for IStructureRightStorable. GetParentRight, GetReferenceRight and
    /// ResetUniqueColumnsHash mirror the storable's own members.
    /// </summary>
    public interface IStructureRightStorableBehavior
    {
        /// <summary>
        /// Returns a list of publishers, not void.
        /// IStructureSecurityStorable.SubscribeParentRightInnerBySecuritySubject returns the same
        /// type for a given role.
        /// </summary>
        IList<Welletec.Polynom.Common.Subscriptions.IPublisher> SubscribeParentRightInner();

        IStructureRightStorable GetParentRight();

        /// <summary>
        /// Method form of the storable's ChildrenRights property.
        /// </summary>
        IList<IStructureRightStorable> GetChildrenRights();

        void ResetUniqueColumnsHash();

        IReferenceRight GetReferenceRight(IReferenceSecurity referenceSecurity);
    }
}
