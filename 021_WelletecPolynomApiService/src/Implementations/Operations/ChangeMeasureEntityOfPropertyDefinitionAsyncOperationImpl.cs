/*
 * Runs, as a tracked asynchronous operation, a change of a double property definition's measure
 * entity and unit. Progress comes from publishers that the definition itself supplies. Create
 * checks that the first parameter is a double property definition and validates the entity and
 * unit, then returns the operation's data. ExecuteOverride hands the change to the property
 * definition logger, which performs it.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Operations
{
    using System.Collections.Generic;
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Service.Implementations.Objects;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
    internal class ChangeMeasureEntityOfPropertyDefinitionAsyncOperationImpl : AsyncOperationWithProcessingItemsImpl
    {
        private readonly IDoublePropertyDefinition _doublePropertyDefinition;
        private readonly IMeasureEntity _measureEntity;
        private readonly IMeasureUnit _measureUnit;

        public ChangeMeasureEntityOfPropertyDefinitionAsyncOperationImpl(ObjectManager objectManager, IDoublePropertyDefinition doublePropertyDefinition, IMeasureEntity measureEntity,
            IMeasureUnit measureUnit) : base(objectManager, Meta.ChangeMeasureEntityOfPropertyDefinitionAsyncOperation, false)
        {
            _doublePropertyDefinition = doublePropertyDefinition;
            _measureEntity = measureEntity;
            _measureUnit = measureUnit;
        }

        /// <summary>
        /// Returns the definition's own progress publishers. The base class removes repeats and
        /// subscribes to each.
        /// </summary>
        protected override IList<IPublisher> GetItemsToProcess()
        {
            return _doublePropertyDefinition.GetChangingMeasureEntityProgressPublishers();
        }

        protected override void ExecuteOverride()
        {
            var eventLoggers = ObjectManager.EventLoggersSource;
            // The current MeasureEntity is read while the arguments are built, before the lambda
            // runs. The logger therefore receives the entity as it was before the change,
            // alongside the new entity and unit.
            eventLoggers.PropertyDefinitionLogger.LogChangingMeasureEntity((definition, entity, unit) => { definition.ChangeMeasureEntity(entity, unit); }, _doublePropertyDefinition, _measureEntity, _doublePropertyDefinition.MeasureEntity,
                _measureUnit);
        }

        /// <summary>
        /// Expects three parameters: a property definition, a measure entity and a measure unit.
        /// Each is validated with a display label.
        /// </summary>
        public static void Create(SessionData sessionData, ApiObjectData objectData, SyncOverAsyncOperationImpl operationImpl)
        {
            var paramObject1 = (ApiObjectData)objectData.Parameters[0];
            var objectManager = sessionData.ObjectManager;
            var propertyDefinitionImpl = objectManager.GetObjectImpl<PropertyDefinitionImpl>(paramObject1);
            propertyDefinitionImpl.EnsureValid("Определение свойства");
            // Any definition that is not a double definition is rejected with an
            // InvalidObjectFault carrying the same message as the fault text.
            if (!(propertyDefinitionImpl.PropertyDefinition is IDoublePropertyDefinition doublePropertyDefinition))
            {
                var message = "Необходимо свойство типа Double.";
                throw new FaultException<InvalidObjectFault>(new InvalidObjectFault(message), message);
            }

            var paramObject2 = (ApiObjectData)objectData.Parameters[1];
            var measureEntityImpl = objectManager.GetObjectImpl<MeasureEntityImpl>(paramObject2);
            measureEntityImpl.EnsureValid("Измеряемая величина");
            var measureEntity = measureEntityImpl.MeasureEntity;

            var paramObject3 = (ApiObjectData)objectData.Parameters[2];
            var measureUnitImpl = objectManager.GetObjectImpl<MeasureUnitImpl>(paramObject3);
            measureUnitImpl.EnsureValid("Единица измерения");
            var measureUnit = measureUnitImpl.MeasureUnit;

            // The entity and unit are wrapped, but the double definition is passed as it came from
            // the cast.
            var asyncOperationImpl = new ChangeMeasureEntityOfPropertyDefinitionAsyncOperationImpl(objectManager, doublePropertyDefinition, measureEntity.GetWrapper<Welletec.Polynom.Wrapper.Measurements.Extensions.Model.IMeasureEntity>(), measureUnit.GetWrapper<Welletec.Polynom.Wrapper.Measurements.Extensions.Model.IMeasureUnit>());
            operationImpl.ReturnResult(asyncOperationImpl.GetData());
        }
    }
}
