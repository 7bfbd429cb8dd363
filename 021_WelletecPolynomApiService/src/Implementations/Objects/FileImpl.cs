/*
 * Exposes a wrapped file object to the API service by dispatching remote operations, member
 * collections, property reads and property writes on a byte index. The index is matched against
 * the Meta.File descriptors and the interfaces a file implements. Each dispatcher asks the
 * ModelObjectImpl base first and then tries its own branches in order, so the first match answers
 * and false means no branch claimed the index. Object parameters arrive as implementation
 * wrappers, are checked with EnsureValidOrNull when present, and are unwrapped to model objects
 * for the file's PropertyOwner view. Model results go back through ObjectManager.GetApiObjectData,
 * and change notifications from the file are turned from property names into queued API property
 * events.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Metadata.Base;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Service.Implementations.Collections;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
    using Welletec.Polynom.Wrapper.FullMdm.Extensions.Common;
    using Welletec.Polynom.Wrapper.FullMdm.Extensions.Enums;
    using Welletec.Polynom.Wrapper.FullMdm.Extensions.Filtering;
    using Welletec.Polynom.Wrapper.FullMdm.Extensions.Interfaces.Linq;
    using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

    /// <summary>
    /// Binds one IFile to the API object model; all of its state comes from the wrapped file and
    /// the ObjectManager held by the base class.
    /// </summary>
    internal class FileImpl : ModelObjectImpl, IFileImpl
    {
        /// <summary>
        /// Passes Meta.File as the type descriptor so the base class resolves indexes against the
        /// file metadata, and stores the same file in File for the members below.
        /// </summary>
        internal FileImpl(Internal.ObjectManager objectManager, IFile fullMdmFile) : base(objectManager, Meta.File, fullMdmFile, true)
        {
            this.File = fullMdmFile;
        }

        /// <summary>
        /// The wrapped file; every interface view below returns this same object under a different
        /// static type.
        /// </summary>
        public IFile File { get; }

        /// <summary>
        /// Dispatch branches use the view that matches the interface owning the matched descriptor,
        /// for example PropertyOwner for Meta.IntfPropertyOwner members and DeleteableApiObject for
        /// Delete.
        /// </summary>
        public IPropertyOwner PropertyOwner => this.File;

        public IPropertyValueOwner PropertyValueOwner => this.File;

        public IAbleToHaveChangeableName AbleToHaveChangeableName => this.File;

        public IAbleToHaveDescription AbleToHaveDescription => this.File;

        public IAbleToHaveId AbleToHaveId => this.File;

        public IAbleToHaveName AbleToHaveName => this.File;

        public IDeleteableApiObject DeleteableApiObject => this.File;

        /// <summary>
        /// Runs the operation whose descriptor matches index, reading arguments from operationImpl
        /// by fixed position and returning the result of ReturnResult or ReturnVoid; returns false
        /// only when neither the base nor any branch here matches.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            if (Meta.IntfPropertyOwner.GetProtection.Match(index))
            {
                // The protection value is cast to byte before it is returned, so callers receive
                // its numeric value rather than the enum.
                return operationImpl.ReturnResult((byte)this.PropertyOwner.GetProtection());
            }

            if (Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions.Match(index))
            {
                // Argument layout for this operation: position 0 is the context group, 1 the
                // options as an int, 2 the identifier under which the resulting collection is
                // registered.
                var contextGroupImpl = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
                if (contextGroupImpl != null)
                {
                    // Validation runs only for a supplied group; a missing group stays null and
                    // reaches the helper as a null BaseGroup.
                    contextGroupImpl.EnsureValidOrNull("contextGroup");
                }

                var internalCollectionOptions = operationImpl.GetParam<int>(1);
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(2);
                // The int is cast straight to PropertyCollectionOptions, so any combination of
                // bits passes through unchecked; the helper's returned collection identifier is
                // what the caller receives.
                var propertiesCollectionId = PropertyCollectionHelper.GetProperties(this, this.File, this.ObjectManager, collectionId, contextGroupImpl?.BaseGroup, (PropertyCollectionOptions)internalCollectionOptions);
                return operationImpl.ReturnResult(propertiesCollectionId);
            }

            if (Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions.Match(index))
            {
                var contextGroupImpl = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
                if (contextGroupImpl != null)
                {
                    contextGroupImpl.EnsureValidOrNull("contextGroup");
                }

                var internalCollectionOptions = operationImpl.GetParam<int>(1);
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(2);
                // Same arguments as the branch above, but the helper limits the result to
                // properties coming from the given context group.
                var propertiesCollectionId = PropertyCollectionHelper.GetPropertiesOnlyFromContextGroup(this, this.File, this.ObjectManager, collectionId, contextGroupImpl?.BaseGroup, (PropertyCollectionOptions)internalCollectionOptions);
                return operationImpl.ReturnResult(propertiesCollectionId);
            }

            if (Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition.Match(index))
            {
                var propertyDefinitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (propertyDefinitionImpl != null)
                {
                    propertyDefinitionImpl.EnsureValidOrNull("propertyDefinition");
                }

                // When no definition was passed, null is handed on to CreateOwnProperty unchanged.
                this.PropertyOwner.CreateOwnProperty(propertyDefinitionImpl?.PropertyDefinition);
                return operationImpl.ReturnVoid();
            }

            if (Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions.Match(index))
            {
                // Unlike the single-definition branch, definitions arrive here as raw object data
                // and are resolved one by one through the ObjectManager.
                var propertyDefinitionsData = operationImpl.GetParam<IReadOnlyCollection<ApiObjectData>>(0);

                var propertyDefinitions = new List<IPropertyDefinition>();

                if (propertyDefinitionsData != null)
                {
                    foreach (var propertyDefinitionData in propertyDefinitionsData)
                    {
                        // An entry the ObjectManager cannot resolve yields a null impl, which adds
                        // a null placeholder to the list.
                        var impl = this.ObjectManager.GetObjectImpl<IPropertyDefinitionImpl>(propertyDefinitionData, true);
                        propertyDefinitions.Add(impl?.PropertyDefinition);
                    }
                }

                // Nulls are dropped before the call, so a null argument list or one with only
                // unresolved entries results in CreateOwnProperties receiving an empty sequence.
                var validPropertyDefinitions = propertyDefinitions.Where(item => item != null);
                this.PropertyOwner.CreateOwnProperties(validPropertyDefinitions);
                return operationImpl.ReturnVoid();
            }

            if (Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition.Match(index))
            {
                var propertyDefinitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (propertyDefinitionImpl != null)
                {
                    propertyDefinitionImpl.EnsureValidOrNull("propertyDefinition");
                }

                // The bool from DeleteOwnProperty is returned to the caller as is.
                return operationImpl.ReturnResult(this.PropertyOwner.DeleteOwnProperty(propertyDefinitionImpl?.PropertyDefinition));
            }

            if (Meta.IntfPropertyOwner.AssignPropertyValueByDefinitionAndContractAndData.Match(index))
            {
                var definitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (definitionImpl != null)
                {
                    definitionImpl.EnsureValidOrNull("definition");
                }

                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                // data stays null when the caller sends no value data, and null is then passed to
                // AssignPropertyValue.
                IPropertyValueData data = null;
                var valueData = operationImpl.GetParam<ApiPropValueData>(2);
                if (valueData != null)
                {
                    // The proxy is built against the wrapper definition read again from parameter
                    // 0; the second argument to CreatePropertyValueData is true only when the
                    // payload carries ValueData, and the hash and signature are copied from
                    // valueData.Hash.
                    var propertyValueProxy = PropertyValueImpl.CreatePropertyValueProxy(this.ObjectManager, this.GetWrapperPropertyDefinition(operationImpl), valueData);
                    data = this.ObjectManager.FullMdmFactory.CreatePropertyValueData(propertyValueProxy, valueData.ValueData != null, valueData.Hash.Hash, valueData.Hash.Signature);
                }

                // The owner's result is converted to API object data before it is returned.
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.PropertyOwner.AssignPropertyValue(definitionImpl?.PropertyDefinition, contractImpl?.Contract, data)));
            }

            if (Meta.IntfPropertyOwner.Evaluate.Match(index))
            {
                this.PropertyOwner.Evaluate();
                return operationImpl.ReturnVoid();
            }

            // Builds the value data exactly as the assignment branch does, but only asks whether
            // the value passes the uniqueness check and returns that bool without assigning
            // anything.
            if (Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData.Match(index))
            {
                var definitionImpl = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (definitionImpl != null)
                {
                    definitionImpl.EnsureValidOrNull("definition");
                }

                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                IPropertyValueData data = null;
                var valueData = operationImpl.GetParam<ApiPropValueData>(2);
                if (valueData != null)
                {
                    var propertyValueProxy = PropertyValueImpl.CreatePropertyValueProxy(this.ObjectManager, this.GetWrapperPropertyDefinition(operationImpl), valueData);
                    data = this.ObjectManager.FullMdmFactory.CreatePropertyValueData(propertyValueProxy, valueData.ValueData != null, valueData.Hash.Hash, valueData.Hash.Signature);
                }

                return operationImpl.ReturnResult(this.PropertyOwner.IsValueValidByUniqueness(definitionImpl?.PropertyDefinition, contractImpl?.Contract, data));
            }

            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                // Deletes the wrapped file through its IDeleteableApiObject view and reports no
                // value.
                this.DeleteableApiObject.Delete();
                return operationImpl.ReturnVoid();
            }

            // Realizing a contract returns the resulting model object as API data, whereas the
            // derealize and capability checks below return plain values from PropertyOwner.
            if (Meta.IntfPropertyOwner.RealizeContractByContract.Match(index))
            {
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.PropertyOwner.RealizeContract(contractImpl?.Contract)));
            }

            if (Meta.IntfPropertyOwner.DerealizeContractByContract.Match(index))
            {
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                return operationImpl.ReturnResult(this.PropertyOwner.DerealizeContract(contractImpl?.Contract));
            }

            // Adds a dynamic property from a contract property source; a missing source is passed
            // on as null.
            if (Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource.Match(index))
            {
                var contractPropertySourceImpl = operationImpl.GetParamImpl<IContractPropertySourceImpl>(0);
                if (contractPropertySourceImpl != null)
                {
                    contractPropertySourceImpl.EnsureValidOrNull("contractPropertySource");
                }

                this.PropertyOwner.AddDynamicProperty(contractPropertySourceImpl?.ContractPropertySource);
                return operationImpl.ReturnVoid();
            }

            if (Meta.IntfPropertyOwner.GetPropertiesByOptions.Match(index))
            {
                // Without a context group the positions shift: options are at 0 and the collection
                // identifier at 1.
                var internalCollectionOptions = operationImpl.GetParam<int>(0);
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(1);
                var propertiesCollectionId = PropertyCollectionHelper.GetProperties(this, this.File, this.ObjectManager, collectionId, (PropertyCollectionOptions)internalCollectionOptions);
                return operationImpl.ReturnResult(propertiesCollectionId);
            }

            if (Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode.Match(index))
            {
                // The definition code string is forwarded without any check here.
                var propDefCode = operationImpl.GetParam<string>(0);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.PropertyOwner.GetPropertyValue(propDefCode)));
            }

            if (Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents.Match(index))
            {
                var propDefCode = operationImpl.GetParam<string>(0);
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                // The ignoreEvents flag is forwarded unchanged to GetProperty.
                var ignoreEvents = operationImpl.GetParam<bool>(2);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.PropertyOwner.GetProperty(propDefCode, contractImpl?.Contract, ignoreEvents)));
            }

            if (Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents.Match(index))
            {
                // Here the qualifier is the single lookup key, in place of a code plus contract.
                var propertyQualifier = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
                if (propertyQualifier != null)
                {
                    propertyQualifier.EnsureValidOrNull("propertyQualifier");
                }

                var ignoreEvents = operationImpl.GetParam<bool>(1);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.PropertyOwner.GetProperty(propertyQualifier?.PropertyQualifier, ignoreEvents)));
            }

            // The realization found for the contract is returned as API object data.
            if (Meta.IntfPropertyOwner.GetContractRealizationByContract.Match(index))
            {
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.PropertyOwner.GetContractRealization(contractImpl?.Contract)));
            }

            // The remaining contract branches follow one pattern: validate an optional contract,
            // then return the bool from the matching PropertyOwner method.
            if (Meta.IntfPropertyOwner.CanRealizeContractByContract.Match(index))
            {
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                return operationImpl.ReturnResult(this.PropertyOwner.CanRealizeContract(contractImpl?.Contract));
            }

            if (Meta.IntfPropertyOwner.CanDerealizeContractByContract.Match(index))
            {
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                return operationImpl.ReturnResult(this.PropertyOwner.CanDerealizeContract(contractImpl?.Contract));
            }

            if (Meta.IntfPropertyOwner.RealizesByContract.Match(index))
            {
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null)
                {
                    contractImpl.EnsureValidOrNull("contract");
                }

                return operationImpl.ReturnResult(this.PropertyOwner.Realizes(contractImpl?.Contract));
            }

            // Reached when no descriptor matched, leaving the index to be handled elsewhere.
            return false;
        }

        /// <summary>
        /// Serves collection-valued members by wrapping the file's live model collection under
        /// collectionId; the IsAlive result of the new wrapper becomes the return value.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            if (Meta.IntfPropertyOwner.RealizedContracts.Match(index))
            {
                // A new CollectionImpl is built on each request, bound to the properties model
                // registry, this object as owner and the given identifier.
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.PropertyOwner.RealizedContracts, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.AllContracts.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.PropertyOwner.AllContracts, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.InheritedConcepts.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.PropertyOwner.InheritedConcepts, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.AutoAppointedConcepts.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.PropertyOwner.AutoAppointedConcepts, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.Properties.Match(index))
            {
                // Properties go through PropertyCollectionHelper instead of a plain
                // CollectionImpl.
                return PropertyCollectionHelper.GetPropertyCollectionImpl(this.ObjectManager, this, this.File, collectionId).IsAlive();
            }

            if (Meta.IntfPropertyOwner.Scopes.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.PropertyOwner.Scopes, collectionId).IsAlive();
            }

            // No collection member matched this index.
            return false;
        }

        /// <summary>
        /// Reads the member selected by index into value; object-valued members are converted to
        /// API object data, while strings, dates, sizes, flags and the body are returned as they
        /// are.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // Interface-defined members are matched together with Meta.File, while members
            // declared on the file itself match on the index alone.
            if (Meta.IntfPropertyOwner.TileImage.Match(Meta.File, index))
            {
                value = this.ObjectManager.GetApiObjectData(this.PropertyOwner.TileImage);
                return true;
            }

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.File, index))
            {
                value = this.AbleToHaveChangeableName.Name;
                return true;
            }

            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.File, index))
            {
                value = this.AbleToHaveDescription.Description;
                return true;
            }

            if (Meta.File.CreationDate.Match(index))
            {
                value = this.File.CreationDate;
                return true;
            }

            if (Meta.File.ModificationDate.Match(index))
            {
                value = this.File.ModificationDate;
                return true;
            }

            if (Meta.File.Body.Match(index))
            {
                // The body is handed out as the byte array that the file returns.
                value = this.File.Body;
                return true;
            }

            if (Meta.File.Document.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.File.Document);
                return true;
            }

            if (Meta.File.Size.Match(index))
            {
                value = this.File.Size;
                return true;
            }

            if (Meta.File.IsEmpty.Match(index))
            {
                value = this.File.IsEmpty;
                return true;
            }

            if (Meta.File.FilesOwner.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.File.FilesOwner);
                return true;
            }

            if (Meta.IntfAbleToHaveId.Id.Match(Meta.File, index))
            {
                value = this.AbleToHaveId.Id;
                return true;
            }

            // value stays as the base call left it when nothing here matches.
            return false;
        }

        /// <summary>
        /// Only Name, Description, CreationDate, ModificationDate and Body are writable here; any
        /// other index returns false unless the base class handled it.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.File, index))
            {
                var oldValue = this.AbleToHaveChangeableName.Name;
                // The cast throws InvalidCastException for a non-string value; null is accepted
                // and can clear the name.
                var newValue = (string)value;
                // The setter runs only when the value actually differs, yet the branch returns
                // true in both cases.
                if (oldValue != newValue)
                {
                    this.AbleToHaveChangeableName.Name = newValue;
                }

                return true;
            }

            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.File, index))
            {
                var oldValue = this.AbleToHaveDescription.Description;
                var newValue = (string)value;
                if (oldValue != newValue)
                {
                    this.AbleToHaveDescription.Description = newValue;
                }

                return true;
            }

            if (Meta.File.CreationDate.Match(index))
            {
                var oldValue = this.File.CreationDate;
                // Unboxing a null value to DateTime throws NullReferenceException, so a date
                // member cannot be cleared this way.
                var newValue = (DateTime)value;
                if (oldValue != newValue)
                {
                    this.File.CreationDate = newValue;
                }

                return true;
            }

            if (Meta.File.ModificationDate.Match(index))
            {
                var oldValue = this.File.ModificationDate;
                var newValue = (DateTime)value;
                if (oldValue != newValue)
                {
                    this.File.ModificationDate = newValue;
                }

                return true;
            }

            if (Meta.File.Body.Match(index))
            {
                var oldValue = this.File.Body;
                var newValue = (byte[])value;
                // Arrays are compared by reference, so a different array holding the same bytes is
                // still assigned.
                if (oldValue != newValue)
                {
                    this.File.Body = newValue;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// After the base class handles the change, maps the wrapped file's property name to the
        /// matching descriptor and queues an API event for it; names not listed here queue nothing
        /// in this method.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            switch (propertyName)
            {
                case "TileImage":
                    // Interface members are queued with Meta.File as owner, matching how GetValue
                    // matches them.
                    this.EnqueuePropertyEvent(Meta.File, Meta.IntfPropertyOwner.TileImage);
                    break;
                case "Name":
                    this.EnqueuePropertyEvent(Meta.File, Meta.IntfAbleToHaveChangeableName.Name);
                    break;
                case "Description":
                    this.EnqueuePropertyEvent(Meta.File, Meta.IntfAbleToHaveDescription.Description);
                    break;
                case "CreationDate":
                    this.EnqueuePropertyEvent(Meta.File.CreationDate);
                    break;
                case "ModificationDate":
                    this.EnqueuePropertyEvent(Meta.File.ModificationDate);
                    break;
                case "Body":
                    this.EnqueuePropertyEvent(Meta.File.Body);
                    break;
                case "Document":
                    this.EnqueuePropertyEvent(Meta.File.Document);
                    break;
                case "Size":
                    this.EnqueuePropertyEvent(Meta.File.Size);
                    break;
                case "IsEmpty":
                    this.EnqueuePropertyEvent(Meta.File.IsEmpty);
                    break;
                case "FilesOwner":
                    this.EnqueuePropertyEvent(Meta.File.FilesOwner);
                    break;
                case "Id":
                    this.EnqueuePropertyEvent(Meta.File, Meta.IntfAbleToHaveId.Id);
                    break;
            }
        }

        /// <summary>
        /// Reads the property definition again from parameter 0 and returns its wrapper definition,
        /// or null when that parameter is missing.
        /// </summary>
        private Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImpl)
        {
            var propertyDefinition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0)?.PropertyDefinition;
            return propertyDefinition?.WrapperPropertyDefinition;
        }

        #region IWrapperPropertyOwner

        /// <summary>
        /// Both wrapper-model views return the file's WrapperFile rather than the API-level File.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner ModelPropertyValueOwner => this.File.WrapperFile;

        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner ModelPropertyOwner => this.File.WrapperFile;
    #endregion
    #region helpers

    /// <summary>
    /// Reuses a property collection already registered under collectionId, and otherwise creates a
    /// new one bound to this file's PropertyOwner.
    /// </summary>
    public Welletec.Polynom.Api.Service.Implementations.Collections.PropertyCollectionImpl GetDefaultOwnerProperties(ApiObjectIdentifier collectionId)
    {
        return this.ObjectManager.GetObjectImpl<PropertyCollectionImpl>(collectionId) ?? new PropertyCollectionImpl(this.ObjectManager, this, this.PropertyOwner, collectionId);
    }


    /// <summary>
    /// Looks up a property by qualifier in the temporal owner properties, passing true for both
    /// flags of GetProperty.
    /// </summary>
    public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IProperty GetProperty(
            Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier propertyQualifier)
    {
        return this.GetTemporalOwnerProperties().GetProperty(propertyQualifier, true, true);
    }

    /// <summary>
    /// Casts WrapperFile to the wrapper IPropertyOwner interface and asks it for owner properties
    /// with the flag set to true.
    /// </summary>
    public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IOwnerProperties GetTemporalOwnerProperties()
    {
        return ((Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner)this.File.WrapperFile).GetOwnerProperties(true);
    }
    #endregion helpers

        /// <summary>
        /// Returns false for every name; the argument is not read.
        /// </summary>
        public bool CheckSimilarName(string name)
        {
            return false;
        }
    }
}
