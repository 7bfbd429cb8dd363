/*
 * Adapts an in-process favorites group to the API service's index-based dispatch. Each operation,
 * member collection, property read or property write arrives as a byte index and is matched
 * against metadata descriptors, after the base group class has had the first chance to handle it.
 * A matched operation unwraps its API-side parameter objects to their underlying wrappers and
 * calls the favorites group. It hands the result back through the operation object, and returned
 * objects are converted with ObjectManager.GetApiObjectData. Property-change notifications from
 * the wrapped group become queued property events keyed by the same metadata.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using System;
using System.Linq;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class FavoritesGroupImpl : BaseGroupImpl, IFavoritesGroupImpl
    {
        #region exposing underlying wrappers        

        /// <summary>
        /// The wrapped group that every dispatch branch acts on; it is assigned once in the
        /// constructor.
        /// </summary>
        public IFavoritesGroup FavoritesGroup { get; }

        public IBaseGroupOwner BaseGroupOwner => FavoritesGroup;
        
        /// <summary>
        /// Unlike the other views this one goes through an explicit cast, so an object that lacks
        /// that interface fails here at run time with InvalidCastException.
        /// </summary>
        public IDeleteableApiObject DeleteableApiObject => (Welletec.Polynom.Api.IDeleteableApiObject)FavoritesGroup;

        public IFavoritesStructureItem FavoritesStructureItem => FavoritesGroup;

        public IPropertyOwnerScope PropertyOwnerScope => FavoritesGroup;

        #endregion

        #region constructors

        /// <summary>
        /// The same wrapper object goes both to the base class and into FavoritesGroup.
        /// </summary>
        internal FavoritesGroupImpl(ObjectManager objectManager, IFavoritesGroup fullMdmFavoritesGroup) : base(objectManager, Meta.FavoritesGroup, fullMdmFavoritesGroup)
        {
            FavoritesGroup = fullMdmFavoritesGroup;
        }
        #endregion

        #region routine
                                                                      
        /// <summary>
        /// Tries the descriptors in order; the first match handles the call and returns the
        /// operation's result, and false tells the caller that no descriptor here matched the
        /// index.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Base group operations are tried first, so if the base handles an index none of the
            // branches below run for it.
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            if (Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT.Match(index))
            {
                // Parameter 0 carries an ObjectType as an int; ObjectManager maps it to the type
                // used as the generic argument below.
                var typesFromParam = operationImpl.GetParam<int>(0);
                var realType = ObjectManager.GetTypeFromObjectType(((ObjectType)typesFromParam));

                // Reflection takes the first public method named GetEnumerable on the runtime type
                // and closes it over realType, invoking it with no arguments; if no method has
                // that name, First throws InvalidOperationException.
                var enumerable = FavoritesGroup.GetType().GetMethods().First(x => x.Name == nameof(FavoritesGroup.GetEnumerable)).MakeGenericMethod(realType).Invoke(FavoritesGroup, new object[0]);

                // The reflected result must be an IEnumerable of IPropertyOwner, or this cast
                // throws InvalidCastException.
                var result = ObjectManager.CreateScopeEnumerator(FavoritesGroup.WrapperFavoritesGroup, (System.Collections.Generic.IEnumerable<global::Welletec.Polynom.Api.IPropertyOwner>)enumerable);

                // The caller gets the outcome of the first MoveNext, which is true when the scope
                // yields at least one item.
                var b = result.MoveNext();
                return operationImpl.ReturnResult(b);
            }

            if (Meta.IntfPropertyOwnerScope.GetPropertyOwnerScopeItemsWithTypesTBySimplify.Match(index))
            {
                // The simplify flag is passed straight to the wrapper.
                var simplyfy = operationImpl.GetParam<bool>(0);
                var result = FavoritesGroup.GetPropertyOwnerScopeItems<IPropertyOwner>(simplyfy);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }

            if (Meta.IntfPropertyOwnerScope.ExceptByScope.Match(index))
            {
                // A null scope is allowed and reaches the wrapper as null through the ?. operator;
                // a non-null scope is validated first and reported under the name "scope".
                var paramScope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                if (paramScope != null)
                    paramScope.EnsureValidOrNull(@"scope");

                var result = FavoritesGroup.Except(paramScope?.PropertyOwnerScope);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }

            // Uses the same null-or-validate handling of the scope parameter as ExceptByScope.
            if (Meta.IntfPropertyOwnerScope.IntersectByScope.Match(index))
            {
                var paramScope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                if (paramScope != null)
                    paramScope.EnsureValidOrNull(@"scope");

                var result = FavoritesGroup.Intersect(paramScope?.PropertyOwnerScope);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }

            // Uses the same scope handling again, this time for a union.
            if (Meta.IntfPropertyOwnerScope.UnionByScope.Match(index))
            {
                var paramScope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                if (paramScope != null)
                    paramScope.EnsureValidOrNull(@"scope");

                var result = FavoritesGroup.Union(paramScope?.PropertyOwnerScope);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }

            if (Meta.IntfPropertyOwnerScope.LinkedWithByScopeAndOptions.Match(index))
            {
                var paramProperyOwnerScope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                if (paramProperyOwnerScope != null)
                    paramProperyOwnerScope.EnsureValidOrNull(@"scope");

                // Parameter 1 is the int value of LinkedWithOptions and is cast with no range
                // check.
                var linkedWithOptionsParam = operationImpl.GetParam<int>(1);

                var result = FavoritesGroup.LinkedWith(paramProperyOwnerScope?.PropertyOwnerScope, (global::Welletec.Polynom.Api.LinkedWithOptions)linkedWithOptionsParam);

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }

            if (Meta.IntfFavoritesStructureItem.CreateFavoritesGroupByNameAndId.Match(index))
            {
                var nameParam = operationImpl.GetParam<string>(0);
                // The id is an optional Guid, and null is passed through to the wrapper.
                var idParam = operationImpl.GetParam<System.Nullable<Guid>>(1);

                var result = FavoritesGroup.CreateFavoritesGroup(nameParam, idParam);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }


            if (Meta.IntfFavoritesStructureItem.AddFavoriteByAbleToBeFavorite.Match(index))
            {
                // The item to add follows the same null-or-validate rule; the result is returned
                // as is, without GetApiObjectData.
                var ableToBeFavoriteParam = operationImpl.GetParamImpl<IAbleToBeFavoriteImpl>(0);
                if (ableToBeFavoriteParam != null)
                    ableToBeFavoriteParam.EnsureValidOrNull(@"ableToBeFavorite");

                var result = FavoritesGroup.AddFavorite(ableToBeFavoriteParam?.AbleToBeFavorite);
                return operationImpl.ReturnResult(result);
            }

            if (Meta.IntfFavoritesStructureItem.RemoveFavoriteByAbleToBeFavorite.Match(index))
            {
                // Removal mirrors AddFavorite's parameter handling.
                var ableToBeFavoriteParam = operationImpl.GetParamImpl<IAbleToBeFavoriteImpl>(0);
                if (ableToBeFavoriteParam != null)
                    ableToBeFavoriteParam.EnsureValidOrNull(@"ableToBeFavorite");

                var result = FavoritesGroup.RemoveFavorite(ableToBeFavoriteParam?.AbleToBeFavorite);
                return operationImpl.ReturnResult(result);
            }

            if (Meta.IntfFavoritesStructureItem.IsThereFavoriteHereOrBelowByAbleToBeFavorite.Match(index))
            {
                // Checks the whole subtree rather than just this group, with the same parameter
                // handling.
                var ableToBeFavoriteParam = operationImpl.GetParamImpl<IAbleToBeFavoriteImpl>(0);
                if (ableToBeFavoriteParam != null)
                    ableToBeFavoriteParam.EnsureValidOrNull(@"ableToBeFavorite");

                var result = FavoritesGroup.IsThereFavoriteHereOrBelow(ableToBeFavoriteParam?.AbleToBeFavorite);
                return operationImpl.ReturnResult(result);
            }

            if (Meta.IntfFavoritesStructureItem.RemoveFavoriteHereOrBelowByAbleToBeFavorite.Match(index))
            {
                // Removal counterpart of the subtree check above.
                var ableToBeFavoriteParam = operationImpl.GetParamImpl<IAbleToBeFavoriteImpl>(0);
                if (ableToBeFavoriteParam != null)
                    ableToBeFavoriteParam.EnsureValidOrNull(@"ableToBeFavorite");

                var result = FavoritesGroup.RemoveFavoriteHereOrBelow(ableToBeFavoriteParam?.AbleToBeFavorite);
                return operationImpl.ReturnResult(result);
            }

            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                // Delete returns nothing, so the operation completes through ReturnVoid.
                FavoritesGroup.Delete();
                return operationImpl.ReturnVoid();
            }

            if (Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner.Match(index))
            {
                // A null owner is passed on as null; a non-null owner is validated under the name
                // "propertyOwner".
                var propertyOwnerParam = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
                if (propertyOwnerParam != null)
                    propertyOwnerParam.EnsureValidOrNull(@"propertyOwner");

                var result = FavoritesGroup.Contains(propertyOwnerParam?.PropertyOwner);
                return operationImpl.ReturnResult(result);
            }

            if (Meta.FavoritesGroup.MoveToByTargetStructureItem.Match(index))
            {
                // The target is taken as a favorites structure item and unwrapped to its wrapper
                // view.
                var targetStructureItemParam = operationImpl.GetParamImpl<IFavoritesStructureItemImpl>(0);
                if (targetStructureItemParam != null)
                    targetStructureItemParam.EnsureValidOrNull(@"targetStructureItem");


                FavoritesGroup.MoveTo(targetStructureItemParam?.FavoritesStructureItem);
                return operationImpl.ReturnVoid();
            }

            if (Meta.FavoritesGroup.CanMoveToByTargetStructureItem.Match(index))
            {
                // Handles its parameter the same way as MoveTo but returns the check's result.
                var targetStructureItemParam = operationImpl.GetParamImpl<IFavoritesStructureItemImpl>(0);
                if (targetStructureItemParam != null)
                    targetStructureItemParam.EnsureValidOrNull(@"targetStructureItem");

                var result = FavoritesGroup.CanMoveTo(targetStructureItemParam?.FavoritesStructureItem);
                return operationImpl.ReturnResult(result);
            }

            if (Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT.Match(index))
            { 
                // Parameter 0 is the requested ObjectType as an int.
                var typesFromParam = operationImpl.GetParam<int>(0);
                // The scope's items are collected as any scope's (a generic ToCollection bound by reflection
                // on the in-process object fails to load, its type's constraint missing).
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(1);
                // This group serves as the scope of the collection created under collectionId.
                return operationImpl.ReturnResult(PropertyOwnerScopeImpl.CreateScopeCollection(this, (ObjectType)typesFromParam, collectionId));
            }

            // No descriptor in this class matched the index.
            return false;
        }

        /// <summary>
        /// Builds a CollectionImpl over one of the group's two member lists under the given
        /// identifier, and reports whether that collection is alive right after it is built.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;

            // Base collections are tried first; this branch covers the child groups.
            if (Meta.IntfFavoritesStructureItem.FavoritesGroups.Match(index))
            {
                var collectionImpl = new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, FavoritesGroup.FavoritesGroups, collectionId);
                return collectionImpl.IsAlive();
            }

            // This branch covers the favorites held directly by the group.
            if (Meta.IntfFavoritesStructureItem.Favorites.Match(index))
            {
                var collectionImpl = new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, FavoritesGroup.Favorites, collectionId);
                return collectionImpl.IsAlive();
            }

            return false;
        }
               
        /// <summary>
        /// Object-valued properties are converted with GetApiObjectData, while BelongsToCurrentUser
        /// is returned as the wrapper gives it.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            // Descriptors declared on an interface are matched with Meta.FavoritesGroup passed in,
            // while the class's own descriptors match on the index alone.
            if (Meta.IntfFavoritesStructureItem.BelongsToCurrentUser.Match(Meta.FavoritesGroup, index))
            {
                value = FavoritesGroup.BelongsToCurrentUser;
                return true;
            }

            if (Meta.FavoritesGroup.ParentCatalog.Match(index))
            {
                value = ObjectManager.GetApiObjectData(FavoritesGroup.ParentCatalog);
                return true;
            }

            if (Meta.FavoritesGroup.ParentGroup.Match(index))
            {
                value = ObjectManager.GetApiObjectData(FavoritesGroup.ParentGroup);
                return true;
            }
                        
            return false;
        }

        /// <summary>
        /// Beyond what the base handles, Name is the one property writable here.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.FavoritesGroup, index))
            {
                var currentValue = FavoritesGroup.Name;
                // A value that is neither null nor a string makes this cast throw
                // InvalidCastException.
                var newValue = (string)value;

                // The setter is skipped when the name is unchanged; the index still counts as
                // handled.
                if (currentValue != newValue)
                {
                    FavoritesGroup.Name = newValue;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// The base processes the change first; names not listed here trigger no extra event.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case nameof(FavoritesGroup.BelongsToCurrentUser):
                    // The interface descriptor is paired with the FavoritesGroup metadata, as in
                    // GetValue.
                    EnqueuePropertyEvent(Meta.FavoritesGroup, Meta.IntfFavoritesStructureItem.BelongsToCurrentUser);
                    break;

                case nameof(FavoritesGroup.ParentCatalog):
                    EnqueuePropertyEvent(Meta.FavoritesGroup.ParentCatalog);
                    break;

                case nameof(FavoritesGroup.ParentGroup):
                    EnqueuePropertyEvent(Meta.FavoritesGroup.ParentGroup);
                    break;
            }

        }
        #endregion
    }
}
