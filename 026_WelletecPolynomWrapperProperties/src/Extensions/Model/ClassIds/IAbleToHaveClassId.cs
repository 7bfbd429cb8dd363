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
using Welletec.Polynom.Wrapper.Engine.Security;
using Welletec.Polynom.Wrapper.Engine.ClassIds;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds
{
    /// <summary>
    /// Owner of a string ClassId. GetEffectiveClassId is a separate read from the stored property,
    /// so do not assume it returns ClassId unchanged.
    /// </summary>
    public interface IAbleToHaveClassId : IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, IAbleToDie
    {
        string ClassId { get; set; }

        /// <summary>
        /// Acts on inheritors, not on this object. IAbleToHaveUniqueId.RecalculateUniqueId covers a
        /// single object.
        /// </summary>
        void RecalculateUniqueIdForInheritors();

        string GetEffectiveClassId();
    }
}
