/*
 * Adapts an in-process condition to the API as an abstract model object that also acts as a
 * property owner scope, can be deleted and has an id. Operation dispatch tries the model object
 * base first. It then matches the index against scope operations (enumeration, items, set
 * operations with another scope, linking, containment, collection) and deletion, and returns false
 * for anything else. Reads and writes cover the Enabled flag and the id, and change notifications
 * for those two names become property events. Scope-valued results are converted by the object
 * manager before being returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Welletec.Polynom.Api.DataContract;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Meta = Welletec.Polynom.Api.Metadata.Meta;
using ObjectType = Welletec.Polynom.Api.ObjectType;
namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <inheritdoc cref="IConditionImpl" />
internal abstract class ConditionImpl : ModelObjectImpl, IConditionImpl
{
    #region Constructors
    /// <summary>
    /// Конструктор для создания имплементации ICondition.
    /// </summary>
    /// <param name="objectManager">Объект-менеджер, который контролирует данную ApiСущность.</param>
    /// <param name="apiObjectMeta">Метаинформация данной ApiСущности.</param>
    /// <param name="fullMdmCondition">Внутренняя сущность ICondition.</param>
    internal ConditionImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, ICondition fullMdmCondition)
    : base(objectManager, apiObjectMeta, fullMdmCondition, true)
    {
        // The AbleToHaveId, DeleteableApiObject and PropertyOwnerScope views below all return this
        // one object; the AbleToHaveId cast throws InvalidCastException if the inner condition
        // does not implement that interface.
        Condition = fullMdmCondition;
    }
    #endregion
    #region Properties

    #region Internal
    /// <summary>
    /// Получить внутреннюю сущность ICondition.
    /// </summary>
    public ICondition Condition { get; }

    /// <inheritdoc />
    public IAbleToHaveId AbleToHaveId => (Welletec.Polynom.Api.IAbleToHaveId)Condition;

    /// <inheritdoc />
    public IDeleteableApiObject DeleteableApiObject => Condition;
    #endregion Internal
    #endregion Properties

    /// <inheritdoc />
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        if (Meta.Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT.Match(index))
        {
            // The type parameter arrives as an int, is cast to ObjectType, and is mapped to a
            // runtime type by the object manager.
            var typeT = (ObjectType)operationImpl.GetParam<int>(0);
            Type type = ObjectManager.GetTypeFromObjectType(typeT);
            // Found by reflection: the first public method named GetEnumerable on the condition's
            // runtime type is closed over the requested type and invoked with no arguments; First
            // throws InvalidOperationException if no method has that name.
            var genericMethod = Condition.GetType()
                .GetMethods()
                .First(x => x.Name == "GetEnumerable")
                .MakeGenericMethod(type);
            object? O = genericMethod.Invoke(Condition, Array.Empty<object>());
            // The result is cast to IEnumerable<IPropertyOwner> and wrapped in a scope enumerator
            // tied to the condition's wrapper; the value returned to the client is what the first
            // MoveNext call yields.
            DirectEnumeratorImpl resultEnumerator = ObjectManager.CreateScopeEnumerator(Condition.WrapperCondition,
                (IEnumerable<IPropertyOwner>)O);
            return operationImpl.ReturnResult(resultEnumerator.MoveNext());
        }

        if (Meta.Meta.IntfPropertyOwnerScope.GetPropertyOwnerScopeItemsWithTypesTBySimplify.Match(index))
        {
            var simplify = operationImpl.GetParam<bool>(0);
            // Items are requested typed as IPropertyOwner, and the simplify flag is passed through
            // as given.
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Condition.GetPropertyOwnerScopeItems<IPropertyOwner>(simplify)));
        }

        if (Meta.Meta.IntfPropertyOwnerScope.ExceptByScope.Match(index))
        {
            // Except, Intersect and Union share one pattern: a null scope is allowed and passed on
            // as null, a non-null scope is validated first, and the resulting scope is converted
            // into API data.
            var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
            scope?.EnsureValidOrNull(nameof(scope));
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Condition.Except(scope?.PropertyOwnerScope)));
        }

        if (Meta.Meta.IntfPropertyOwnerScope.IntersectByScope.Match(index))
        {
            var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
            scope?.EnsureValidOrNull(nameof(scope));
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Condition.Intersect(scope?.PropertyOwnerScope)));
        }

        if (Meta.Meta.IntfPropertyOwnerScope.UnionByScope.Match(index))
        {
            var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
            scope?.EnsureValidOrNull(nameof(scope));
            return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(Condition.Union(scope?.PropertyOwnerScope)));
        }

        if (Meta.Meta.IntfPropertyOwnerScope.LinkedWithByScopeAndOptions.Match(index))
        {
            var scope = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
            scope?.EnsureValidOrNull(nameof(scope));
            // The options arrive as an int and are cast to LinkedWithOptions with no range check
            // here.
            var options = (Welletec.Polynom.Api.LinkedWithOptions)operationImpl.GetParam<int>(1);

            return operationImpl.ReturnResult(
                ObjectManager.GetApiObjectData(Condition.LinkedWith(scope?.PropertyOwnerScope, options)));
        }

        if (Meta.Meta.IntfDeleteableApiObject.Delete.Match(index))
        {
            Condition.Delete();
            return operationImpl.ReturnVoid();
        }

        if (Meta.Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner.Match(index))
        {
            // A null property owner is allowed and reaches Contains as null; the bool result is
            // returned directly.
            var propertyOwner = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
            propertyOwner?.EnsureValidOrNull(nameof(propertyOwner));
            return operationImpl.ReturnResult(Condition.Contains(propertyOwner?.PropertyOwner));
        }

        if (Meta.Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT.Match(index))
        {
            var typeT = (ObjectType)operationImpl.GetParam<int>(0);

            // The second parameter identifies the collection for the client. The condition's items
            // are collected as any scope's (the in-process condition's ToCollection is declared
            // without its type's constraint, so it cannot be bound to the requested type).
            var apiObjectIdentifier = operationImpl.GetParam<ApiObjectIdentifier>(1);
            return operationImpl.ReturnResult(PropertyOwnerScopeImpl.CreateScopeCollection(this, typeT, apiObjectIdentifier));
        }
        return false;
    }

    /// <inheritdoc />
    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        if (Meta.Meta.Condition.Enabled.Match(index))
        {
            value = Condition.Enabled;
            return true;
        }

        // Id is matched through the shared IAbleToHaveId metadata qualified by the Condition meta,
        // while Enabled has its own entry; the same pair is used when the Id event is enqueued.
        if (Meta.Meta.IntfAbleToHaveId.Id.Match(Meta.Meta.Condition, index))
        {
            value = Condition.Id;
            return true;
        }

        return false;
    }

    /// <inheritdoc />
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;
        if (Meta.Meta.Condition.Enabled.Match(index))
        {
            bool oldValue = Condition.Enabled;
            // Unboxing throws InvalidCastException if the value is not a bool.
            bool newValue = (bool)value;
            // The inner setter runs only when the value differs, so writing the current value
            // leaves the condition untouched but is still reported as handled.
            if (oldValue != newValue)
                Condition.Enabled = newValue;
            return true;
        }

        return false;
    }

    /// <inheritdoc />
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        // The base runs first; property names other than Enabled and Id produce no extra event
        // here.
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        switch (propertyName)
        {
            case nameof(ICondition.Enabled):
                EnqueuePropertyEvent(Meta.Meta.Condition.Enabled);
                break;
            case nameof(ICondition.Id):
                EnqueuePropertyEvent(Meta.Meta.Condition, Meta.Meta.IntfAbleToHaveId.Id);
                break;
        }
    }

    #region IPropertyOwnerScope

    /// <inheritdoc />
    public IPropertyOwnerScope PropertyOwnerScope => Condition;

    #endregion
}
