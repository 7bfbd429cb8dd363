/*
 * Exposes one model row through the API object layer: remote operations, member collections,
 * readable and writable values, and change events all arrive as a byte index and are routed to the
 * wrapped IViewpointFactoryTableRow. Each dispatcher asks the ModelObjectImpl base first and only
 * falls through to its own checks when the base returns false, and itself returns false when no
 * descriptor matches, so unhandled indexes stay visible to the caller. Arguments that arrive as
 * API implementation objects are unwrapped to their model objects before the call, and model
 * objects in results are turned back into API data through ObjectManager.GetApiObjectData.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using System.Linq;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal partial class ViewpointFactoryTableRowImpl : ModelObjectImpl, IViewpointFactoryTableRowImpl
    {
        /// <summary>
        /// The same model row is handed to the base, together with the row's metadata descriptor,
        /// and kept here; every member of both partial parts reads it from the property, which is
        /// not reassigned after construction.
        /// </summary>
        internal ViewpointFactoryTableRowImpl(ObjectManager objectManager, IViewpointFactoryTableRow fullMdmViewpointFactoryTableRow) : base(objectManager, Meta.ViewpointFactoryTableRow, fullMdmViewpointFactoryTableRow, true)
        {
            ViewpointFactoryTableRow = fullMdmViewpointFactoryTableRow;
        }

        public IViewpointFactoryTableRow ViewpointFactoryTableRow { get; }
        /// <summary>
        /// These views all return the same row object, typed as the different capabilities it
        /// implements, so callers can take the view they need without casting.
        /// </summary>
        public IPropertyOwner PropertyOwner => ViewpointFactoryTableRow;
        public IPropertyValueOwner PropertyValueOwner => ViewpointFactoryTableRow;
        public IAbleToHaveId AbleToHaveId => ViewpointFactoryTableRow;
        public IAbsoluteCodeableApiObject AbsoluteCodeableApiObject => ViewpointFactoryTableRow;
        public ICodeableApiObject CodeableApiObject => ViewpointFactoryTableRow;
        public IDeleteableApiObject DeleteableApiObject => ViewpointFactoryTableRow;

        /// <summary>
        /// Matches the index against operation descriptors in a fixed order and runs the first that
        /// fits; each branch reads its parameters by position, so the order of GetParam calls must
        /// follow the operation's signature. Void operations answer with ReturnVoid, the rest with
        /// ReturnResult.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Operations the base type understands take priority; a descriptor handled there never
            // reaches the checks below.
            if (base.ExecuteOperation(operationImpl, index)) return true;
            // The protection value is sent as a byte, so the row's result is cast before it is
            // returned.
            if (Meta.IntfPropertyOwner.GetProtection.Match(index)) return operationImpl.ReturnResult((byte)ViewpointFactoryTableRow.GetProtection());
            if (Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions.Match(index))
            {
                var contextGroup = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
                // A null argument is allowed and passed on as a null group; only a supplied object
                // is checked, and the check runs before any work, so an invalid one stops the
                // operation before the row is touched.
                contextGroup?.EnsureValidOrNull(nameof(contextGroup));
                var options = operationImpl.GetParam<int>(1);
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(2);
                // The int options are cast back to PropertyCollectionOptions here, and the helper
                // builds the result under the collection identifier given by the caller.
                var result = PropertyCollectionHelper.GetProperties(this, ViewpointFactoryTableRow, ObjectManager, collectionId, contextGroup?.BaseGroup, (PropertyCollectionOptions)options);
                return operationImpl.ReturnResult(result);
            }
            if (Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions.Match(index))
            {
                var contextGroup = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
                contextGroup?.EnsureValidOrNull(nameof(contextGroup));
                var options = operationImpl.GetParam<int>(1);
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(2);
                // Same parameter layout as the previous branch; only the helper method called
                // differs.
                var result = PropertyCollectionHelper.GetPropertiesOnlyFromContextGroup(this, ViewpointFactoryTableRow, ObjectManager, collectionId, contextGroup?.BaseGroup, (PropertyCollectionOptions)options);
                return operationImpl.ReturnResult(result);
            }
            if (Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition.Match(index))
            {
                var propertyDefinition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                propertyDefinition?.EnsureValidOrNull(nameof(propertyDefinition));
                ViewpointFactoryTableRow.CreateOwnProperty(propertyDefinition?.PropertyDefinition);
                return operationImpl.ReturnVoid();
            }
            if (Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions.Match(index))
            {
                // Each entry of the incoming list is resolved to a property definition through
                // ObjectManager; a null list yields an empty list, and an entry that resolves to
                // nothing adds a null that is filtered out below. Example: three entries where one
                // cannot be resolved give two definitions to CreateOwnProperties.
                var data = operationImpl.GetParam<IReadOnlyCollection<ApiObjectData>>(0);
                var propertyDefinitions = new List<IPropertyDefinition>();
                if (data != null)
                {
                    foreach (var item in data) { propertyDefinitions.Add(ObjectManager.GetObjectImpl<IPropertyDefinitionImpl>(item, true)?.PropertyDefinition); }
                }
                // Where is lazy, so the filter runs while CreateOwnProperties enumerates the
                // sequence, not at this line.
                var notNullPropertyDefinitions = propertyDefinitions.Where(item => item != null);
                ViewpointFactoryTableRow.CreateOwnProperties(notNullPropertyDefinitions);
                return operationImpl.ReturnVoid();
            }
            if (Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition.Match(index))
            {
                var propertyDefinition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                propertyDefinition?.EnsureValidOrNull(nameof(propertyDefinition));
                return operationImpl.ReturnResult(ViewpointFactoryTableRow.DeleteOwnProperty(propertyDefinition?.PropertyDefinition));
            }
            if (Meta.IntfPropertyOwner.AssignPropertyValueByDefinitionAndContractAndData.Match(index))
            {
                var definition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                definition?.EnsureValidOrNull(nameof(definition));
                var contract = operationImpl.GetParamImpl<IContractImpl>(1);
                contract?.EnsureValidOrNull(nameof(contract));
                // Stays null when no value data arrives, and that null is passed to
                // AssignPropertyValue as the new value.
                IPropertyValueData newValueData = null;
                var valueData = operationImpl.GetParam<ApiPropValueData>(2);
                if (valueData != null)
                {
                    // The proxy is built against the wrapper-level definition read again from
                    // parameter 0 by GetWrapperPropertyDefinition, then turned into model value
                    // data; the flag passed second tells the factory whether the payload carried a
                    // value at all, and the hash and signature travel with it.
                    var sourceProxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, GetWrapperPropertyDefinition(operationImpl), valueData);
                    newValueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(sourceProxy, valueData.ValueData != null, valueData.Hash.Hash, valueData.Hash.Signature);
                }
                // Whatever model object AssignPropertyValue returns is converted to API data
                // before it goes back.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointFactoryTableRow.AssignPropertyValue(definition?.PropertyDefinition, contract?.Contract, newValueData)));
            }
            if (Meta.IntfPropertyOwner.Evaluate.Match(index))
            {
                ViewpointFactoryTableRow.Evaluate();
                return operationImpl.ReturnVoid();
            }
            // Builds the candidate value exactly as the assignment branch does, but this branch
            // assigns nothing itself and only returns the row's uniqueness answer.
            if (Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData.Match(index))
            {
                var definition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                definition?.EnsureValidOrNull(nameof(definition));
                var contract = operationImpl.GetParamImpl<IContractImpl>(1);
                contract?.EnsureValidOrNull(nameof(contract));
                IPropertyValueData newValueData = null;
                var valueData = operationImpl.GetParam<ApiPropValueData>(2);
                if (valueData != null)
                {
                    var sourceProxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, GetWrapperPropertyDefinition(operationImpl), valueData);
                    newValueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(sourceProxy, valueData.ValueData != null, valueData.Hash.Hash, valueData.Hash.Signature);
                }
                return operationImpl.ReturnResult(ViewpointFactoryTableRow.IsValueValidByUniqueness(definition?.PropertyDefinition, contract?.Contract, newValueData));
            }
            if (Meta.IntfPropertyOwner.RealizeContractByContract.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull(nameof(contract));
                // RealizeContract returns a model object that must be converted to API data, while
                // the DerealizeContract result in the next branch is returned as is.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointFactoryTableRow.RealizeContract(contract?.Contract)));
            }
            if (Meta.IntfPropertyOwner.DerealizeContractByContract.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull(nameof(contract));
                return operationImpl.ReturnResult(ViewpointFactoryTableRow.DerealizeContract(contract?.Contract));
            }
            // Deletion is matched on the deleteable-object descriptor, not a property-owner one,
            // and takes no parameters.
            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                ViewpointFactoryTableRow.Delete();
                return operationImpl.ReturnVoid();
            }
            if (Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource.Match(index))
            {
                var contractPropertySource = operationImpl.GetParamImpl<IContractPropertySourceImpl>(0);
                contractPropertySource?.EnsureValidOrNull(nameof(contractPropertySource));
                ViewpointFactoryTableRow.AddDynamicProperty(contractPropertySource?.ContractPropertySource);
                return operationImpl.ReturnVoid();
            }
            if (Meta.IntfPropertyOwner.CanRealizeContractByContract.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull(nameof(contract));
                return operationImpl.ReturnResult(ViewpointFactoryTableRow.CanRealizeContract(contract?.Contract));
            }
            if (Meta.IntfPropertyOwner.CanDerealizeContractByContract.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull(nameof(contract));
                return operationImpl.ReturnResult(ViewpointFactoryTableRow.CanDerealizeContract(contract?.Contract));
            }
            if (Meta.IntfPropertyOwner.RealizesByContract.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull(nameof(contract));
                return operationImpl.ReturnResult(ViewpointFactoryTableRow.Realizes(contract?.Contract));
            }
            // This overload has no context group, so its parameters start one position earlier:
            // options at 0 and the collection identifier at 1.
            if (Meta.IntfPropertyOwner.GetPropertiesByOptions.Match(index))
            {
                var options = operationImpl.GetParam<int>(0);
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(1);
                var result = PropertyCollectionHelper.GetProperties(this, ViewpointFactoryTableRow, ObjectManager, collectionId, (PropertyCollectionOptions)options);
                return operationImpl.ReturnResult(result);
            }
            if (Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode.Match(index))
            {
                // The code string is passed on unchecked; a null or unknown code is left to the
                // row's GetPropertyValue.
                var propDefCode = operationImpl.GetParam<string>(0);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointFactoryTableRow.GetPropertyValue(propDefCode)));
            }
            if (Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents.Match(index))
            {
                var code = operationImpl.GetParam<string>(0);
                var contract = operationImpl.GetParamImpl<IContractImpl>(1);
                contract?.EnsureValidOrNull(nameof(contract));
                var ignoreEvents = operationImpl.GetParam<bool>(2);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointFactoryTableRow.GetProperty(code, contract?.Contract, ignoreEvents)));
            }
            if (Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents.Match(index))
            {
                var propertyQualifier = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
                propertyQualifier?.EnsureValidOrNull(nameof(propertyQualifier));
                var ignoreEvents = operationImpl.GetParam<bool>(1);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointFactoryTableRow.GetProperty(propertyQualifier?.PropertyQualifier, ignoreEvents)));
            }
            if (Meta.IntfPropertyOwner.GetContractRealizationByContract.Match(index))
            {
                var contract = operationImpl.GetParamImpl<IContractImpl>(0);
                contract?.EnsureValidOrNull(nameof(contract));
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ViewpointFactoryTableRow.GetContractRealization(contract?.Contract)));
            }
            // No descriptor matched: false tells the caller this object does not handle the index.
            return false;
        }

        /// <summary>
        /// Builds a collection view for the requested member and returns whether it is alive; the
        /// collectionId supplied by the caller identifies the new collection. As in
        /// ExecuteOperation, the base is consulted first and false means the index is unknown here.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId)) return true;
            // Contract, concept and scope lists are wrapped in a generic CollectionImpl tied to
            // the properties model registry and to this object as owner.
            if (Meta.IntfPropertyOwner.RealizedContracts.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ViewpointFactoryTableRow.RealizedContracts, collectionId).IsAlive();
            if (Meta.IntfPropertyOwner.AllContracts.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ViewpointFactoryTableRow.AllContracts, collectionId).IsAlive();
            if (Meta.IntfPropertyOwner.InheritedConcepts.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ViewpointFactoryTableRow.InheritedConcepts, collectionId).IsAlive();
            if (Meta.IntfPropertyOwner.AutoAppointedConcepts.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ViewpointFactoryTableRow.AutoAppointedConcepts, collectionId).IsAlive();
            // Properties go through PropertyCollectionHelper instead of a plain CollectionImpl,
            // the same helper the GetProperties operations use.
            if (Meta.IntfPropertyOwner.Properties.Match(index)) return PropertyCollectionHelper.GetPropertyCollectionImpl(ObjectManager, this, ViewpointFactoryTableRow, collectionId).IsAlive();
            if (Meta.IntfPropertyOwner.Scopes.Match(index)) return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ViewpointFactoryTableRow.Scopes, collectionId).IsAlive();
            return false;
        }

        /// <summary>
        /// Reads one member value by index. Members coming from interfaces are matched together
        /// with the row's own descriptor, the row-specific ViewpointFactoryTable member by its own
        /// descriptor alone. Object-valued members go through GetApiObjectData; Id, Code and
        /// AbsoluteCode are returned as raw values.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) return true;
            if (Meta.IntfPropertyOwner.TileImage.Match(Meta.ViewpointFactoryTableRow, index)) { value = ObjectManager.GetApiObjectData(ViewpointFactoryTableRow.TileImage); return true; }
            if (Meta.ViewpointFactoryTableRow.ViewpointFactoryTable.Match(index)) { value = ObjectManager.GetApiObjectData(ViewpointFactoryTableRow.ViewpointFactoryTable); return true; }
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.ViewpointFactoryTableRow, index)) { value = ViewpointFactoryTableRow.Id; return true; }
            if (Meta.IntfCodeableApiObject.Code.Match(Meta.ViewpointFactoryTableRow, index)) { value = ViewpointFactoryTableRow.Code; return true; }
            if (Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.ViewpointFactoryTableRow, index)) { value = ViewpointFactoryTableRow.AbsoluteCode; return true; }
            return false;
        }

        /// <summary>
        /// Only Code is writable at this level; any other index the base does not accept returns
        /// false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;
            if (Meta.IntfCodeableApiObject.Code.Match(Meta.ViewpointFactoryTableRow, index))
            {
                var oldValue = ViewpointFactoryTableRow.Code;
                // A non-string value throws InvalidCastException here; null is accepted and
                // compared like any other string.
                var newValue = (string)value;
                // The row is written only when the value differs, yet true is returned either way,
                // so setting the current code again counts as handled without touching the row.
                if (oldValue != newValue) ViewpointFactoryTableRow.Code = newValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns a change notification from the model row into a queued API property event. Names
        /// are compared as exact strings with the row's property names, and a name not listed here
        /// enqueues nothing beyond what the base does.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            // Interface members are enqueued with the row descriptor plus the member descriptor,
            // matching how GetValue looks them up; ViewpointFactoryTable uses its own descriptor
            // alone.
            if (propertyName == "TileImage") { EnqueuePropertyEvent(Meta.ViewpointFactoryTableRow, Meta.IntfPropertyOwner.TileImage); return; }
            if (propertyName == "ViewpointFactoryTable") { EnqueuePropertyEvent(Meta.ViewpointFactoryTableRow.ViewpointFactoryTable); return; }
            if (propertyName == "Id") { EnqueuePropertyEvent(Meta.ViewpointFactoryTableRow, Meta.IntfAbleToHaveId.Id); return; }
            if (propertyName == "Code") { EnqueuePropertyEvent(Meta.ViewpointFactoryTableRow, Meta.IntfCodeableApiObject.Code); return; }
            if (propertyName == "AbsoluteCode") { EnqueuePropertyEvent(Meta.ViewpointFactoryTableRow, Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode); return; }
        }

        /// <summary>
        /// Reads parameter 0 as the concrete PropertyDefinitionImpl and returns its wrapper-level
        /// definition, or null when either step yields nothing. Both value-building branches call
        /// it after they have already read parameter 0 through the interface type.
        /// </summary>
        private Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImpl)
        {
            var definition = operationImpl.GetParamImpl<PropertyDefinitionImpl>(0)?.PropertyDefinition;
            return definition?.WrapperPropertyDefinition;
        }
    }
}
