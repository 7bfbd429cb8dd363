/*
 * Exposes a lane definition from the model to the API. By index it reads the lane's type, nature,
 * permissions, owning business process definition and four nature flags. It also serves the lane's
 * BusinessProcessItemDefinitions as a member collection and passes model change notifications on
 * as metadata events. No property is writable at this level, because SetValue only defers to the
 * base. Each override tries the base class before its own entries.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Metadata.Base;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Metadata.Metas;
    using Welletec.Polynom.Api.Service.Implementations.Collections;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Core;
    using Welletec.Polynom.Engine.Runtimemodel;
    using Welletec.Polynom.Wrapper.Common;
    using Welletec.Polynom.Wrapper.FullMdm.Impl;
    using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
    using Welletec.Polynom.Wrapper.Properties;
    using Welletec.Polynom.Wrapper.Tickets;

    internal class LaneDefinitionImpl : ModelObjectImpl, ILaneDefinitionImpl
    {
        internal LaneDefinitionImpl(ObjectManager objectManager, ILaneDefinition fullMdmLaneDefinition) : base(objectManager, Meta.LaneDefinition, fullMdmLaneDefinition, true)
        {
            LaneDefinition = fullMdmLaneDefinition;
        }

        public ILaneDefinition LaneDefinition {get;}

        /// <inheritdoc/>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            if (Meta.LaneDefinition.BusinessProcessItemDefinitions.Match(index))
            {
                // A new CollectionImpl wraps the model collection under the caller's collectionId
                // and the properties model registry. The method's result is that collection's
                // IsAlive, so a collection that is not alive is reported as unhandled.
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, LaneDefinition.BusinessProcessItemDefinitions, collectionId).IsAlive();
            }

            return false;
        }

        /// <inheritdoc/>
        protected override bool GetValue(byte index, out object? value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.LaneDefinition.LaneDefinitionType.Match(index))
            {
                // Cast to int so the API receives a plain number instead of the model's type;
                // Permissions below is treated the same way.
                value = (int)LaneDefinition.LaneDefinitionType;
                return true;
            }

            if (Meta.LaneDefinition.Nature.Match(index))
            {
                // Nature is returned as the model gives it, without the int cast used for the type
                // and permissions.
                value = LaneDefinition.Nature;
                return true;
            }

            if (Meta.LaneDefinition.Permissions.Match(index))
            {
                value = (int)LaneDefinition.Permissions;
                return true;
            }

            if (Meta.LaneDefinition.BusinessProcessDefinition.Match(index))
            {
                // The owning business process definition is returned as ApiObjectData through the
                // ObjectManager, not as the model object.
                value = ObjectManager.GetApiObjectData(LaneDefinition.BusinessProcessDefinition);
                return true;
            }

            // The four nature flags can be read here, but SetValue has no branch for them.
            if (Meta.LaneDefinition.IsNatureInitiation.Match(index))
            {
                value = LaneDefinition.IsNatureInitiation;
                return true;
            }

            if (Meta.LaneDefinition.IsNatureExecution.Match(index))
            {
                value = LaneDefinition.IsNatureExecution;
                return true;
            }

            if (Meta.LaneDefinition.IsNatureApproving.Match(index))
            {
                value = LaneDefinition.IsNatureApproving;
                return true;
            }

            if (Meta.LaneDefinition.IsNatureFinish.Match(index))
            {
                value = LaneDefinition.IsNatureFinish;
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        protected override bool SetValue(byte index, object? value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            // Writes to any lane property not handled by the base return false.
            return false;
        }

        /// <inheritdoc/>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            // Each recognised model property name is forwarded as its metadata event after the
            // base class has processed it; other names are ignored here.
            switch (propertyName)
            {
                case "LaneDefinitionType": EnqueuePropertyEvent(Meta.LaneDefinition.LaneDefinitionType); break;
                case "Nature": EnqueuePropertyEvent(Meta.LaneDefinition.Nature); break;
                case "Permissions": EnqueuePropertyEvent(Meta.LaneDefinition.Permissions); break;
                case "BusinessProcessDefinition": EnqueuePropertyEvent(Meta.LaneDefinition.BusinessProcessDefinition); break;
                case "IsNatureInitiation": EnqueuePropertyEvent(Meta.LaneDefinition.IsNatureInitiation); break;
                case "IsNatureExecution": EnqueuePropertyEvent(Meta.LaneDefinition.IsNatureExecution); break;
                case "IsNatureApproving": EnqueuePropertyEvent(Meta.LaneDefinition.IsNatureApproving); break;
                case "IsNatureFinish": EnqueuePropertyEvent(Meta.LaneDefinition.IsNatureFinish); break;
                default: break;
            }
        }
    }
}
