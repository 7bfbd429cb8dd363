/*
 * Adapts a model viewpoint table definition to the API object layer, and every request reaches it
 * as a byte index. ExecuteOperation, GetMemberCollection, GetValue and SetValue each let the base
 * class try the index first, then match it against Meta entries and forward to the wrapped
 * IViewpointTableDefinition. On the way in, API-side parameter impls are turned into model
 * objects, and model results go back as ApiObjectData or plain values. Model property-changed
 * notifications are turned into queued property events that use the same Meta entries GetValue
 * matches. The one wrapped instance is exposed through several interface views, and its wrapper
 * form backs the property-owner members.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Api.DataContract;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

using Meta=Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Таблица представления
    /// </summary>
    internal class ViewpointTableDefinitionImpl : ModelObjectImpl, IViewpointTableDefinitionImpl
    {
        /// <summary>
        /// Passes Meta.ViewpointTableDefinition as the metadata type and true as the last base
        /// argument, and keeps the model object that all later forwarding goes through.
        /// </summary>
        internal ViewpointTableDefinitionImpl(ObjectManager objectManager, IViewpointTableDefinition fullMdmViewpointTableDefinition)
            : base(objectManager, Meta.ViewpointTableDefinition, fullMdmViewpointTableDefinition, true)
        {
            ViewpointTableDefinition = fullMdmViewpointTableDefinition;
        }

        /// <summary>
        /// Set only in the constructor; every operation, collection, value lookup and wrapper-side
        /// accessor in this class delegates to this instance.
        /// </summary>
        public IViewpointTableDefinition ViewpointTableDefinition { get; }

        /// <summary>
        /// This property and the three after it return the same wrapped instance, each typed as one
        /// of the interfaces it implements, so callers can reach it through whichever view they
        /// need.
        /// </summary>
        public IPropertyOwner PropertyOwner
        {
            get { return ViewpointTableDefinition; }
        }

        public IPropertyValueOwner PropertyValueOwner
        {
            get { return ViewpointTableDefinition; }
        }

        public IAbleToHaveId AbleToHaveId
        {
            get { return ViewpointTableDefinition; }
        }

        public IDeleteableApiObject DeleteableApiObject
        {
            get { return ViewpointTableDefinition; }
        }

        #region IObjectImpl
        /// <summary>
        /// The base class gets the index first, and when it returns true none of the checks here
        /// run. Each matched branch returns what ReturnVoid or ReturnResult gives back, and the
        /// final false tells the caller that no branch matched the index.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            // Delete takes no parameters and is forwarded directly to the model object.
            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                ViewpointTableDefinition.Delete();
                return operationImpl.ReturnVoid();
            }

            if (Meta.IntfPropertyOwner.RealizeContractByContract.Match(index))
            {
                // Shared parameter pattern: parameter 0 is read as a contract impl. When it is not
                // null, EnsureValidOrNull checks it under the name "contract"; a null parameter
                // skips the check and reaches the model as a null contract.
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contract != null)
                    contract.EnsureValidOrNull("contract");
                // RealizeContract returns a model object, so ObjectManager converts it to
                // ApiObjectData; the Can-, Derealize and Realizes branches below pass their model
                // results straight to ReturnResult instead.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointTableDefinition.RealizeContract(contract == null ? null : contract.Contract)));
            }

            if (Meta.IntfPropertyOwner.DerealizeContractByContract.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contract != null)
                    contract.EnsureValidOrNull("contract");
                return operationImpl.ReturnResult(ViewpointTableDefinition.DerealizeContract(contract == null ? null : contract.Contract));
            }

            if (Meta.IntfPropertyOwner.CanRealizeContractByContract.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contract != null)
                    contract.EnsureValidOrNull("contract");
                return operationImpl.ReturnResult(ViewpointTableDefinition.CanRealizeContract(contract == null ? null : contract.Contract));
            }

            if (Meta.IntfPropertyOwner.CanDerealizeContractByContract.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contract != null)
                    contract.EnsureValidOrNull("contract");
                return operationImpl.ReturnResult(ViewpointTableDefinition.CanDerealizeContract(contract == null ? null : contract.Contract));
            }

            if (Meta.IntfPropertyOwner.RealizesByContract.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contract != null)
                    contract.EnsureValidOrNull("contract");
                return operationImpl.ReturnResult(ViewpointTableDefinition.Realizes(contract == null ? null : contract.Contract));
            }

            if (Meta.IntfPropertyOwner.GetPropertiesByOptions.Match(index))
            {
                // Options arrive as an int and are cast to PropertyCollectionOptions. The
                // collection identifier at parameter 1 is handed to PropertyCollectionHelper
                // together with this impl as owner.
                var options = operationImpl.GetParam<int>(0);
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(1);
                var result = PropertyCollectionHelper.GetProperties(this, ViewpointTableDefinition, ObjectManager, collectionId, (PropertyCollectionOptions)options);
                return operationImpl.ReturnResult(result);
            }

            if (Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions.Match(index))
            {
                // A context group at position 0 moves options and collection identifier to
                // positions 1 and 2; a null group reaches the helper as a null BaseGroup.
                var contextGroup = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
                if (contextGroup != null)
                    contextGroup.EnsureValidOrNull("contextGroup");

                var options = operationImpl.GetParam<int>(1);
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(2);
                var result = PropertyCollectionHelper.GetProperties(this, ViewpointTableDefinition, ObjectManager, collectionId, contextGroup == null ? null : contextGroup.BaseGroup, (PropertyCollectionOptions)options);
                return operationImpl.ReturnResult(result);
            }

            if (Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions.Match(index))
            {
                var contextGroup = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
                if (contextGroup != null)
                    contextGroup.EnsureValidOrNull("contextGroup");

                var options = operationImpl.GetParam<int>(1);
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(2);
                // Same parameters as the previous branch; only the helper method differs, limiting
                // the result to the context group.
                var result = PropertyCollectionHelper.GetPropertiesOnlyFromContextGroup(this, ViewpointTableDefinition, ObjectManager, collectionId, contextGroup == null ? null : contextGroup.BaseGroup, (PropertyCollectionOptions)options);
                return operationImpl.ReturnResult(result);
            }

            if (Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition.Match(index))
            {
                var propertyDefinition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (propertyDefinition != null)
                    propertyDefinition.EnsureValidOrNull("propertyDefinition");
                ViewpointTableDefinition.CreateOwnProperty(propertyDefinition == null ? null : propertyDefinition.PropertyDefinition);
                return operationImpl.ReturnVoid();
            }

            if (Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions.Match(index))
            {
                // Unlike the other branches, this parameter is a collection of ApiObjectData
                // rather than an impl. Each item is resolved through GetObjectImpl with true, and
                // an item that resolves to no impl adds null through the ?. operator. A null
                // collection leaves the list empty.
                var propertyDefinitions = operationImpl.GetParam<IReadOnlyCollection<ApiObjectData>>(0);
                List<IPropertyDefinition> wrapperPropertyDefinitions = new List<IPropertyDefinition>();
                if (propertyDefinitions != null)
                    foreach (var item in propertyDefinitions)
                        wrapperPropertyDefinitions.Add(ObjectManager.GetObjectImpl<IPropertyDefinitionImpl>(item, true)?.PropertyDefinition);
                // Nulls are dropped lazily, when CreateOwnProperties enumerates the sequence; from
                // three items with one unresolved, the model receives two definitions.
                var wrapperPropertyDefinitionsLinq = wrapperPropertyDefinitions.Where(item => item != null);
                ViewpointTableDefinition.CreateOwnProperties(wrapperPropertyDefinitionsLinq);
                return operationImpl.ReturnVoid();
            }

            if (Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition.Match(index))
            {
                // The model's result is returned as is, with no ApiObjectData conversion.
                var propertyDefinition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (propertyDefinition != null)
                    propertyDefinition.EnsureValidOrNull("propertyDefinition");
                return operationImpl.ReturnResult(ViewpointTableDefinition.DeleteOwnProperty(propertyDefinition == null ? null : propertyDefinition.PropertyDefinition));
            }

            if (Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource.Match(index))
            {
                var contractPropertySource = operationImpl.GetParamImpl<IContractPropertySourceImpl>(0);
                if (contractPropertySource != null)
                    contractPropertySource.EnsureValidOrNull("contractPropertySource");
                // A null source impl is forwarded as a null ContractPropertySource rather than
                // rejected here.
                ViewpointTableDefinition.AddDynamicProperty(contractPropertySource == null ? null : contractPropertySource.ContractPropertySource);
                return operationImpl.ReturnVoid();
            }

            if (Meta.IntfPropertyOwner.AssignPropertyValueByDefinitionAndContractAndData.Match(index))
            {
                var definition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (definition != null)
                    definition.EnsureValidOrNull("definition");
                var contract = operationImpl.GetParamImpl<IContractImpl>(1);
                if (contract != null)
                    contract.EnsureValidOrNull("contract");
                // Stays null when parameter 2 is null, so AssignPropertyValue then receives no
                // value data.
                IPropertyValueData valueData = null;
                var dataArgs = operationImpl.GetParam<ApiPropValueData>(2);
                if (dataArgs != null)
                {
                    // Reads parameter 0 again, so the value proxy is built against the wrapper
                    // form of the same definition passed as the first argument below.
                    var wrapperPropertyDefinition = GetWrapperPropertyDefinition(operationImpl);
                    var proxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, wrapperPropertyDefinition, dataArgs);
                    // The second argument records whether dataArgs carried ValueData; the hash and
                    // signature are copied from dataArgs.Hash into the model value data.
                    valueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(proxy, dataArgs.ValueData != null, dataArgs.Hash.Hash, dataArgs.Hash.Signature);
                }
                // The property value returned by the model is converted to ApiObjectData before it
                // is returned.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointTableDefinition.AssignPropertyValue(definition == null ? null : definition.PropertyDefinition, contract == null ? null : contract.Contract, valueData)));
            }

            if (Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode.Match(index))
            {
                // The code string is forwarded without any validation in this method.
                var propDefCode = operationImpl.GetParam<System.String>(0);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointTableDefinition.GetPropertyValue(propDefCode)));
            }

            if (Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents.Match(index))
            {
                var propDefCode = operationImpl.GetParam<System.String>(0);
                var contract = operationImpl.GetParamImpl<IContractImpl>(1);
                if (contract != null)
                    contract.EnsureValidOrNull("contract");
                // The ignoreEvents flag is passed unchanged to the model's GetProperty overload
                // that takes a code and a contract.
                var ignoreEvents = operationImpl.GetParam<System.Boolean>(2);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointTableDefinition.GetProperty(propDefCode, contract == null ? null : contract.Contract, ignoreEvents)));
            }

            if (Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents.Match(index))
            {
                // A property qualifier impl replaces the code and contract; it is checked like the
                // other impl parameters, and ignoreEvents comes from position 1.
                var propertyQualifier = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
                if (propertyQualifier != null)
                    propertyQualifier.EnsureValidOrNull("propertyQualifier");
                var ignoreEvents = operationImpl.GetParam<System.Boolean>(1);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointTableDefinition.GetProperty(propertyQualifier == null ? null : propertyQualifier.PropertyQualifier, ignoreEvents)));
            }

            if (Meta.IntfPropertyOwner.GetContractRealizationByContract.Match(index))
            {
                // The realization found for the contract comes back as a model object and is
                // converted like the other object results.
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contract != null)
                    contract.EnsureValidOrNull("contract");
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointTableDefinition.GetContractRealization(contract == null ? null : contract.Contract)));
            }

            // The protection value is cast to byte before it is returned.
            if (Meta.IntfPropertyOwner.GetProtection.Match(index))
                return operationImpl.ReturnResult((byte)ViewpointTableDefinition.GetProtection());

            if (Meta.IntfPropertyOwner.Evaluate.Match(index))
            {
                // Evaluate takes no parameters; the branch only forwards the call and returns
                // void.
                ViewpointTableDefinition.Evaluate();
                return operationImpl.ReturnVoid();
            }

            if (Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData.Match(index))
            {
                // Parameters and value-data construction mirror the AssignPropertyValue branch,
                // but the model's validity result is returned directly instead of being converted.
                var definition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (definition != null)
                    definition.EnsureValidOrNull("definition");
                var contract = operationImpl.GetParamImpl<IContractImpl>(1);
                if (contract != null)
                    contract.EnsureValidOrNull("contract");
                IPropertyValueData valueData = null;
                var dataArgs = operationImpl.GetParam<ApiPropValueData>(2);
                if (dataArgs != null)
                {
                    var wrapperPropertyDefinition = GetWrapperPropertyDefinition(operationImpl);
                    var proxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, wrapperPropertyDefinition, dataArgs);
                    valueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(proxy, dataArgs.ValueData != null, dataArgs.Hash.Hash, dataArgs.Hash.Signature);
                }
                return operationImpl.ReturnResult(ViewpointTableDefinition.IsValueValidByUniqueness(definition == null ? null : definition.PropertyDefinition, contract == null ? null : contract.Contract, valueData));
            }

            // Returned when neither the base nor any branch above matched the index.
            return false;
        }

        /// <summary>
        /// The base is tried first. Each matched collection member wraps the model collection in a
        /// new CollectionImpl, registered with PropertiesModelRegistry and owned by this impl, and
        /// returns that impl's IsAlive result.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;

            if (Meta.IntfPropertyOwner.RealizedContracts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                    ViewpointTableDefinition.RealizedContracts, collectionId).IsAlive();
            }
            
            if (Meta.IntfPropertyOwner.AllContracts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                    ViewpointTableDefinition.AllContracts, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.InheritedConcepts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                    ViewpointTableDefinition.InheritedConcepts, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.AutoAppointedConcepts.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
                    ViewpointTableDefinition.AutoAppointedConcepts, collectionId).IsAlive();
            }

            // Properties go through PropertyCollectionHelper rather than a plain CollectionImpl,
            // unlike the other members here.
            if (Meta.IntfPropertyOwner.Properties.Match(index))
                return PropertyCollectionHelper.GetPropertyCollectionImpl(ObjectManager, this, ViewpointTableDefinition, collectionId).IsAlive();
            
            if (Meta.IntfPropertyOwner.Scopes.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ViewpointTableDefinition.Scopes,
                    collectionId).IsAlive();
            }

            return false;
        }

        /// <summary>
        /// Returns false when neither the base nor any branch matched; value then holds whatever
        /// the base call assigned.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            // ElementFactory belongs to this type and matches on the index alone, while Id and
            // TileImage come from interfaces and are matched with Meta.ViewpointTableDefinition,
            // so the index is read relative to this type.
            if (Meta.ViewpointTableDefinition.ElementFactory.Match(index))
            {
                // ElementFactory is a model object, so it is converted to ApiObjectData like the
                // TileImage value below.
                value = ObjectManager.GetApiObjectData(ViewpointTableDefinition.ElementFactory);
                return true;
            }

            if (Meta.IntfAbleToHaveId.Id.Match(Meta.ViewpointTableDefinition, index))
            {
                // The Id value is returned as the model holds it, without ApiObjectData
                // conversion.
                value = ViewpointTableDefinition.Id;
                return true;
            }

            if (Meta.IntfPropertyOwner.TileImage.Match(Meta.ViewpointTableDefinition, index))
            {
                value = ObjectManager.GetApiObjectData(ViewpointTableDefinition.TileImage);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds no writable members of its own; only what the base accepts can be set.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            return false;
        }

        /// <summary>
        /// The base handles the notification first. Then the model property names are mapped to the
        /// same Meta members GetValue uses, so a change to ElementFactory, Id or TileImage queues
        /// an event clients can match against values they read. Any other name gets no event from
        /// this override.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case "ElementFactory":
                    EnqueuePropertyEvent(Meta.ViewpointTableDefinition.ElementFactory);
                    break;
                case "Id":
                    EnqueuePropertyEvent(Meta.ViewpointTableDefinition, Meta.IntfAbleToHaveId.Id);
                    break;
                case "TileImage":
                    EnqueuePropertyEvent(Meta.ViewpointTableDefinition, Meta.IntfPropertyOwner.TileImage);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Reads parameter 0 as the concrete PropertyDefinitionImpl, not the interface, and returns
        /// null when the parameter or its PropertyDefinition is null.
        /// </summary>
        private Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImpl)
        {
            var propDef = operationImpl.GetParamImpl<PropertyDefinitionImpl>(0)?.PropertyDefinition;
            return propDef?.WrapperPropertyDefinition;
        }

        #region IPropertyOwnerImpl
        /// <summary>
        /// Both model-owner views return the wrapper form of the same table definition, so
        /// property-collection code works on the wrapper.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner ModelPropertyValueOwner
        {
            get { return ViewpointTableDefinition.WrapperViewpointTableDefinition; }
        }

        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner ModelPropertyOwner
        {
            get { return ViewpointTableDefinition.WrapperViewpointTableDefinition; }
        }

        /// <summary>
        /// Reuses a PropertyCollectionImpl already known under the identifier, and builds a new one
        /// with this impl as owner only when the lookup gives null.
        /// </summary>
        public PropertyCollectionImpl GetDefaultOwnerProperties(ApiObjectIdentifier collectionId)
        {
            return ObjectManager.GetObjectImpl<PropertyCollectionImpl>(collectionId) ?? new PropertyCollectionImpl(
                ObjectManager,
                this,
                ViewpointTableDefinition,
                collectionId);
        }

        /// <summary>
        /// Looks the qualifier up in a freshly fetched temporal owner-properties set, passing true
        /// for both flags.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IProperty GetProperty(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier propertyQualifier)
        {
            return GetTemporalOwnerProperties().GetProperty(propertyQualifier, true, true);
        }
        #endregion

        /// <summary>
        /// Calls GetOwnerProperties(true) on the wrapper on every call; GetProperty above goes
        /// through here each time.
        /// </summary>
        public IOwnerProperties GetTemporalOwnerProperties()
        {
            return ViewpointTableDefinition.WrapperViewpointTableDefinition.GetOwnerProperties(true);
        }

        /// <summary>
        /// Returns false for any name, including null.
        /// </summary>
        public bool CheckSimilarName(string name)
        {
            return false;
        }
    }
}
