/*
 * Exposes a wrapper property source to API clients. It offers three Update variants, two lookups,
 * and read-only members, including Id and AbsoluteCode from the IAbleToHaveId and
 * IAbsoluteCodeableApiObject interfaces. Parameters arrive as API implementation objects and are
 * checked with EnsureValidOrNull. They are then unwrapped to their wrapper objects before the call
 * on PropertySource, and a null parameter is passed on as null. Model objects returned by the
 * wrapper go back through ObjectManager.GetApiObjectData, and each override lets ModelObjectImpl
 * handle an index first.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Common.Subscriptions;
using Wrapper = Welletec.Polynom.Wrapper;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Wrapper.Common;

#pragma warning disable IDE0032
#pragma warning disable IDE0072
#pragma warning disable IDE0047, IDE0004 // avoid inp.(Cast) on each line

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Property PropertySourceImpl is an implementation of <see cref="IPropertySource"/>.
    /// </summary>
    internal class PropertySourceImpl :
        ModelObjectImpl, IPropertySourceImpl
    {
        #region Constructors

        /// <summary>
        /// Конструктор для создания PropertySource.
        /// </summary>
        internal PropertySourceImpl(ObjectManager objectManager, IPropertySource fullMdmPropertySource) : base(objectManager, Meta.PropertySource, fullMdmPropertySource, true)
        {
            // Stored under its IPropertySource type. The AbleToHaveId and
            // AbsoluteCodeableApiObject properties return this same object viewed through those
            // interfaces, so no separate object is created.
            PropertySource = fullMdmPropertySource;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Underlying wrapper FullMdm object (implementation of <see cref="IPropertySource"/>):
        /// </summary>
        public IPropertySource PropertySource { get; }
        /// <inheritdoc cref="IAbleToHaveId"/>
        public IAbleToHaveId AbleToHaveId => PropertySource;
        /// <inheritdoc cref="IAbsoluteCodeableApiObject"/>
        public IAbsoluteCodeableApiObject AbsoluteCodeableApiObject => PropertySource;
        #endregion

        #region Execute Methods

        /// <summary>
        /// Dispatches operations by byte index. The three Update entries share one wrapper method
        /// name but differ in their parameter slots. Slot 0 holds the link definition end when
        /// there is one, and slot 1 holds either a concept property source or a property
        /// definition.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            if (Meta.PropertySource.UpdateByLinkDefinitionEndAndLinkedConceptPropertySource.Match(index))
            {
                // Each parameter is validated before it is unwrapped, and the conditional that
                // follows turns a null parameter into a null wrapper argument.
                var linkDefinitionEndImpl = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(0);
                linkDefinitionEndImpl.EnsureValidOrNull(nameof(linkDefinitionEndImpl));
                var linkDefinitionEnd = linkDefinitionEndImpl == null ? null : linkDefinitionEndImpl.LinkDefinitionEnd;
                // Slot 1 must be a ConceptPropertySource implementation; its wrapper object
                // becomes the linked source passed to Update.
                var linkedConceptPropertySourceImpl = operationImpl.GetParamImpl<ConceptPropertySourceImpl>(1);
                linkedConceptPropertySourceImpl.EnsureValidOrNull(nameof(linkedConceptPropertySourceImpl));
                var linkedConceptPropertySource = linkedConceptPropertySourceImpl == null ? null : linkedConceptPropertySourceImpl.ConceptPropertySource;
                PropertySource.Update(linkDefinitionEnd, linkedConceptPropertySource);
                return operationImpl.ReturnVoid();
            }

            if (Meta.PropertySource.UpdateByLinkDefinitionEndAndPropertyDefinition.Match(index))
            {
                var linkDefinitionEndImpl = operationImpl.GetParamImpl<LinkDefinitionEndImpl>(0);
                linkDefinitionEndImpl.EnsureValidOrNull(nameof(linkDefinitionEndImpl));
                var linkDefinitionEnd = linkDefinitionEndImpl == null ? null : linkDefinitionEndImpl.LinkDefinitionEnd;
                // Slot 1 is typed by the IPropertyDefinitionImpl interface here, so any
                // implementation of it is accepted. Validation runs only when one was sent.
                var propertyDefinitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(1);
                if (propertyDefinitionImpl!= null)
                    propertyDefinitionImpl.EnsureValidOrNull(nameof(propertyDefinitionImpl));
                PropertySource.Update(linkDefinitionEnd, propertyDefinitionImpl != null ? propertyDefinitionImpl.PropertyDefinition : null);
                return operationImpl.ReturnVoid();
            }

            // This single-parameter variant reads its property definition from slot 0 and passes
            // null to Update when none was sent.
            if (Meta.PropertySource.UpdateByPropertyDefinition.Match(index))
            {
                var propertyDefinitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (propertyDefinitionImpl!= null)
                    propertyDefinitionImpl.EnsureValidOrNull(nameof(propertyDefinitionImpl));
                PropertySource.Update(propertyDefinitionImpl != null ? propertyDefinitionImpl.PropertyDefinition : null);
                return operationImpl.ReturnVoid();
            }

            // Takes no parameters; the wrapper's definition comes back as API object data.
            if (Meta.PropertySource.GetPropertyDefinition.Match(index))
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(PropertySource.GetPropertyDefinition()));

            // An optional contract in slot 0 selects which contract property source the wrapper
            // returns, and null is passed on as null.
            if (Meta.PropertySource.GetContractPropertySourceByContract.Match(index))
            {
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl!= null)
                    contractImpl.EnsureValidOrNull(nameof(contractImpl));
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(PropertySource.GetContractPropertySource(contractImpl != null ? contractImpl.Contract : null)));
            }

            return false;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Own members are checked first. After them come the interface members AbsoluteCode and
        /// Id, which are matched through the interface metadata rather than a PropertySource
        /// member.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.PropertySource.Definition.Match(index))
            {
                value = ObjectManager.GetApiObjectData(PropertySource.Definition);
                return true;
            }

            if (Meta.PropertySource.OwnerContract.Match(index))
            {
                value = ObjectManager.GetApiObjectData(PropertySource.OwnerContract);
                return true;
            }

            if (Meta.PropertySource.LinkDefinitionEnd.Match(index))
            {
                value = ObjectManager.GetApiObjectData(PropertySource.LinkDefinitionEnd);
                return true;
            }

            if (Meta.PropertySource.LinkedConceptPropertySource.Match(index))
            {
                value = ObjectManager.GetApiObjectData(PropertySource.LinkedConceptPropertySource);
                return true;
            }

            // Interface members are matched with Match(Meta.PropertySource, index), which takes
            // this object's metadata as well as the index.
            if (Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.PropertySource, index))
            {
                value = PropertySource.AbsoluteCode;
                return true;
            }

            if (Meta.PropertySource.IsLinked.Match(index))
            {
                value = PropertySource.IsLinked;
                return true;
            }

            if (Meta.IntfAbleToHaveId.Id.Match(Meta.PropertySource, index))
            {
                value = PropertySource.Id;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Every member read in GetValue is read-only here, so only writes that base accepts
        /// succeed.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;


            // property is read only
            
            return false;
        }
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case nameof(IPropertySource.Definition):
                    EnqueuePropertyEvent(Meta.PropertySource.Definition);
                    break;
                case nameof(IPropertySource.OwnerContract):
                    EnqueuePropertyEvent(Meta.PropertySource.OwnerContract);
                    break;
                case nameof(IPropertySource.LinkDefinitionEnd):
                    EnqueuePropertyEvent(Meta.PropertySource.LinkDefinitionEnd);
                    break;
                case nameof(IPropertySource.LinkedConceptPropertySource):
                    EnqueuePropertyEvent(Meta.PropertySource.LinkedConceptPropertySource);
                    break;
                // Interface members are queued with both the object metadata and the interface
                // member, which matches the two-argument Match used in GetValue.
                case nameof(IAbsoluteCodeableApiObject.AbsoluteCode):
                    EnqueuePropertyEvent(Meta.PropertySource, Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode);
                    break;
                case nameof(IPropertySource.IsLinked):
                    EnqueuePropertyEvent(Meta.PropertySource.IsLinked);
                    break;
                case nameof(IAbleToHaveId.Id):
                    EnqueuePropertyEvent(Meta.PropertySource, Meta.IntfAbleToHaveId.Id);
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
