using System;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>
    /// Реализация объекта бизнес-логики «Связь».
    /// </summary>
    internal class LinkImpl : ModelObjectImpl, ILinkImpl
    {
        /// <summary>
        /// Adapter for a link record; the same wrapped object also serves as the nameable entity
        /// and the property-owner scope exposed below.
        /// </summary>
        internal LinkImpl(ObjectManager objectManager, ILink fullMdmLink)
            : base(objectManager, Meta.Link, fullMdmLink, true)
        {
            Link = fullMdmLink;
        }

        /// <summary>
        /// Получить ту же сущность из Polynom.
        /// </summary>
        public ILink Link { get; }

        /// <summary>
        /// Получить сущность из Polynom в виде экземпляра интерфейса объекта бизнес-логики «Способное иметь имя».
        /// </summary>
        public IAbleToHaveName AbleToHaveName => Link;

        /// <summary>
        /// Получить сущность из Polynom в виде экземпляра интерфейса объекта бизнес-логики «Область владельцев свойств».
        /// </summary>
        public IPropertyOwnerScope PropertyOwnerScope => Link;

        /// <summary>
        /// Выполнить операцию.
        /// </summary>
        /// <param name="operationImpl">Реализация операции сервиса.</param>
        /// <param name="index">Номер операции в рамках типа, к которому она принадлежит. Назначается генератором.</param>
        /// <returns>true, если операция выполнена.</returns>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Operation indexes are checked against the base first; each branch returns the result
            // from ReturnResult rather than true directly.
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            if (Meta.Link.GetLinkInstanceByLinkable.Match(index))
            {
                // Parameters may be null; EnsureValidOrNull only checks an object that is present,
                // and a null is passed on to the model as is.
                var linkable = operationImpl.GetParamImpl<ILinkableImpl>(0);
                linkable?.EnsureValidOrNull(nameof(linkable));

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Link.GetLinkInstance(linkable?.Linkable)));
            }
            if (Meta.IntfPropertyOwnerScope.ExceptByScope.Match(index))
            {
                var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scope?.EnsureValidOrNull(nameof(scope));

                // The explicit cast to IPropertyOwnerScope selects the scope set operation, so a
                // same-named member on the link type is not picked instead.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(((IPropertyOwnerScope)Link).Except(scope?.PropertyOwnerScope)));
            }
            if (Meta.IntfPropertyOwnerScope.IntersectByScope.Match(index))
            {
                var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scope?.EnsureValidOrNull(nameof(scope));

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Link.Intersect(scope?.PropertyOwnerScope)));
            }
            if (Meta.IntfPropertyOwnerScope.UnionByScope.Match(index))
            {
                var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scope?.EnsureValidOrNull(nameof(scope));

                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Link.Union(scope?.PropertyOwnerScope)));
            }
            if (Meta.IntfPropertyOwnerScope.LinkedWithByScopeAndOptions.Match(index))
            {
                var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                scope?.EnsureValidOrNull(nameof(scope));

                int options = operationImpl.GetParam<int>(1);
                // Options arrive as a plain int and are cast to the wrapper enum without range
                // checking, so an undefined value reaches LinkedWith unchanged.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(((IPropertyOwnerScope)Link).LinkedWith(scope?.PropertyOwnerScope, (Welletec.Polynom.Api.LinkedWithOptions)options)));
            }
            if (Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT.Match(index))
            {
                // The generic element type comes from the client's object-type code, so the
                // generic method must be closed at run time by reflection.
                int objType = operationImpl.GetParam<int>(0);
                Type type = ObjectManager.GetTypeFromObjectType((ObjectType)objType);
                // First picks the first public method named GetEnumerable; if an overload with
                // that name is added, which one is chosen depends on reflection order.
                object items = Link.GetType().GetMethods().First(x => x.Name == nameof(IPropertyOwnerScope.GetEnumerable)).MakeGenericMethod([type]).Invoke(Link, []);
                var result = ObjectManager.CreateScopeEnumerator(Link.WrapperLink, (System.Collections.Generic.IEnumerable<IPropertyOwner>)items);
                // The scope enumerator is advanced once and the MoveNext result is returned; later
                // items are read through the enumerator, not this call.
                return operationImpl.ReturnResult(result.MoveNext());
            }
            if (Meta.IntfPropertyOwnerScope.GetPropertyOwnerScopeItemsWithTypesTBySimplify.Match(index))
            {
                bool simplify = operationImpl.GetParam<bool>(0);
                // Items are requested as the base IPropertyOwner type, unlike the typed enumerable
                // and collection operations.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Link.GetPropertyOwnerScopeItems<IPropertyOwner>(simplify)));
            }
            if (Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner.Match(index))
            {
                var propertyOwner = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
                propertyOwner?.EnsureValidOrNull(nameof(propertyOwner));

                return operationImpl.ReturnResult(Link.Contains(propertyOwner?.PropertyOwner));
            }
            if (Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT.Match(index))
            {
                int objType = operationImpl.GetParam<int>(0);
                // The scope's items are collected as any scope's (a generic ToCollection bound by reflection
                // on the in-process object fails to load, its type's constraint missing).
                var by = operationImpl.GetParam<ApiObjectIdentifier>(1);
                return operationImpl.ReturnResult(PropertyOwnerScopeImpl.CreateScopeCollection(this, (ObjectType)objType, by));
            }
            return false;
        }

        /// <summary>
        /// Получить коллекцию объектов внутри Api.
        /// </summary>
        /// <param name="operationImpl">Реализация операции сервиса.</param>
        /// <param name="index">Номер члена объекта в рамках типа, к которому он принадлежит. Назначается генератором.</param>
        /// <param name="collectionId">Идентификатор коллекции.</param>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            // Builds a live collection bound to this object; the returned IsAlive tells whether it
            // was registered under collectionId.
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;

            if (Meta.Link.LinkedItems.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Link.LinkedItems, collectionId).IsAlive();
            if (Meta.Link.LinkedInstances.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, Link.LinkedInstances, collectionId).IsAlive();

            return false;
        }

        /// <summary>
        /// Получить значение члена объекта по его номеру member.Id из Api.
        /// </summary>
        /// <param name="index">Номер члена объекта в рамках типа, к которому он принадлежит. Назначается генератором.</param>
        /// <param name="value">Значение члена объекта.</param>
        /// <returns>true, если удалось получить значение.</returns>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            // Name belongs to the nameable interface, so the match is made in the context of the
            // Link type rather than by a Link-only index.
            if (Meta.IntfAbleToHaveName.Name.Match(Meta.Link, index))
            {
                value = Link.Name;
                return true;
            }
            if (Meta.Link.LinkDefinitionEnd.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Link.LinkDefinitionEnd);
                return true;
            }
            if (Meta.Link.SourceLinkedItem.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Link.SourceLinkedItem);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Установить значение члена объекта по его номеру member.Id из Api.
        /// </summary>
        /// <param name="index">Номер члена объекта в рамках типа, к которому он принадлежит. Назначается генератором.</param>
        /// <param name="value">Значение члена объекта.</param>
        /// <returns>true, если удалось установить значение.</returns>
        protected override bool SetValue(byte index, object value)
        {
            // Link has no writable members of its own; every set is either handled by the base or
            // rejected.
            if (base.SetValue(index, value))
                return true;

            return false;
        }

        /// <summary>
        /// Interface-level properties such as Name are enqueued with the owning type so clients can
        /// resolve the member index.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case "Name":
                    EnqueuePropertyEvent(Meta.Link, Meta.IntfAbleToHaveName.Name);
                    break;
                case "LinkDefinitionEnd":
                    EnqueuePropertyEvent(Meta.Link.LinkDefinitionEnd);
                    break;
                case "SourceLinkedItem":
                    EnqueuePropertyEvent(Meta.Link.SourceLinkedItem);
                    break;
            }
        }
    }
}
