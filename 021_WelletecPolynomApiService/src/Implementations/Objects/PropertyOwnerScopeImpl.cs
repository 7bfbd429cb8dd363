/*
 * Wraps a property owner scope as an API data object and offers static helpers that turn an
 * ObjectType into typed views of that scope's items. Operation requests go first to the inherited
 * data object handling and then to BasePropertyOwnerScopeImpl. The enumerator and collection
 * helpers take any IPropertyOwnerScopeImpl, reading both its ObjectManager and its
 * PropertyOwnerScope. Each helper switches on ObjectType and supports its own set of types. The
 * union subclass also keeps the scope under its union interface type.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using System;
    using System.Linq;
    using Welletec.Polynom.Api.Metadata.Metas;
    using Welletec.Polynom.Api.Service.Implementations.Collections;
    using Welletec.Polynom.Api.Service.Implementations.Enumerators;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
    using IPropertyOwnerScope = Welletec.Polynom.Api.IPropertyOwnerScope;
    using IUnionPropertyOwnerScope = Welletec.Polynom.Wrapper.FullMdm.Interfaces.IUnionPropertyOwnerScope;
    using LinkedWithOptions = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.LinkedWithOptions;

    // ReSharper disable once CheckNamespace
    internal class PropertyOwnerScopeImpl : DataObjectImpl, IPropertyOwnerScopeImpl
    {
        /// <summary>
        /// The same scope object is handed to the base as the wrapped object and also kept here
        /// under its scope type, so the static helpers can reach it through IPropertyOwnerScopeImpl
        /// without casting. The constructor is protected, so instances come only from derived
        /// classes.
        /// </summary>
        protected PropertyOwnerScopeImpl(ObjectManager objectManager, ApiObjectMeta meta, IPropertyOwnerScope propertyOwnerScope, ApiObjectIdentifier scopeIdentifier) 
            : base(objectManager, meta, scopeIdentifier, propertyOwnerScope, false)
        {
            PropertyOwnerScope = propertyOwnerScope;
        }

        /// <summary>
        /// Read by CreateScopeEnumerator directly and, through its WrapperPropertyOwnerScope, by
        /// CreateScopeCollection and CreateScopeItemEnumerator.
        /// </summary>
        public IPropertyOwnerScope PropertyOwnerScope { get; }

        /// <summary>
        /// Maps the API enum to the wrapper enum of the same name value by value, for example
        /// Api.LinkedWithOptions.WithNested becomes the wrapper's WithNested. Any other value, such
        /// as an integer cast to the enum that matches neither member, throws
        /// ArgumentOutOfRangeException rather than passing through.
        /// </summary>
        public static LinkedWithOptions GetOptions(Api.LinkedWithOptions apiOptions)
        {
            switch (apiOptions)
            {
                case Api.LinkedWithOptions.None:
                    return LinkedWithOptions.None;
                case Api.LinkedWithOptions.WithNested:
                    return LinkedWithOptions.WithNested;
                default:
                    throw new ArgumentOutOfRangeException(nameof(apiOptions), apiOptions, null);
            }
        }

        /// <summary>
        /// Dispatch order matters: the base data object gets the first chance at the operation
        /// index, and scope-specific handling runs only if the base declines. The result is true as
        /// soon as one handler claims the operation, and false when neither does.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            if (BasePropertyOwnerScopeImpl.ExecuteOperation(this, operationImpl, index))
                return true;

            return false;
        }

        /// <summary>
        /// Builds an enumerator over the scope for one of nine object types, passing the API-level
        /// scope rather than the wrapper scope. TablePropertyRow and InterfaceGroupPropertyOwner
        /// are accepted by CreateScopeItemEnumerator but throw here, as does any other unlisted
        /// type.
        /// </summary>
        public static DirectEnumeratorImpl CreateScopeEnumerator(IPropertyOwnerScopeImpl scopeImpl, ObjectType objectType)
        {
            var objectManager = scopeImpl.ObjectManager;
            switch (objectType)
            {
                case ObjectType.Element:
                    return new PropertyOwnerScopeEnumeratorImpl<IElement>(scopeImpl.PropertyOwnerScope, objectManager); 
                case ObjectType.Document:
                    return new PropertyOwnerScopeEnumeratorImpl<IDocument>(scopeImpl.PropertyOwnerScope, objectManager); 
                case ObjectType.File:
                    return new PropertyOwnerScopeEnumeratorImpl<IFile>(scopeImpl.PropertyOwnerScope, objectManager); 
                case ObjectType.Group:
                    return new PropertyOwnerScopeEnumeratorImpl<IGroup>(scopeImpl.PropertyOwnerScope, objectManager); 
                case ObjectType.LinkInstance:
                    return new PropertyOwnerScopeEnumeratorImpl<ILinkInstance>(scopeImpl.PropertyOwnerScope, objectManager); 
                case ObjectType.InterfacePropertyOwner:
                    return new PropertyOwnerScopeEnumeratorImpl<IPropertyOwner>(scopeImpl.PropertyOwnerScope, objectManager); 
                case ObjectType.Viewpoint:
                    return new PropertyOwnerScopeEnumeratorImpl<IViewpoint>(scopeImpl.PropertyOwnerScope, objectManager); 
                case ObjectType.ElementFactoryTableRow:
                    return new PropertyOwnerScopeEnumeratorImpl<IElementFactoryTableRow>(scopeImpl.PropertyOwnerScope, objectManager); 
                case ObjectType.ViewpointFactoryTableRow:
                    return new PropertyOwnerScopeEnumeratorImpl<IViewpointFactoryTableRow>(scopeImpl.PropertyOwnerScope, objectManager); 
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Builds a scope collection for one of seven object types and returns only its identifier.
        /// ElementFactoryTableRow and ViewpointFactoryTableRow, which CreateScopeEnumerator
        /// accepts, throw here.
        /// </summary>
        public static ApiObjectIdentifier CreateScopeCollection(IPropertyOwnerScopeImpl scopeImpl, ObjectType objectType, ApiObjectIdentifier collectionId)
        {
            var objectManager = scopeImpl.ObjectManager;
            CollectionImpl collection;
            // A fresh cache object per call, so two collections created by separate calls never
            // share it; within one call it is passed to GetScopeItems for the chosen type.
            var scopeTemporaryCacheInformation = new ScopeTemporaryCacheInformation();
            switch (objectType)
            {
                case ObjectType.Element:
                    // GetScopeItems yields groups of items, and SelectMany flattens them into a
                    // single sequence; for example groups of 2 and 3 elements give 5 elements in
                    // group order. SelectMany is deferred, so the flattening happens when the
                    // sequence is enumerated.
                    collection = new ScopeCollectionImpl<IElement>(objectManager, objectManager.PropertiesModelRegistry, scopeImpl, new DynamicEnumerable<IElement>(scopeImpl.PropertyOwnerScope.WrapperPropertyOwnerScope.GetScopeItems<IElement>(scopeTemporaryCacheInformation).SelectMany(t => t)), collectionId); 
                    break;
                case ObjectType.Document:
                    collection = new ScopeCollectionImpl<IDocument>(objectManager, objectManager.PropertiesModelRegistry, scopeImpl, new DynamicEnumerable<IDocument>(scopeImpl.PropertyOwnerScope.WrapperPropertyOwnerScope.GetScopeItems<IDocument>(scopeTemporaryCacheInformation).SelectMany(t => t)), collectionId); 
                    break;
                case ObjectType.File:
                    collection = new ScopeCollectionImpl<IFile>(objectManager, objectManager.PropertiesModelRegistry, scopeImpl, new DynamicEnumerable<IFile>(scopeImpl.PropertyOwnerScope.WrapperPropertyOwnerScope.GetScopeItems<IFile>(scopeTemporaryCacheInformation).SelectMany(t => t)), collectionId); 
                    break;
                case ObjectType.Viewpoint:
                    collection = new ScopeCollectionImpl<IViewpoint>(objectManager, objectManager.PropertiesModelRegistry, scopeImpl, new DynamicEnumerable<IViewpoint>(scopeImpl.PropertyOwnerScope.WrapperPropertyOwnerScope.GetScopeItems<IViewpoint>(scopeTemporaryCacheInformation).SelectMany(t => t)), collectionId); 
                    break;
                case ObjectType.Group:
                    collection = new ScopeCollectionImpl<IGroup>(objectManager, objectManager.PropertiesModelRegistry, scopeImpl, new DynamicEnumerable<IGroup>(scopeImpl.PropertyOwnerScope.WrapperPropertyOwnerScope.GetScopeItems<IGroup>(scopeTemporaryCacheInformation).SelectMany(t => t)), collectionId); 
                    break;
                case ObjectType.LinkInstance:
                    collection = new ScopeCollectionImpl<ILinkInstance>(objectManager, objectManager.PropertiesModelRegistry, scopeImpl, new DynamicEnumerable<ILinkInstance>(scopeImpl.PropertyOwnerScope.WrapperPropertyOwnerScope.GetScopeItems<ILinkInstance>(scopeTemporaryCacheInformation).SelectMany(t => t)), collectionId); 
                    break;
                case ObjectType.InterfacePropertyOwner:
                    collection = new ScopeCollectionImpl<IPropertyOwner>(objectManager, objectManager.PropertiesModelRegistry, scopeImpl, new DynamicEnumerable<IPropertyOwner>(scopeImpl.PropertyOwnerScope.WrapperPropertyOwnerScope.GetScopeItems<IPropertyOwner>(scopeTemporaryCacheInformation).SelectMany(t => t)), collectionId); 
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Every branch that does not throw assigns collection, so it is definitely assigned
            // here; the collection object itself is not returned, only its Identifier.
            return collection.Identifier;
        }

        /// <summary>
        /// Builds an item enumerator over the wrapper scope, unlike CreateScopeEnumerator, which
        /// uses the API scope; the simplify flag is passed through unchanged. It accepts nine
        /// types, including TablePropertyRow and InterfaceGroupPropertyOwner, but not the two
        /// factory table row types.
        /// </summary>
        public static DirectEnumeratorImpl CreateScopeItemEnumerator(IPropertyOwnerScopeImpl scopeImpl, bool simplify, ObjectType objectType)
        {
            var objectManager = scopeImpl.ObjectManager;
            var propertyOwnerScope = scopeImpl.PropertyOwnerScope.WrapperPropertyOwnerScope;
            switch (objectType)
            {
                case ObjectType.Element:
                    return new PropertyOwnerScopeItemEnumeratorImpl<IElement>(propertyOwnerScope, simplify, objectManager); 
                case ObjectType.Document:
                    return new PropertyOwnerScopeItemEnumeratorImpl<IDocument>(propertyOwnerScope, simplify, objectManager);
                case ObjectType.File:
                    return new PropertyOwnerScopeItemEnumeratorImpl<IFile>(propertyOwnerScope, simplify, objectManager);
                case ObjectType.Group:
                    return new PropertyOwnerScopeItemEnumeratorImpl<IGroup>(propertyOwnerScope, simplify, objectManager);
                case ObjectType.LinkInstance:
                    return new PropertyOwnerScopeItemEnumeratorImpl<ILinkInstance>(propertyOwnerScope, simplify, objectManager);
                case ObjectType.InterfacePropertyOwner:
                    return new PropertyOwnerScopeItemEnumeratorImpl<IPropertyOwner>(propertyOwnerScope, simplify, objectManager);
                case ObjectType.Viewpoint:
                    return new PropertyOwnerScopeItemEnumeratorImpl<IViewpoint>(propertyOwnerScope, simplify, objectManager); 
                case ObjectType.TablePropertyRow:
                    return new PropertyOwnerScopeItemEnumeratorImpl<ITablePropertyRow>(propertyOwnerScope, simplify, objectManager);
                case ObjectType.InterfaceGroupPropertyOwner:
                    return new PropertyOwnerScopeItemEnumeratorImpl<IGroupPropertyOwner>(propertyOwnerScope, simplify, objectManager);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    // ReSharper disable once CheckNamespace
    internal class UnionPropertyOwnerScopeImpl : PropertyOwnerScopeImpl
    {
        /// <summary>
        /// Refers to the same object that the base stores as PropertyOwnerScope, typed as the union
        /// interface so union members are reachable without a cast.
        /// </summary>
        public IUnionPropertyOwnerScope UnionPropertyOwnerScope { get; }

        /// <summary>
        /// The union scope is passed up as an ordinary property owner scope, so the base operation
        /// dispatch and the static helpers work on it unchanged.
        /// </summary>
        protected UnionPropertyOwnerScopeImpl(ObjectManager objectManager, ApiObjectMeta meta, IUnionPropertyOwnerScope unionPropertyOwnerScope, ApiObjectIdentifier scopeIdentifier) 
            : base(objectManager, meta, unionPropertyOwnerScope, scopeIdentifier)
        {
            UnionPropertyOwnerScope = unionPropertyOwnerScope;
        }
    }
}
