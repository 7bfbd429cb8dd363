/*
 * Static dispatcher that turns numbered property-owner operations into calls on the owner's model
 * object and converts the results into API data. ExecuteOperation compares the incoming index
 * against each operation's metadata in turn, reads typed parameters from the operation by
 * position, validates contract and definition arguments, and hands the result to ReturnResult or
 * ReturnVoid. Contract realization, derealization and formula evaluation can be routed through a
 * PropertyOwnerLogger, which receives the wrapper views of the owner and contract. Formula
 * evaluation gathers the owner's formula properties and evaluates each one that passes the access,
 * liveness and write-access checks.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Internal.EventLog;
using System;
using System.Linq;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using IPropertyOwner = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner;
    /// <summary>
    /// Holds no state; every member works only on the owner and operation objects passed in.
    /// </summary>
    static internal class PropertyOwnerImpl
    {
        #region Операции

        /// <summary>
        /// Asks the owner for its default property collection under collectionId and returns,
        /// through the operation, whether that collection is alive rather than the collection
        /// itself.
        /// </summary>
        public static bool GetDefaultProperties(
              IPropertyOwnerImpl ownerImpl
            , SyncOverAsyncOperationImpl operationImpl
            , ApiObjectIdentifier collectionId
        )
        {
            var propertyCollectionImpl = ownerImpl.GetDefaultOwnerProperties(collectionId);
            return operationImpl.ReturnResult(propertyCollectionImpl.IsAlive());
        }

        /// <summary>
        /// Tries the operations one after another; the first metadata entry that matches index
        /// handles the call and returns what ReturnResult or ReturnVoid returns. The logger may be
        /// null, in which case realization, derealization and evaluation call the owner directly.
        /// </summary>
        public static bool ExecuteOperation(
            IPropertyOwnerImpl ownerImpl,
            SyncOverAsyncOperationImpl operationImpl,
            byte index,
            PropertyOwnerLogger logger
        )
        {
            if (Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions.Match(index))
            {
                // Parameters are read by position: 0 is the base group, 1 the collection options,
                // 2 the collection identifier; the object manager is passed as the protection
                // callback.
                var baseGroupImpl = operationImpl.GetParamImpl<BaseGroupImpl>(0);
                var options = operationImpl.GetParam<PropertyCollectionOptions>(1);
                var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(2);
                return operationImpl.ReturnResult(GetProperties(ownerImpl, baseGroupImpl, options, ownerImpl.ObjectManager, collectionId));
            }
            if (Meta.IntfPropertyOwner.RealizeContractByContract.Match(index))
            {
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                contractImpl.EnsureValid("Контракт");

                var propertyOwner = ownerImpl.PropertyOwner;
                var contract = contractImpl.Contract;
                // With a logger, the realization runs inside LogRealizingOwnContract, which gets
                // the wrapper views of owner and contract and a lambda to call on them; the cast
                // to object gives both branches of the conditional one type.
                var realizedContract = logger != null
                    ? (object)logger.LogRealizingOwnContract((processingPropertyOwner, processingContract) => processingPropertyOwner.RealizeContract(processingContract), propertyOwner.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner>(), contract.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract>())
                    : propertyOwner.RealizeContract(contract);

                // Whatever the realization returned is converted to API object data before it is
                // sent back.
                return operationImpl.ReturnResult(ownerImpl.ObjectManager.GetApiObjectData(realizedContract));
            }
            if (Meta.IntfPropertyOwner.DerealizeContractByContract.Match(index))
            {
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                contractImpl.EnsureValid("Контракт");

                var propertyOwner = ownerImpl.PropertyOwner;
                var contract = contractImpl.Contract;
                // Same routing as realization: through LogDerealizingOwnContract when a logger is
                // given, directly on the owner otherwise; this result is returned as is, without
                // conversion.
                var result = logger != null
                    ? logger.LogDerealizingOwnContract((processingPropertyOwner, processingContract) => processingPropertyOwner.DerealizeContract(processingContract), propertyOwner.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner>(), contract.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContract>())
                    : propertyOwner.DerealizeContract(contract);

                return operationImpl.ReturnResult(result);
            }
            if (Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition.Match(index))
            {
                var propDefImpl = operationImpl.GetParamImpl<PropertyDefinitionImpl>(0);
                propDefImpl.EnsureValid("Свойство");
                return operationImpl.ReturnResult(DeleteOwnProperty(ownerImpl, propDefImpl));
            }
            // The two Can… checks validate the contract and return the owner's answer unconverted.
            if (Meta.IntfPropertyOwner.CanRealizeContractByContract.Match(index))
            {
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                contractImpl.EnsureValid("Контракт");
                return operationImpl.ReturnResult(ownerImpl.PropertyOwner.CanRealizeContract(contractImpl.Contract));
            }
            if (Meta.IntfPropertyOwner.CanDerealizeContractByContract.Match(index))
            {
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                contractImpl.EnsureValid("Контракт");
                return operationImpl.ReturnResult(ownerImpl.PropertyOwner.CanDerealizeContract(contractImpl.Contract));
            }
            if (Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode.Match(index))
            {
                var propDefCode = operationImpl.GetParam<string>(0);
                // A missing value comes back as null rather than as API data; see
                // GetPropertyValueByPropDefCode.
                return operationImpl.ReturnResult(GetPropertyValueByPropDefCode(ownerImpl, propDefCode));
            }
            if (Meta.IntfPropertyOwner.RealizesByContract.Match(index))
            {
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                // Unlike the other contract operations, a null contract is accepted here and
                // reaches Realizes as null through the ?. access.
                contractImpl.EnsureValidOrNull("Понятие");
                return operationImpl.ReturnResult(ownerImpl.PropertyOwner.Realizes(contractImpl?.Contract));
            }
            if (Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions.Match(index))
            {
                // The parameters are copied into an array so the validation loop and
                // CreateOwnProperties see the same items; every definition is checked before any
                // property is created.
                var propDefImpl = operationImpl.GetParamImpls<PropertyDefinitionImpl>(0).ToArray();
                foreach (var def in propDefImpl)
                {
                    def.EnsureValid("Свойство");
                }
                CreateOwnProperties(ownerImpl, propDefImpl);
                return operationImpl.ReturnVoid();
            }
            if (Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents.Match(index))
            {
                var id = operationImpl.GetParam<string>(0);
                var owner = operationImpl.GetParamImpl<IContractImpl>(1);
                var deep = operationImpl.GetParam<bool>(2);
                // Parameter 1 may be null, in which case GetProperty receives a null contract;
                // parameter 2 is passed through as GetProperty's third argument.
                return operationImpl.ReturnResult(ownerImpl.ObjectManager.GetApiObjectData(ownerImpl.PropertyOwner.GetProperty(id, owner?.Contract, deep)));
            }
            if (Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents.Match(index))
            {
                var propertyQualifierImpl = operationImpl.GetParamImpl<IPropertyQualifierImpl>(0);
                var deep = operationImpl.GetParam<bool>(1);
                // A null qualifier implementation reaches GetProperty as a null qualifier.
                return operationImpl.ReturnResult(ownerImpl.ObjectManager.GetApiObjectData(ownerImpl.PropertyOwner.GetProperty(propertyQualifierImpl?.PropertyQualifier, deep)));
            }
            if (Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource.Match(index))
            {
                var contractPropertySourceImpl = operationImpl.GetParamImpl<ContractPropertySourceImpl>(0);
                contractPropertySourceImpl.EnsureValid("Источник свойства");

                var propertyOwner = ownerImpl.PropertyOwner;
                var contractPropertySource = contractPropertySourceImpl.ContractPropertySource;
                // This branch logs through the object manager's own PropertyOwnerLogger rather
                // than the logger argument, and the lambda acts on the captured owner and source,
                // not on the wrapper arguments it receives.
                operationImpl.ObjectManager.EventLoggersSource.PropertyOwnerLogger.LogAddDynamicProperty(
                    (innerPropertyOwner, innerContractPropertySource) =>
                        { propertyOwner.AddDynamicProperty(contractPropertySource); },
                    propertyOwner.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner>(),
                    contractPropertySource.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContractPropertySource>());
                return operationImpl.ReturnVoid();
            }
            if (Meta.IntfPropertyOwner.GetContractRealizationByContract.Match(index))
            {
                var contractImpl = operationImpl.GetParamImpl<IContractImpl>(0);
                // The realization found for the contract is converted by the owner's object
                // manager.
                return operationImpl.ReturnResult(ownerImpl.ObjectManager.GetApiObjectData(ownerImpl.PropertyOwner.GetContractRealization(contractImpl.Contract)));
            }
            if (Meta.IntfPropertyOwner.GetProtection.Match(index))
            {
                // The protection value is returned directly, not converted to API object data.
                return operationImpl.ReturnResult(ownerImpl.PropertyOwner.GetProtection());
            }
            if (Meta.IntfPropertyOwner.Evaluate.Match(index))
            {
                // The owner's model object is evaluated with the object manager acting as the
                // protection callback and with no formula argument.
                EvaluateFormulas(ownerImpl.ModelPropertyOwner, ownerImpl.ObjectManager, logger: logger);
                return operationImpl.ReturnVoid();
            }
            // Reached when index matches none of the operations above.
            return false;
        }

        #endregion Операции

        #region Определение возможности вычисления формулы

        /// <summary>
        /// Access is checked first; because of the short-circuiting &amp;&amp;, IsAlive is read
        /// only when the callback grants access.
        /// </summary>
        private static bool CanEvaluateFormula(IPropertyOwner propertyOwner, Wrapper.Common.Extensions.Model.ICheckProtectionCallback callback)
            => callback.CheckAccess(propertyOwner) && propertyOwner.IsAlive;

        #endregion

        #region Вычисление формул

        /// <summary>
        /// Collects the owner's formula properties and evaluates them; nothing happens if the owner
        /// fails the access or liveness check. The formula argument narrows the set through
        /// GetFormulaProperties, and ignoreEvents both selects the IgnoreEvents option and is
        /// passed as the second argument of GetOwnerProperties.
        /// </summary>
        public static void EvaluateFormulas(
              IPropertyOwner propertyOwner
            , Wrapper.Common.Extensions.Model.ICheckProtectionCallback callback
            , Wrapper.Properties.Extensions.Model.Formulas.IFormula formula = null
            , PropertyOwnerLogger logger = null
            , bool ignoreEvents = false
        )
        {
            if (!CanEvaluateFormula(propertyOwner, callback))
            {
                return;
            }
            // Input and output groups, inherited and dynamic properties are all requested; without
            // ignoreEvents the Default flag is OR-ed in instead of IgnoreEvents. OfType drops any
            // formula property that is not an IConceptualProperty, the only kind EvaluateFormula
            // accepts.
            var properties = propertyOwner
                .GetOwnerProperties(Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.OwnerPropertiesOptions.OutputGroups |
                                    Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.OwnerPropertiesOptions.InputGroups |
                                    Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.OwnerPropertiesOptions.Inheritance |
                                    Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.OwnerPropertiesOptions.DynamicProperties |
                                    (ignoreEvents ? Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.OwnerPropertiesOptions.IgnoreEvents : Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.OwnerPropertiesOptions.Default),
                                    ignoreEvents)
                .GetFormulaProperties(formula)
                .OfType<Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IConceptualProperty>();
            // Properties are evaluated from last to first; Reverse buffers the whole sequence
            // before the first evaluation starts.
            foreach (var property in properties.Reverse())
            {
                EvaluateFormula(property, callback, logger: logger);
            }
        }

        /// <summary>
        /// Evaluates one property's formula through its EvaluationPropertyInfo, skipping it
        /// silently when its owner fails the access or liveness check or when the property is not
        /// writable.
        /// </summary>
        public static void EvaluateFormula(
              Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties.IConceptualProperty property
            , Wrapper.Common.Extensions.Model.ICheckProtectionCallback callback
            , PropertyOwnerLogger logger = null
        )
        {
            // The check uses the property's own PropertyOwner, so a direct call with a single
            // property gets the same guard as the loop in EvaluateFormulas.
            if (!CanEvaluateFormula(property.PropertyOwner, callback) || !property.WriteAccess)
            {
                return;
            }

            if (logger != null)
            {
                // The logger receives the evaluation as a delegate together with the property and
                // its owner.
                logger.LogPropertyValueEvaluating(() => property.EvaluationPropertyInfo.Evaluate(callback), property, property.PropertyOwner);
            }
            else
            {
                property.EvaluationPropertyInfo.Evaluate(callback);
            }
        }

        #endregion Вычисление формул

        #region Полезные функции

        /// <summary>
        /// Returns the identifier of a property collection built by PropertyCollectionHelper from
        /// the owner, its object manager, the collection identifier, the base group (null when no
        /// group implementation is given) and the options; the owner implementation must be an
        /// ObjectImpl, or the cast throws InvalidCastException.
        /// </summary>
        public static ApiObjectIdentifier GetProperties(
            IPropertyOwnerImpl ownerImpl,
            BaseGroupImpl baseGroupImpl,
            PropertyCollectionOptions options,
            Wrapper.Common.Extensions.Model.ICheckProtectionCallback checkProtectionCallback,
            ApiObjectIdentifier collectionId
        )
        {
            // Adapted to this version: the collection is built by PropertyCollectionHelper, which
            // takes the session's own protection check.
            return PropertyCollectionHelper.GetProperties((ObjectImpl)ownerImpl, ownerImpl.PropertyOwner, ownerImpl.ObjectManager,
                collectionId, baseGroupImpl?.BaseGroup, options);
        }

        public static bool DeleteOwnProperty(IPropertyOwnerImpl ownerImpl, PropertyDefinitionImpl propDefImpl)
        {
            // Deletion is delegated to the object manager of the property definition, not that of
            // the owner.
            // Adapted to this version: the owner deletes its own property itself.
            return ownerImpl.PropertyOwner.DeleteOwnProperty(propDefImpl.PropertyDefinition);
        }

        /// <summary>
        /// Looks the value up on the owner by definition code; a null value is returned as null,
        /// anything else is converted by the owner's object manager.
        /// </summary>
        public static DataContract.Objects.ApiObjectData GetPropertyValueByPropDefCode(IPropertyOwnerImpl ownerImpl, string propDefCode)
        {
            var objManager = ownerImpl.ObjectManager;
            var propertyValue = ownerImpl.PropertyOwner.GetPropertyValue(propDefCode);

            return propertyValue == null
                ? null
                : objManager.GetApiObjectData(propertyValue);
        }

        /// <summary>
        /// The definitions are unwrapped to their model objects and collected into a list before
        /// the owner creates the properties in one call.
        /// </summary>
        public static void CreateOwnProperties(IPropertyOwnerImpl ownerImpl, System.Collections.Generic.IEnumerable<PropertyDefinitionImpl> propDefImpls)
        {
            // Adapted to this version: the owner creates the properties with their definitions'
            // default values itself.
            ownerImpl.PropertyOwner.CreateOwnProperties(propDefImpls.Select(propDefImpl => propDefImpl.PropertyDefinition).ToList());
        }

        #endregion Полезные функции

    }
}
