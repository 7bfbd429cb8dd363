/*
 * Exposes a favorites catalog from the wrapped model through the API's index-based dispatch. Each
 * operation call, collection request, property read or write, and property-change notification
 * carries a byte index. The base catalog class always gets the first chance to handle it; after
 * that, metadata entries are tried in a fixed order. Arguments are read by position, API objects
 * are validated and unwrapped to their model objects, and the model is called. Results that are
 * model objects are converted to API object data, and model property-change names are mapped to
 * queued property events.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class FavoritesCatalogImpl : BaseCatalogImpl, IFavoritesCatalogImpl
    {
        /// <summary>
        /// The same model catalog is handed to the base class and also kept here under its
        /// favorites type, so the base serves the inherited catalog members while this class calls
        /// the favorites-specific ones.
        /// </summary>
        internal FavoritesCatalogImpl(ObjectManager objectManager, IFavoritesCatalog fullMdmFavoritesCatalog) : base(objectManager, Meta.FavoritesCatalog, fullMdmFavoritesCatalog)
        {
            FavoritesCatalog = fullMdmFavoritesCatalog;
        }

        public IFavoritesCatalog FavoritesCatalog { get; }
        /// <summary>
        /// These two properties return the stored catalog unchanged, typed as the group-owner and
        /// structure-item interfaces.
        /// </summary>
        public IBaseGroupOwner BaseGroupOwner => FavoritesCatalog;
        public IFavoritesStructureItem FavoritesStructureItem => FavoritesCatalog;

        /// <summary>
        /// Base-first, then first match wins among the checks below; returns false only when
        /// neither the base nor any check here claims the index.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            if (Meta.IntfPropertyOwnerScope.ExceptByScope.Match(index))
            {
                var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                // A null argument is accepted: the null-conditional skips validation and null is
                // passed to the model as the scope.
                scope?.EnsureValidOrNull(nameof(scope));

                // The model returns a new scope, which the object manager turns into API object
                // data before it is returned, as in the other set operations below.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(FavoritesCatalog.Except(scope?.PropertyOwnerScope)));
            }

            if (Meta.IntfPropertyOwnerScope.IntersectByScope.Match(index))
            {
                var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scope?.EnsureValidOrNull(nameof(scope));

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(FavoritesCatalog.Intersect(scope?.PropertyOwnerScope)));
            }

            if (Meta.IntfPropertyOwnerScope.UnionByScope.Match(index))
            {
                var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scope?.EnsureValidOrNull(nameof(scope));

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(FavoritesCatalog.Union(scope?.PropertyOwnerScope)));
            }

            if (Meta.IntfPropertyOwnerScope.LinkedWithByScopeAndOptions.Match(index))
            {
                var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scope?.EnsureValidOrNull(nameof(scope));

                // Options arrive as a plain int and are cast to LinkedWithOptions; the cast
                // accepts any int, defined member or not.
                var options = operationImpl.GetParam<int>(1);

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(FavoritesCatalog.LinkedWith(scope?.PropertyOwnerScope, (LinkedWithOptions)options)));
            }

            if (Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT.Match(index))
            {
                var entityType = operationImpl.GetParam<int>(0);

                // The int is cast to ObjectType and mapped by the object manager to a runtime
                // type, which becomes the generic argument below.
                var type = ObjectManager.GetTypeFromObjectType((ObjectType)entityType);

                // GetEnumerable is generic, so it is looked up by name on the catalog's runtime
                // type and closed over the resolved type; First throws if no method has that name,
                // and the call takes no arguments.
                var enumerable = FavoritesCatalog.GetType().GetMethods().First(x => x.Name == "GetEnumerable").MakeGenericMethod(type).Invoke(FavoritesCatalog, new object[] { });

                // The cast to IEnumerable<IPropertyOwner> only holds if the resolved type is a
                // property owner type; the enumerator is bound to the wrapper-level catalog.
                var result = ObjectManager.CreateScopeEnumerator(FavoritesCatalog.WrapperFavoritesCatalog, (IEnumerable<IPropertyOwner>)enumerable);

                // What is returned is the bool from the first MoveNext call, which is true when
                // the sequence yields at least one item, not the items themselves.
                return operationImpl.ReturnResult(result.MoveNext());
            }

            if (Meta.IntfPropertyOwnerScope.GetPropertyOwnerScopeItemsWithTypesTBySimplify.Match(index))
            {
                var simplifyToActualLinkedScopes = operationImpl.GetParam<bool>(0);

                // The generic argument is fixed to IPropertyOwner, so items are not filtered by a
                // narrower owner type; the bool argument is passed through unchanged.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(FavoritesCatalog.GetPropertyOwnerScopeItems<IPropertyOwner>(simplifyToActualLinkedScopes)));
            }

            if (Meta.IntfFavoritesStructureItem.AddFavoriteByAbleToBeFavorite.Match(index))
            {
                var ableToBeFavorite = operationImpl.GetParamImpl<IAbleToBeFavoriteImpl>(0);
                ableToBeFavorite?.EnsureValidOrNull(nameof(ableToBeFavorite));

                // The model's result is returned as is, without the API object conversion used for
                // scopes; the three favorite branches below follow the same pattern.
                return operationImpl.ReturnResult(FavoritesCatalog.AddFavorite(ableToBeFavorite?.AbleToBeFavorite));
            }

            if (Meta.IntfFavoritesStructureItem.RemoveFavoriteByAbleToBeFavorite.Match(index))
            {
                var ableToBeFavorite = operationImpl.GetParamImpl<IAbleToBeFavoriteImpl>(0);
                ableToBeFavorite?.EnsureValidOrNull(nameof(ableToBeFavorite));

                return operationImpl.ReturnResult(FavoritesCatalog.RemoveFavorite(ableToBeFavorite?.AbleToBeFavorite));
            }

            if (Meta.IntfFavoritesStructureItem.IsThereFavoriteHereOrBelowByAbleToBeFavorite.Match(index))
            {
                var ableToBeFavorite = operationImpl.GetParamImpl<IAbleToBeFavoriteImpl>(0);
                ableToBeFavorite?.EnsureValidOrNull(nameof(ableToBeFavorite));

                return operationImpl.ReturnResult(FavoritesCatalog.IsThereFavoriteHereOrBelow(ableToBeFavorite?.AbleToBeFavorite));
            }

            if (Meta.IntfFavoritesStructureItem.RemoveFavoriteHereOrBelowByAbleToBeFavorite.Match(index))
            {
                var ableToBeFavorite = operationImpl.GetParamImpl<IAbleToBeFavoriteImpl>(0);
                ableToBeFavorite?.EnsureValidOrNull(nameof(ableToBeFavorite));

                return operationImpl.ReturnResult(FavoritesCatalog.RemoveFavoriteHereOrBelow(ableToBeFavorite?.AbleToBeFavorite));
            }

            if (Meta.IntfFavoritesStructureItem.CreateFavoritesGroupByNameAndId.Match(index))
            {
                var name = operationImpl.GetParam<string>(0);

                // The id is a nullable Guid, so a missing id reaches the model as null.
                var psId = operationImpl.GetParam<Guid?>(1);

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(FavoritesCatalog.CreateFavoritesGroup(name, psId)));
            }

            if (Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner.Match(index))
            {
                var propertyOwner = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
                propertyOwner?.EnsureValidOrNull(nameof(propertyOwner));

                return operationImpl.ReturnResult(FavoritesCatalog.Contains(propertyOwner?.PropertyOwner));
            }

            if (Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT.Match(index))
            {
                var entityType = operationImpl.GetParam<int>(0);
                // The scope's items are collected as any scope's (a generic ToCollection bound by reflection
                // on the in-process object fails to load, its type's constraint missing).
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(1);
                return operationImpl.ReturnResult(PropertyOwnerScopeImpl.CreateScopeCollection(this, (ObjectType)entityType, collectionId));
            }

            // Neither the base nor any entry here matched the index.
            return false;
        }

        /// <summary>
        /// Same base-first order as ExecuteOperation; each match wraps the model's collection in a
        /// CollectionImpl registered under the caller's collection id, and the result is whether
        /// that wrapper is alive.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            if (Meta.IntfFavoritesStructureItem.FavoritesGroups.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, FavoritesCatalog.FavoritesGroups, collectionId).IsAlive();
            }

            if (Meta.IntfFavoritesStructureItem.Favorites.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, FavoritesCatalog.Favorites, collectionId).IsAlive();
            }

            return false;
        }

        /// <summary>
        /// A value is produced only for the two catalog properties below; anything else is left to
        /// the base and otherwise reports false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.FavoritesCatalog.UserOptions.Match(index))
            {
                // UserOptions is a model object, so it is converted to API object data; the
                // ownership flag below is returned directly.
                value = ObjectManager.GetApiObjectData(FavoritesCatalog.UserOptions);
                return true;
            }

            // The interface entry is matched with the catalog's metadata as context, via the
            // two-argument Match.
            if (Meta.IntfFavoritesStructureItem
                .BelongsToCurrentUser.Match(Meta.FavoritesCatalog, index))
            {
                value = FavoritesCatalog.BelongsToCurrentUser;
                return true;
            }

            return false;
        }

        /// <summary>
        /// No writable properties are added here; a write succeeds only if the base class accepts
        /// it.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }
            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // The base handles its own property names first, so events for inherited properties
            // are queued before the catalog-specific ones.
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Model property names are matched as literal strings; any other name queues nothing
            // here.
            switch (propertyName)
            {
                case "UserOptions":
                    EnqueuePropertyEvent(Meta.FavoritesCatalog.UserOptions);
                    break;
                case "BelongsToCurrentUser":
                    // The interface member is queued with the catalog's metadata as context,
                    // mirroring the lookup in GetValue.
                    EnqueuePropertyEvent(Meta.FavoritesCatalog, Meta.IntfFavoritesStructureItem.BelongsToCurrentUser);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the same stored catalog, typed as a property owner scope.
        /// </summary>
        public IPropertyOwnerScope PropertyOwnerScope => FavoritesCatalog;
    }
}
