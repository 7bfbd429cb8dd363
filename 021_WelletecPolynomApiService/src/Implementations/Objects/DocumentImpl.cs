/*
 * Adapts one model document, the IDocument given to the constructor, to the API object protocol.
 * Incoming operations, collection requests and property reads and writes each carry a byte index.
 * The index is matched against Meta descriptors, and the call is forwarded to the wrapped
 * document. Every dispatch method first lets the base ModelObjectImpl try the index, and only runs
 * its own checks when the base returns false. Object arguments arrive as API references and are
 * resolved to implementation objects, then to their model counterparts; model results go back
 * through ObjectManager.GetApiObjectData. Property change notifications from the document become
 * queued API property events, and a few helpers expose the wrapper-level document for property
 * collections and name searches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;

using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class DocumentImpl : ModelObjectImpl, IDocumentImpl, IGroupPropertyOwnerImpl, IPropertyOwnerImpl, IPropertyValueOwnerImpl, IObjectImpl, IEntityImpl, IAbleToHaveIdImpl, IBaseGroupMemberImpl, IAbleToHaveChangeableNameImpl, IAbleToHaveNameImpl, IAbleToHaveDescriptionImpl, IDeleteableApiObjectImpl, ILocateableApiObjectImpl, ISerialNumberOwnerImpl, IApplicableApiObjectImpl, IAbleToHaveUniqueIdImpl, IAbleToBeFavoriteImpl, IFilesOwnerImpl, IAbleToBeRecentImpl
    {
        /// <summary>
        /// Passes Meta.Document as the descriptor and the same model document to the base. It also
        /// keeps a typed reference, so the dispatch code below can call document-specific members
        /// without casting.
        /// </summary>
        internal DocumentImpl(ObjectManager objectManager, IDocument fullMdmDocument)
            : base(objectManager, Meta.Document, fullMdmDocument, true)
        {
            Document = fullMdmDocument;
        }

        /// <summary>
        /// The wrapped model document, set once in the constructor. Every capability property below
        /// returns either it or its WrapperDocument.
        /// </summary>
        public IDocument Document { get; }

        /// <summary>
        /// Each of these interface properties returns the same Document instance, viewed through a
        /// different API interface. A caller asking for any capability therefore reaches the one
        /// wrapped object.
        /// </summary>
        public Welletec.Polynom.Api.IPropertyOwner PropertyOwner => Document;
        public Welletec.Polynom.Api.IPropertyValueOwner PropertyValueOwner => Document;

        public IAbleToBeFavorite AbleToBeFavorite => Document;

        public IAbleToBeRecent AbleToBeRecent => Document;

        public IAbleToHaveChangeableName AbleToHaveChangeableName => Document;

        public IAbleToHaveDescription AbleToHaveDescription => Document;

        public Welletec.Polynom.Api.IAbleToHaveId AbleToHaveId => Document;

        public IAbleToHaveName AbleToHaveName => Document;

        public IAbleToHaveUniqueId AbleToHaveUniqueId => Document;

        public IApplicableApiObject ApplicableApiObject => Document;

        public IBaseGroupMember BaseGroupMember => Document;

        public IDeleteableApiObject DeleteableApiObject => Document;

        public IFilesOwner FilesOwner => Document;

        public Welletec.Polynom.Api.IGroupPropertyOwner GroupPropertyOwner => Document;

        /// <summary>
        /// Unlike the API-level GroupPropertyOwner above, this returns the wrapper-layer
        /// catalogization object taken from Document.WrapperDocument.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IGroupPropertyOwner ModelGroupPropertyOwner => Document.WrapperDocument;

        public ILocateableApiObject LocateableApiObject => Document;

        public ISerialNumberOwner SerialNumberOwner => Document;

        /// <summary>
        /// Handles one synchronous operation call. The index selects the operation, parameters are
        /// read by position from operationImpl, and the answer is sent through ReturnResult or
        /// ReturnVoid, whose return value becomes this method's result. The checks run in order, so
        /// the first descriptor that matches the index handles it.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // некоторые операции могут обрабатываться уже в базовом классе, 
            // поэтому надо обязательно вызвать базовый класс до попыток обработки в текущей реализации
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            if (Meta.IntfPropertyOwner.GetProtection.Match(index))
            {
                // The protection value is narrowed to a byte before it is returned, so the API
                // receives a numeric code instead of the enum value.
                return operationImpl.ReturnResult((byte)Document.GetProtection());
            }
            if (Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions.Match(index))
            {
                // Parameter 0 is an optional context group. It is validated only when one was
                // supplied, and a null group reaches the helper as a null BaseGroup through the
                // null-conditional.
                IBaseGroupImpl contextGroup = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
                if (contextGroup != null) contextGroup.EnsureValidOrNull(nameof(contextGroup));
                int options = operationImpl.GetParam<int>(1);
                // Parameter 2 is the identifier under which the resulting property collection is
                // handled, which lets the client refer to that collection later.
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(2);
                // The options integer is cast directly to PropertyCollectionOptions, so the client
                // must send values laid out like that enum.
                var result = PropertyCollectionHelper.GetProperties(this, Document, ObjectManager, collectionId, contextGroup?.BaseGroup, (PropertyCollectionOptions)options);
                return operationImpl.ReturnResult(result);
            }
            if (Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions.Match(index))
            {
                IBaseGroupImpl contextGroup = operationImpl.GetParamImpl<IBaseGroupImpl>(0);
                if (contextGroup != null) contextGroup.EnsureValidOrNull(nameof(contextGroup));
                int options = operationImpl.GetParam<int>(1);
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(2);
                // Same parameter layout as the previous branch. This helper, however, limits the
                // result to properties that come from the context group.
                var result = PropertyCollectionHelper.GetPropertiesOnlyFromContextGroup(this, Document, ObjectManager, collectionId, contextGroup?.BaseGroup, (PropertyCollectionOptions)options);
                return operationImpl.ReturnResult(result);
            }
            if (Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition.Match(index))
            {
                IPropertyDefinitionImpl propertyDefinition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (propertyDefinition != null) propertyDefinition.EnsureValidOrNull(nameof(propertyDefinition));
                // When no definition is given, CreateOwnProperty receives null, and the model
                // document decides what that means.
                Document.CreateOwnProperty(propertyDefinition?.PropertyDefinition);
                return operationImpl.ReturnVoid();
            }
            if (Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions.Match(index))
            {
                // The definitions arrive as raw ApiObjectData rather than implementation objects,
                // so each one is resolved through the ObjectManager before use.
                IReadOnlyCollection<ApiObjectData> definitions = operationImpl.GetParam<IReadOnlyCollection<ApiObjectData>>(0);
                List<IPropertyDefinition> definitionImpls = new List<IPropertyDefinition>();
                // A null list leaves definitionImpls empty, so CreateOwnProperties is still
                // called, with nothing to create.
                if (definitions != null)
                    foreach (var definition in definitions)
                        definitionImpls.Add(ObjectManager.GetObjectImpl<IPropertyDefinitionImpl>(definition, true)?.PropertyDefinition);
                // An item that cannot be resolved adds null to the list, and this filter drops
                // those entries. For example, three data items with one unresolved pass two
                // definitions on. The filter is lazy and is applied while CreateOwnProperties
                // enumerates it.
                var filteredDefinitions = definitionImpls.Where(item => item != null);
                Document.CreateOwnProperties(filteredDefinitions);
                return operationImpl.ReturnVoid();
            }
            if (Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition.Match(index))
            {
                IPropertyDefinitionImpl propertyDefinition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (propertyDefinition != null) propertyDefinition.EnsureValidOrNull(nameof(propertyDefinition));
                // The boolean returned by the model deletion is passed back unchanged as the
                // operation result.
                return operationImpl.ReturnResult(Document.DeleteOwnProperty(propertyDefinition?.PropertyDefinition));
            }

            // Assigns a value to the property identified by the definition and contract. Parameter
            // 2 carries the value; when it is null, null value data is forwarded.
            if (Meta.IntfPropertyOwner.AssignPropertyValueByDefinitionAndContractAndData.Match(index))
            {
                IPropertyDefinitionImpl definition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (definition != null) definition.EnsureValidOrNull(nameof(definition));

                IContractImpl contract = operationImpl.GetParamImpl<IContractImpl>(1);
                if (contract != null) contract.EnsureValidOrNull(nameof(contract));

                IPropertyValueData valueData = null;
                ApiPropValueData data = operationImpl.GetParam<ApiPropValueData>(2);
                if (data != null)
                {
                    // Building the value proxy needs the wrapper-level definition, which
                    // GetWrapperPropertyDefinition reads again from parameter 0 of this same
                    // operation. Parameter 0 is therefore expected to be a PropertyDefinitionImpl
                    // whenever a value is supplied.
                    PropertyValueProxy propertyValueProxy = PropertyValueImpl.CreatePropertyValueProxy(
                        ObjectManager, GetWrapperPropertyDefinition(operationImpl), data);
                    // The second argument records whether the API data carried a value payload.
                    // Hash and signature are copied from data.Hash, which is read whenever data is
                    // not null.
                    valueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(
                        propertyValueProxy, data.ValueData != null, data.Hash.Hash, data.Hash.Signature);
                }
                // The model returns an object, which is converted back into API object data for
                // the caller.
                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        Document.AssignPropertyValue(definition?.PropertyDefinition, contract?.Contract, valueData)));
            }
            // Evaluate takes no parameters, and the caller gets only a void completion.
            if (Meta.IntfPropertyOwner.Evaluate.Match(index))
            {
                Document.Evaluate();
                return operationImpl.ReturnVoid();
            }
            // Builds the value data exactly as the assignment branch does. It then only asks the
            // document whether that value would pass the uniqueness check, without assigning
            // anything.
            if (Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData.Match(index))
            {
                IPropertyDefinitionImpl definition = operationImpl.GetParamImpl<IPropertyDefinitionImpl>(0);
                if (definition != null) definition.EnsureValidOrNull(nameof(definition));

                IContractImpl contract = operationImpl.GetParamImpl<IContractImpl>(1);
                if (contract != null) contract.EnsureValidOrNull(nameof(contract));

                IPropertyValueData valueData = null;
                ApiPropValueData data = operationImpl.GetParam<ApiPropValueData>(2);
                if (data != null)
                {
                    PropertyValueProxy propertyValueProxy = PropertyValueImpl.CreatePropertyValueProxy(
                        ObjectManager, GetWrapperPropertyDefinition(operationImpl), data);
                    valueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(
                        propertyValueProxy, data.ValueData != null, data.Hash.Hash, data.Hash.Signature);
                }
                return operationImpl.ReturnResult(
                    Document.IsValueValidByUniqueness(definition?.PropertyDefinition, contract?.Contract, valueData));
            }
            // Parameters are a file name, the file contents and an optional identifier; a null id
            // is forwarded unchanged. The created file is returned as API object data.
            if (Meta.IntfFilesOwner.CreateFileByNameAndBodyAndId.Match(index))
            {
                string name = operationImpl.GetParam<string>(0);
                byte[] body = operationImpl.GetParam<byte[]>(1);
                Guid? id = operationImpl.GetParam<Guid?>(2);
                var result = ObjectManager.GetApiObjectData(Document.CreateFile(name, body, id));
                return operationImpl.ReturnResult(result);
            }
            if (Meta.Document.CopyToByDestinationGroupAndNameOfTheCopyAndOptions.Match(index))
            {
                DocumentGroupImpl destinationGroupImpl = operationImpl.GetParamImpl<DocumentGroupImpl>(0);
                destinationGroupImpl.EnsureValidOrNull(nameof(destinationGroupImpl));
                IDocumentGroup destinationGroup = destinationGroupImpl?.DocumentGroup;
                string nameOfTheCopy = operationImpl.GetParam<string>(1);
                int optionsValue = operationImpl.GetParam<int>(2);
                // The options integer is cast to ClassificationItemCopyingOptions. The copy
                // returned by the model, not this document, is sent back to the caller.
                IDocument result = Document.CopyTo(destinationGroup, nameOfTheCopy, (ClassificationItemCopyingOptions)optionsValue);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                // Deletion is forwarded directly to the model document; nothing else is done in
                // this branch.
                Document.Delete();
                return operationImpl.ReturnVoid();
            }
            if (Meta.IntfPropertyOwner.RealizeContractByContract.Match(index))
            {
                IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                // The literal "contract" is the name used in validation, matching the API
                // parameter rather than the local variable name.
                if (contractImpl != null) contractImpl.EnsureValidOrNull("contract");
                // The realization result is cast to the API IPropertyValueData type before it is
                // converted to API object data.
                IPropertyValueData result = (Welletec.Polynom.Api.IPropertyValueData)Document.RealizeContract(contractImpl?.Contract);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            if (Meta.IntfPropertyOwner.DerealizeContractByContract.Match(index))
            {
                IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null) contractImpl.EnsureValidOrNull("contract");
                // The boolean from the model is returned unchanged.
                bool result = Document.DerealizeContract(contractImpl?.Contract);
                return operationImpl.ReturnResult(result);
            }
            if (Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource.Match(index))
            {
                IContractPropertySourceImpl contractPropertySourceImpl = operationImpl.GetParamImpl<IContractPropertySourceImpl>(0);
                if (contractPropertySourceImpl != null) contractPropertySourceImpl.EnsureValidOrNull("contractPropertySource");
                // Adds to the document a dynamic property whose source is the given contract
                // property source.
                Document.AddDynamicProperty(contractPropertySourceImpl?.ContractPropertySource);
                return operationImpl.ReturnVoid();
            }
            if (Meta.Document.LinkDocumentOwnerByDocumentOwner.Match(index))
            {
                IDocumentOwnerImpl documentOwnerImpl = operationImpl.GetParamImpl<IDocumentOwnerImpl>(0);
                if (documentOwnerImpl != null) documentOwnerImpl.EnsureValidOrNull("documentOwner");
                // Linking and the unlinking branch below read the same document owner parameter,
                // but only unlinking reports a boolean back.
                Document.LinkDocumentOwner(documentOwnerImpl?.DocumentOwner);
                return operationImpl.ReturnVoid();
            }
            if (Meta.Document.UnlinkDocumentOwnerByDocumentOwner.Match(index))
            {
                IDocumentOwnerImpl documentOwnerImpl = operationImpl.GetParamImpl<IDocumentOwnerImpl>(0);
                if (documentOwnerImpl != null) documentOwnerImpl.EnsureValidOrNull("documentOwner");
                bool result = Document.UnlinkDocumentOwner(documentOwnerImpl?.DocumentOwner);
                return operationImpl.ReturnResult(result);
            }
            // This branch and the CanMoveTo branch below read the destination group the same way.
            // A client can therefore ask CanMoveTo first and then call MoveTo with the same group.
            if (Meta.Document.MoveToByDestinationGroup.Match(index))
            {
                DocumentGroupImpl destinationGroupImpl = operationImpl.GetParamImpl<DocumentGroupImpl>(0);
                destinationGroupImpl.EnsureValidOrNull(nameof(destinationGroupImpl));
                IDocumentGroup destinationGroup = destinationGroupImpl?.DocumentGroup;
                Document.MoveTo(destinationGroup);
                return operationImpl.ReturnVoid();
            }
            if (Meta.Document.CanMoveToByDestinationGroup.Match(index))
            {
                DocumentGroupImpl destinationGroupImpl = operationImpl.GetParamImpl<DocumentGroupImpl>(0);
                destinationGroupImpl.EnsureValidOrNull(nameof(destinationGroupImpl));
                IDocumentGroup destinationGroup = destinationGroupImpl?.DocumentGroup;
                bool result = Document.CanMoveTo(destinationGroup);
                return operationImpl.ReturnResult(result);
            }
            // Answers whether the document belongs to the given restricted list.
            if (Meta.IntfGroupPropertyOwner.IsInRestrictedListByRestrictedList.Match(index))
            {
                RestrictedListImpl restrictedListImpl = operationImpl.GetParamImpl<RestrictedListImpl>(0);
                restrictedListImpl.EnsureValidOrNull(nameof(restrictedListImpl));
                IRestrictedList restrictedList = restrictedListImpl?.RestrictedList;
                bool result = Document.IsInRestrictedList(restrictedList);
                return operationImpl.ReturnResult(result);
            }
            // The four serial number parts are read as ints from positions 0 to 3 and passed to
            // the model in the same order.
            if (Meta.IntfSerialNumberOwner.DirectSetSerialNumbersByVaultNumberAndReferenceNumberAndCatalogNumberAndGroupNumber.Match(index))
            {
                int vaultNumber = operationImpl.GetParam<int>(0);
                int referenceNumber = operationImpl.GetParam<int>(1);
                int catalogNumber = operationImpl.GetParam<int>(2);
                int groupNumber = operationImpl.GetParam<int>(3);
                Document.DirectSetSerialNumbers(vaultNumber, referenceNumber, catalogNumber, groupNumber);
                return operationImpl.ReturnVoid();
            }
            if (Meta.IntfLocateableApiObject.GetDefaultLocation.Match(index))
            {
                // The default location goes to ReturnResult straight from the model, without
                // conversion through GetApiObjectData.
                return operationImpl.ReturnResult(Document.GetDefaultLocation());
            }
            // Same as the context-group property query but without a group, so parameter 0 is the
            // options and parameter 1 the collection identifier.
            if (Meta.IntfPropertyOwner.GetPropertiesByOptions.Match(index))
            {
                int options = operationImpl.GetParam<int>(0);
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(1);
                var result = PropertyCollectionHelper.GetProperties(this, Document, ObjectManager, collectionId, (PropertyCollectionOptions)options);
                return operationImpl.ReturnResult(result);
            }
            // This branch and the next two contract queries (can derealize, realizes) share one
            // parameter layout and return the model's answer unchanged.
            if (Meta.IntfPropertyOwner.CanRealizeContractByContract.Match(index))
            {
                IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null)
                    contractImpl.EnsureValidOrNull("contract");
                return operationImpl.ReturnResult(Document.CanRealizeContract(contractImpl?.Contract));
            }
            if (Meta.IntfPropertyOwner.CanDerealizeContractByContract.Match(index))
            {
                IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null) contractImpl.EnsureValidOrNull("contract");
                return operationImpl.ReturnResult(Document.CanDerealizeContract(contractImpl?.Contract));
            }
            if (Meta.IntfPropertyOwner.RealizesByContract.Match(index))
            {
                IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null)
                    contractImpl.EnsureValidOrNull("contract");
                return operationImpl.ReturnResult(Document.Realizes(contractImpl?.Contract));
            }
            // Looks up a property value by the property definition code string alone and converts
            // the result to API object data.
            if (Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode.Match(index))
            {
                var propDefCode = operationImpl.GetParam<string>(0);
                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        Document.GetPropertyValue(propDefCode)));
            }
            // Besides the code and the optional contract, the ignoreEvents flag at position 2 is
            // passed through to the model lookup.
            if (Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents.Match(index))
            {
                var propDefCode = operationImpl.GetParam<string>(0);
                IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(1);
                if (contractImpl != null) contractImpl.EnsureValidOrNull("contract");
                var ignoreEvents = operationImpl.GetParam<bool>(2);
                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        Document.GetProperty(propDefCode, contractImpl?.Contract, ignoreEvents)));
            }
            // Same lookup as the previous branch, but keyed by a property qualifier object instead
            // of a code and contract.
            if (Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents.Match(index))
            {
                IPropertyQualifierImpl propertyQualifierImpl = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
                if (propertyQualifierImpl != null) propertyQualifierImpl.EnsureValidOrNull("propertyQualifier");
                var ignoreEvents = operationImpl.GetParam<bool>(1);
                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(
                        Document.GetProperty(propertyQualifierImpl?.PropertyQualifier, ignoreEvents)));
            }
            // Returns, converted for the API, the object through which this document realizes the
            // given contract.
            if (Meta.IntfPropertyOwner.GetContractRealizationByContract.Match(index))
            {
                IContractImpl contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                if (contractImpl != null) contractImpl.EnsureValidOrNull("contract");
                var result = Document.GetContractRealization(contractImpl?.Contract);
                return operationImpl.ReturnResult(
                    ObjectManager.GetApiObjectData(result));
            }
            // The favorites target is cast to the API IDocumentGroup before it is passed on. This
            // move therefore expects a target that is also a document group.
            if (Meta.IntfAbleToBeFavorite.MoveToByTargetStructureItem.Match(index))
            {
                IFavoritesStructureItemImpl targetStructureItemImpl = operationImpl.GetParamImpl<IFavoritesStructureItemImpl>(0);
                if (targetStructureItemImpl != null) targetStructureItemImpl.EnsureValidOrNull("targetStructureItem");
                IFavoritesStructureItem targetStructureItem = targetStructureItemImpl?.FavoritesStructureItem;
                Document.MoveTo((Welletec.Polynom.Api.IDocumentGroup)targetStructureItem);
                return operationImpl.ReturnVoid();
            }
            if (Meta.IntfAbleToBeFavorite.CanMoveToByTargetStructureItem.Match(index))
            {
                IFavoritesStructureItemImpl targetStructureItemImpl = operationImpl.GetParamImpl<IFavoritesStructureItemImpl>(0);
                if (targetStructureItemImpl != null) targetStructureItemImpl.EnsureValidOrNull("targetStructureItem");
                IFavoritesStructureItem targetStructureItem = targetStructureItemImpl?.FavoritesStructureItem;
                bool result = Document.CanMoveTo((Welletec.Polynom.Api.IDocumentGroup)targetStructureItem);
                return operationImpl.ReturnResult(result);
            }
            
            // Returning false tells the caller that neither this class nor its base handles the
            // index.
            return false;
        }
        

        /// <summary>
        /// Answers requests for member collections. Each matching index wraps the matching document
        /// collection in a CollectionImpl handled under collectionId, and that object's IsAlive
        /// result becomes the return value.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index,
            ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;
            if (Meta.IntfPropertyOwner.RealizedContracts.Match(index))
            {
                // Each CollectionImpl gets this object as its owner, along with the properties
                // model registry and the model collection it exposes.
                return new CollectionImpl(ObjectManager,
                    ObjectManager.PropertiesModelRegistry, this, Document.RealizedContracts, collectionId).IsAlive();
            }
            if (Meta.IntfPropertyOwner.AllContracts.Match(index))
            {
                return new CollectionImpl(ObjectManager,
                    ObjectManager.PropertiesModelRegistry, this, Document.AllContracts, collectionId).IsAlive();
            }
            if (Meta.IntfPropertyOwner.InheritedConcepts.Match(index))
            {
                return new CollectionImpl(ObjectManager,
                    ObjectManager.PropertiesModelRegistry, this, Document.InheritedConcepts, collectionId).IsAlive();
            }
            if (Meta.IntfPropertyOwner.AutoAppointedConcepts.Match(index))
            {
                return new CollectionImpl(ObjectManager,
                    ObjectManager.PropertiesModelRegistry, this, Document.AutoAppointedConcepts, collectionId).IsAlive();
            }
            // Properties are built by PropertyCollectionHelper rather than the generic
            // CollectionImpl, like the property queries in ExecuteOperation.
            if (Meta.IntfPropertyOwner.Properties.Match(index))
                return PropertyCollectionHelper.GetPropertyCollectionImpl(ObjectManager, this, Document, collectionId).
                    IsAlive();
            if (Meta.IntfPropertyOwner.Scopes.Match(index))
            {
                return new CollectionImpl(ObjectManager,
                    ObjectManager.PropertiesModelRegistry, this, Document.Scopes, collectionId).IsAlive();
            }
            if (Meta.Document.Elements.Match(index))
            {
                return new CollectionImpl(ObjectManager,
                    ObjectManager.PropertiesModelRegistry, this, Document.Elements, collectionId).IsAlive();
            }
            if (Meta.Document.DocumentOwners.Match(index))
            {
                return new CollectionImpl(ObjectManager,
                    ObjectManager.PropertiesModelRegistry, this, Document.DocumentOwners, collectionId).IsAlive();
            }
            if (Meta.IntfGroupPropertyOwner.ParentGroups.Match(index))
            {
                return new CollectionImpl(ObjectManager,
                    ObjectManager.PropertiesModelRegistry, this, Document.ParentGroups, collectionId).IsAlive();
            }
            if (Meta.IntfGroupPropertyOwner.RestrictedListItems.Match(index))
            {
                return new CollectionImpl(ObjectManager,
                    ObjectManager.PropertiesModelRegistry, this, Document.RestrictedListItems, collectionId).IsAlive();
            }
            if (Meta.IntfFilesOwner.Files.Match(index))
            {
                return new CollectionImpl(ObjectManager,
                    ObjectManager.PropertiesModelRegistry, this, Document.Files, collectionId).IsAlive();
            }

            return false;
        }

        /// <summary>
        /// Reads one property value by index into value and reports whether the index was
        /// recognized. When nothing here matches, value keeps whatever the base call assigned.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;
            if (Meta.Document.CreationDate.Match(index))
            {
                value = Document.CreationDate;
                return true;
            }
            // Interface-level descriptors are matched together with Meta.Document, while
            // document-specific ones such as CreationDate and Designation match on the index
            // alone.
            if (Meta.IntfAbleToHaveUniqueId.UniqueId.Match(Meta.Document, index))
            {
                value = Document.UniqueId;
                return true;
            }
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Document, index))
            {
                value = Document.Name;
                return true;
            }
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Document, index))
            {
                value = Document.Description;
                return true;
            }
            
            
            if (Meta.Document.Designation.Match(index))
            {
                value = Document.Designation;
                return true;
            }
            if (Meta.IntfPropertyOwner.TileImage.Match(Meta.Document, index))
            {
                // Object-valued properties are converted to API object data, while scalar ones
                // such as Name or Id are returned as they are.
                value = ObjectManager.GetApiObjectData(Document.TileImage);
                return true;
            }
            if (Meta.Document.OwnerGroup.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Document.OwnerGroup);
                return true;
            }
            if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Document, index))
            {
                value = ObjectManager.GetApiObjectData(Document.OwnerBaseGroup);
                return true;
            }
            if (Meta.IntfApplicableApiObject.Applicability.Match(Meta.Document, index))
            {
                // Applicability is sent as its int value; SetValue casts the incoming value back
                // to Applicability.
                value = (int)Document.Applicability;
                return true;
            }
            if (Meta.IntfSerialNumberOwner.SerialNumbers.Match(Meta.Document, index))
            {
                value = ObjectManager.GetApiObjectData(Document.SerialNumbers);
                return true;
            }
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.Document, index))
            {
                value = Document.Id;
                return true;
            }
            if (Meta.IntfAbleToBeFavorite.IsInFavorites.Match(Meta.Document, index))
            {
                value = Document.IsInFavorites;
                return true;
            }
           
            return false;
        }

        /// <summary>
        /// Writes one property. Each branch compares first and assigns only when the value differs,
        /// so writing an unchanged value leaves the model document untouched. The method still
        /// returns true for a handled index even when nothing changed.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;
            if (Meta.Document.CreationDate.Match(index))
            {
                // The incoming object is unboxed to DateTime, so the caller must supply exactly
                // that type.
                if (Document.CreationDate != (DateTime)value)
                    Document.CreationDate = (DateTime)value;
                return true;
            }
            if (Meta.IntfAbleToHaveUniqueId.UniqueId.Match(Meta.Document, index))
            {
                if (Document.UniqueId != (string)value)
                    Document.UniqueId = (string)value;
                return true;
            }
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Document, index))
            {
                if (Document.Name != (string)value)
                    Document.Name = (string)value;
                return true;
            }
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Document, index))
            {
                if (Document.Description != (string)value)
                    Document.Description = (string)value;
                return true;
            }
            
            
            if (Meta.Document.Designation.Match(index))
            {
                if (Document.Designation != (string)value)
                    Document.Designation = (string)value;
                return true;
            }
            if (Meta.Document.OwnerGroup.Match(index))
            {
                // The reference arrives as ApiObjectData and is resolved to the model group; one
                // that cannot be resolved gives null. The groups are compared by reference: if the
                // current owner is group G and the incoming data also resolves to G, no assignment
                // happens.
                var newDocumentGroup = ObjectManager.GetObjectImpl<IDocumentGroupImpl>((ApiObjectData)value, true)?.DocumentGroup;
                if (!ReferenceEquals(Document.OwnerGroup, newDocumentGroup))
                    Document.OwnerGroup = newDocumentGroup;
                return true;
            }
            if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Document, index))
            {
                // Same pattern for the base group. Here null is also assigned whenever the current
                // owner is not null and the incoming reference does not resolve.
                var newOwnerBaseGroup = ObjectManager.GetObjectImpl<IBaseGroupImpl>((ApiObjectData)value, true)?.BaseGroup;
                if (!ReferenceEquals(Document.OwnerBaseGroup, newOwnerBaseGroup))
                    Document.OwnerBaseGroup = newOwnerBaseGroup;
                return true;
            }
            if (Meta.IntfApplicableApiObject.Applicability.Match(Meta.Document, index))
            {
                if (Document.Applicability != (Applicability)value)
                    Document.Applicability = (Applicability)value;
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// The base handles shared properties first. The switch then maps the model property name
        /// to its API descriptor and queues an event; any other name queues nothing here.
        /// TileImage, SerialNumbers, Id and IsInFavorites have no SetValue branch but still raise
        /// events when the model changes them.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(Welletec.Polynom.Common.Subscriptions.IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            switch (propertyName)
            {
                case nameof(Document.CreationDate):
                    EnqueuePropertyEvent(Meta.Document.CreationDate);
                    break;
                case nameof(Document.UniqueId):
                    EnqueuePropertyEvent(Meta.Document, Meta.IntfAbleToHaveUniqueId.UniqueId);
                    break;
                case nameof(Document.Name):
                    EnqueuePropertyEvent(Meta.Document, Meta.IntfAbleToHaveChangeableName.Name);
                    break;
                case nameof(Document.Description):
                    EnqueuePropertyEvent(Meta.Document, Meta.IntfAbleToHaveDescription.Description);
                    break;
                case nameof(Document.Designation):
                    EnqueuePropertyEvent(Meta.Document.Designation);
                    break;
                case nameof(Document.TileImage):
                    EnqueuePropertyEvent(Meta.Document, Meta.IntfPropertyOwner.TileImage);
                    break;
                case nameof(Document.OwnerGroup):
                    EnqueuePropertyEvent(Meta.Document.OwnerGroup);
                    break;
                case nameof(Document.OwnerBaseGroup):
                    EnqueuePropertyEvent(Meta.Document, Meta.IntfBaseGroupMember.OwnerBaseGroup);
                    break;
                case nameof(Document.Applicability):
                    EnqueuePropertyEvent(Meta.Document, Meta.IntfApplicableApiObject.Applicability);
                    break;
                case nameof(Document.SerialNumbers):
                    EnqueuePropertyEvent(Meta.Document, Meta.IntfSerialNumberOwner.SerialNumbers);
                    break;
                case nameof(Document.Id):
                    EnqueuePropertyEvent(Meta.Document, Meta.IntfAbleToHaveId.Id);
                    break;
                case nameof(Document.IsInFavorites):
                    EnqueuePropertyEvent(Meta.Document, Meta.IntfAbleToBeFavorite.IsInFavorites);
                    break;
            }
        }
        /// <summary>
        /// Reads parameter 0 of the current operation as a PropertyDefinitionImpl and returns its
        /// wrapper-level definition. The assignment and uniqueness branches use it to build a value
        /// proxy.
        /// </summary>
        private Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImpl)
        {
            return operationImpl.GetParamImpl<PropertyDefinitionImpl>(0).PropertyDefinition.WrapperPropertyDefinition;
        }

        /// <summary>
        /// This ownership view and the one below return the wrapper document, not the API document.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner ModelPropertyValueOwner => Document.WrapperDocument;

        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner ModelPropertyOwner => Document.WrapperDocument;

        /// <summary>
        /// Reuses the collection the ObjectManager already knows under collectionId. Only if there
        /// is none does it create a new one bound to this document.
        /// </summary>
        public PropertyCollectionImpl GetDefaultOwnerProperties(ApiObjectIdentifier collectionId)
        {
            return ObjectManager.GetObjectImpl<PropertyCollectionImpl>(collectionId) ??
                   new PropertyCollectionImpl(ObjectManager, this, Document, collectionId);
        }

        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IProperty GetProperty(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier propertyQualifier)
        {
            // The lookup goes through owner properties fetched anew on each call. The two true
            // flags passed to GetProperty are fixed here for every caller.
            Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IOwnerProperties ownerProperties = GetTemporalOwnerProperties();
            return ownerProperties.GetProperty(propertyQualifier, true, true);
        }

        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IOwnerProperties GetTemporalOwnerProperties()
        {
            // Asks the wrapper document for its owner properties with the flag set to true;
            // nothing is cached in this class.
            return Document.WrapperDocument.GetOwnerProperties(true);
        }

        /// <summary>
        /// Searches for documents whose name property matches the given name, and returns true when
        /// at least one match is a document other than this one. For example, if only this document
        /// is named "A" the result is false; if another document is also named "A" it is true.
        /// </summary>
        public bool CheckSimilarName(string name)
        {
            var propertiesModelRegistry = ObjectManager.PropertiesModelRegistry;
            // The search uses the document concept and the name property definition, and the name
            // is wrapped in a string value proxy built on the common model registry.
            PropertyConditionScope scope = propertiesModelRegistry.SearchPackageRegistry.SearchObjects(
                propertiesModelRegistry.ConceptsPackageRegistry.DocumentConcept,
                propertiesModelRegistry.PropertyDefinitionsPackageRegistry.NamePropDef, null, 1, 1,
                new Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.StringPropertyValueProxy(name, propertiesModelRegistry.CommonModelRegistry, null), false);
            try
            {
                // Any stops at the first matching document whose owner is not this document's
                // wrapper, compared by reference.
                return scope.Search<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocument>(new Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ScopeTemporaryCacheInformation()).Any(t => t.PropertyOwner != Document.WrapperDocument);
            }
            finally
            {
                // The scope is disposed through IDisposable in the finally block, so it is
                // released even when the search throws.
                if (scope != null)
                    ((IDisposable)scope).Dispose();
            }
        }
    }
}
