/*
 * Adapts a document group from the underlying model to the API's index-driven member dispatch.
 * Each entry point asks the base class first, then tests the incoming member index against
 * metadata descriptors in a fixed order and forwards the first match to the wrapped
 * IDocumentGroup. Parameters are read by position from the operation object, and API-side wrappers
 * are unwrapped to their model objects, with null passed through as null. Model results are
 * converted back with ObjectManager.GetApiObjectData before they are returned. Member collections
 * are built as CollectionImpl instances over the group's model collections, and model change
 * notifications for the two parent properties are re-queued as API property events.
 */
#region fm.generated: do not delete it!
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.DataContract;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    ///<summary>
    ///Defines implementation for DocumentGroup
    ///</summary>
    internal class DocumentGroupImpl : MultiGroupImpl, IDocumentGroupImpl
    {
        /// <summary>
        /// The model object behind this wrapper. The constructor passes the same instance to the
        /// base class, and the interface views below return it, so every view reads and writes one
        /// object.
        /// </summary>
        public IDocumentGroup DocumentGroup { get; }

        internal DocumentGroupImpl(ObjectManager objectManager, IDocumentGroup fullMdmDocumentGroup) : base(
            objectManager, Meta.DocumentGroup, fullMdmDocumentGroup)
        {
            DocumentGroup = fullMdmDocumentGroup;
        }

        #region ISandardInterfaceImplementations

        /// <summary>
        /// These views need no conversion because IDocumentGroup is assignable to each of these
        /// interfaces; each returns DocumentGroup itself.
        /// </summary>
        public IBaseGroupOwner BaseGroupOwner => DocumentGroup;

        public IDocumentGroupOwner DocumentGroupOwner => DocumentGroup;

        public IStructureItem StructureItem => DocumentGroup;

        #endregion 

        /// <summary>
        /// Returns true once a result or void has been handed to operationImpl, and false when
        /// neither the base class nor any descriptor here matches the index. Because the base is
        /// asked first, a base match for the same index shadows the branches below.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            //Execute last from inheritors to preloads
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            //Override ancestor implementation or add new one
            if (Meta.DocumentGroup.CanAddDocumentByDocument.Match(index))
            {
                var paramDocument = operationImpl.GetParamImpl<DocumentImpl>(0);
                // The null-conditional on the next line turns a missing document into a null
                // argument for the model, so the model call decides what a null document means.
                paramDocument.EnsureValidOrNull("documentImpl");
                var result = DocumentGroup.CanAddDocument(paramDocument?.Document);
                return operationImpl.ReturnResult(result);
            }
            if (Meta.DocumentGroup.RemoveDocumentByDocument.Match(index))
            {
                var paramDocument = operationImpl.GetParamImpl<DocumentImpl>(0);
                paramDocument.EnsureValidOrNull("documentImpl");
                var result = DocumentGroup.RemoveDocument(paramDocument?.Document);
                return operationImpl.ReturnResult(result);
            }
            if (Meta.DocumentGroup.CopyToByGroupOwnerAndNameOfTheCopyAndOptions.Match(index))
            {
                var paramGroupOwner = operationImpl.GetParamImpl<IDocumentGroupOwnerImpl>(0);
                paramGroupOwner?.EnsureValidOrNull("groupOwner");
                var paramNameOfTheCopy = operationImpl.GetParam<string>(1);
                // The options arrive as an int and are cast to the enum. C# enum casts do not
                // check the value, so a number with no named member still reaches CopyTo
                // unchanged.
                var paramOptions = (ClassificationCopyingOptions)operationImpl.GetParam<int>(2);
                // A null group owner is forwarded as null rather than rejected here.
                var result = DocumentGroup.CopyTo(paramGroupOwner != null ? paramGroupOwner.DocumentGroupOwner : null,
                    paramNameOfTheCopy, paramOptions);
                // The copy is a model object, so it is converted to API object data before being
                // returned, unlike the plain bool results of the Can* checks.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            if (Meta.DocumentGroup.CanMoveToByGroupOwner.Match(index))
            {
                var paramGroupOwner = operationImpl.GetParamImpl<IDocumentGroupOwnerImpl>(0);
                paramGroupOwner?.EnsureValidOrNull("groupOwner");
                var result = DocumentGroup.CanMoveTo(paramGroupOwner != null ? paramGroupOwner.DocumentGroupOwner : null);
                return operationImpl.ReturnResult(result);
            }
            if (Meta.DocumentGroup.MoveToByGroupOwner.Match(index))
            {
                var paramGroupOwner = operationImpl.GetParamImpl<IDocumentGroupOwnerImpl>(0);
                paramGroupOwner?.EnsureValidOrNull("groupOwner");
                DocumentGroup.MoveTo(paramGroupOwner != null ? paramGroupOwner.DocumentGroupOwner : null);
                return operationImpl.ReturnVoid();
            }

            //Add new implementation
            if (Meta.DocumentGroup.CreateDocumentByNameAndDescriptionAndDesignationAndCreationDateAndIdAndStorageTypeAndProtection
                .Match(index))
            {
                var nameParam = operationImpl.GetParam<string>(0);
                var descriptionParam = operationImpl.GetParam<string>(1);
                var designationParam = operationImpl.GetParam<string>(2);
                var creationDateParam = operationImpl.GetParam<DateTime?>(3);
                var idParam = operationImpl.GetParam<Guid?>(4);
                // Storage type and protection are sent as single bytes and cast to their enums.
                // For example, a 0 becomes whichever member of each enum has the value 0.
                var storageTypeParam = operationImpl.GetParam<byte>(5);
                var protectionParam = operationImpl.GetParam<byte>(6);
                var result = DocumentGroup.CreateDocument(nameParam, descriptionParam, designationParam,
                    creationDateParam, idParam, (ObjectStorageType)storageTypeParam, (Protection)protectionParam);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            if (Meta.DocumentGroup.CreateDocumentGroupByNameAndIsEntryAndIconCodeAndIdAndStorageType.Match(index))
            {
                var nameParam = operationImpl.GetParam<string>(0);
                var isEntryParam = operationImpl.GetParam<bool?>(1);
                var iconCodeParam = operationImpl.GetParam<int?>(2);
                var idParam = operationImpl.GetParam<Guid?>(3);
                var storageTypeParam = operationImpl.GetParam<byte>(4);
                var result = DocumentGroup.CreateDocumentGroup(nameParam, isEntryParam, iconCodeParam, idParam,
                    (ObjectStorageType)storageTypeParam);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            if (Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT.Match(index))
            {
                var typeParam = operationImpl.GetParam<int>(0);
                var type = ObjectManager.GetTypeFromObjectType((ObjectType)typeParam);
                // Uses reflection: the first public method named GetEnumerable on the runtime type
                // of DocumentGroup is closed over the type mapped from the object type code and
                // invoked with no arguments. First throws InvalidOperationException if no method
                // has that name. If there are overloads, the one picked depends on reflection
                // order.
                var result = DocumentGroup.GetType().GetMethods().First(x => x.Name == "GetEnumerable").MakeGenericMethod(type).Invoke(DocumentGroup, new object[]{ });
                // The invoked result is cast to IEnumerable<IPropertyOwner>, so the mapped type
                // must yield property owners or the cast throws. The only value returned is the
                // bool from the first MoveNext call, not any items.
                var iterator = ObjectManager.CreateScopeEnumerator(DocumentGroup.WrapperDocumentGroup, (IEnumerable<IPropertyOwner>)result);
                return operationImpl.ReturnResult(iterator.MoveNext());
            }
            if (Meta.IntfPropertyOwnerScope.GetPropertyOwnerScopeItemsWithTypesTBySimplify.Match(index))
            {
                var simplifyParam = operationImpl.GetParam<bool>(0);
                // The type argument is fixed to IPropertyOwner. Only the simplify flag comes from
                // the caller.
                var result = DocumentGroup.GetPropertyOwnerScopeItems<IPropertyOwner>(simplifyParam);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            if (Meta.IntfPropertyOwnerScope.ExceptByScope.Match(index))
            {
                var scopeParam = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scopeParam?.EnsureValidOrNull("scope");
                // The argument scope is unwrapped to its model scope, and the set operation runs
                // in the model. The resulting scope is converted for the API.
                var result = DocumentGroup.Except(scopeParam != null ? scopeParam.PropertyOwnerScope : null);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            if (Meta.IntfPropertyOwnerScope.IntersectByScope.Match(index))
            {
                var scopeParam = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scopeParam?.EnsureValidOrNull("scope");
                var result = DocumentGroup.Intersect(scopeParam != null ? scopeParam.PropertyOwnerScope : null);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            if (Meta.IntfPropertyOwnerScope.UnionByScope.Match(index))
            {
                var scopeParam = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scopeParam?.EnsureValidOrNull("scope");
                var result = DocumentGroup.Union(scopeParam != null ? scopeParam.PropertyOwnerScope : null);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            if (Meta.IntfPropertyOwnerScope.LinkedWithByScopeAndOptions.Match(index))
            {
                var scopeParam = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scopeParam?.EnsureValidOrNull("scope");
                var optionsParam = operationImpl.GetParam<int>(1);
                // The link options arrive as an int and are cast unchecked to LinkedWithOptions.
                var result = DocumentGroup.LinkedWith(scopeParam != null ? scopeParam.PropertyOwnerScope : null, (LinkedWithOptions)optionsParam);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            if (Meta.DocumentGroup.AddDocumentByDocument.Match(index))
            {
                var paramDocument = operationImpl.GetParamImpl<DocumentImpl>(0);
                paramDocument.EnsureValidOrNull("documentImpl");
                var result = DocumentGroup.AddDocument(paramDocument?.Document);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            if (Meta.DocumentGroup.AddDocumentByDocumentAndMultiCatalogedItemId.Match(index))
            {
                var paramDocument = operationImpl.GetParamImpl<DocumentImpl>(0);
                paramDocument.EnsureValidOrNull("documentImpl");
                // The item id is read as a non-nullable Guid, unlike the nullable ids of the
                // create operations above.
                var itemId = operationImpl.GetParam<Guid>(1);
                var result = DocumentGroup.AddDocument(paramDocument?.Document, itemId);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }
            if (Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner.Match(index))
            {
                var paramPropertyOwner = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
                paramPropertyOwner?.EnsureValidOrNull("propertyOwner");
                // Returns the model's bool directly, and a null owner is forwarded as null.
                var result = DocumentGroup.Contains(paramPropertyOwner != null ? paramPropertyOwner.PropertyOwner : null);
                return operationImpl.ReturnResult(result);
            }
            if (Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT.Match(index))
            {
                var adapteeTypeParam = operationImpl.GetParam<int>(0);
                // The scope's items are collected as any scope's (a generic ToCollection bound by reflection
                // on the in-process object fails to load, its type's constraint missing).
                var collectionIdParam = operationImpl.GetParam<ApiObjectIdentifier>(1);
                return operationImpl.ReturnResult(PropertyOwnerScopeImpl.CreateScopeCollection(this, (ObjectType)adapteeTypeParam, collectionIdParam));
            }
            return false;
        }

        /// <summary>
        /// Builds the requested member collection under the caller-supplied collectionId. The
        /// result reported is whether the new CollectionImpl is alive, not whether it holds items.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }


            if (Meta.IntfDocumentGroupOwner.DocumentGroups.Match(index))
            {
                // The collection receives this wrapper as its owner along with the properties
                // model registry, so items it exposes are tied back to this group.
                var collection = new CollectionImpl(this.ObjectManager, 
                    this.ObjectManager.PropertiesModelRegistry, this, DocumentGroup.DocumentGroups, collectionId);
                return collection.IsAlive();
            }
            if (Meta.DocumentGroup.Documents.Match(index))
            {
                var collection = new CollectionImpl(this.ObjectManager, 
                    this.ObjectManager.PropertiesModelRegistry, this, this.DocumentGroup.Documents, collectionId);
                return collection.IsAlive();
            }

            return false;
        }

        /// <summary>
        /// Resolves read-only parent references. Each value is a model object converted to API
        /// object data, so a parent is never returned as a raw model object.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                //Execute last from inheritors to preloads
                return true;
            }

            
            //Override ancestor implementation or add new one
            if (Meta.DocumentGroup.ParentGroup.Match(index))
            {
                value = ObjectManager.GetApiObjectData(DocumentGroup.ParentGroup);
                return true;
            }
            if (Meta.DocumentGroup.ParentCatalog.Match(index))
            {
                value = ObjectManager.GetApiObjectData(DocumentGroup.ParentCatalog);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles writes by member index after the base class declines. Name is matched against
        /// the DocumentGroup metadata because the member is declared on a shared interface
        /// descriptor.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                //Execute last from inheritors to preloads
                return true;
            }

            //Override ancestor implementation or add new one
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.DocumentGroup, index))
            {
                var oldValue = DocumentGroup.Name;
                // A non-string value makes this cast throw InvalidCastException, while null casts
                // to a null string and can be assigned.
                var setValue = (string)value;
                // String != compares contents ordinally, so an identical name skips the model
                // write. True is still returned because the property was handled.
                if (oldValue != setValue)
                {
                    DocumentGroup.Name = setValue;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// The base handler runs first for inherited properties. Afterwards, only these two model
        /// property names are mapped to API events, and the names must match the model's strings
        /// exactly. Any other name is left to the base handling.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(Welletec.Polynom.Common.Subscriptions.IPublisher publisher,
            string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case "ParentGroup":
                    EnqueuePropertyEvent(Meta.DocumentGroup.ParentGroup);
                    break;
                case "ParentCatalog":
                    EnqueuePropertyEvent(Meta.DocumentGroup.ParentCatalog);
                    break;
            }
        }

        /// <summary>
        /// Same base-first dispatch as ExecuteOperation, used for members that are implemented by
        /// hand rather than by direct forwarding.
        /// </summary>
        public override bool ExecuteOperationManualRealization(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            //Execute last from inheritors to preloads
            if (base.ExecuteOperationManualRealization(operationImpl, index))
            {
                return true;
            }

            //Override ancestor implementation or add new one
            if (Meta.DocumentGroup.Statistic.Match(index))
            {
                var statistic = DocumentGroup.Statistic;
                // Each statistic entry is converted separately, and ToArray materializes them
                // once. An empty statistic yields an empty array.
                var result = statistic.Select(t => ObjectManager.GetApiObjectData(t)).ToArray();
                return operationImpl.ReturnResult(result);
            }

            return false;
        }

        /// <summary>
        /// Exposes the group as a property owner scope, so scope operations on other objects can
        /// accept this wrapper and reach the same model instance.
        /// </summary>
        public IPropertyOwnerScope PropertyOwnerScope => DocumentGroup;
    }
}
#endregion
