using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Internal.EventLog;
using Meta = Welletec.Polynom.Api.Metadata.Meta;
using IConceptAppointer = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer;
using IAppointedConcept = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.IAppointedConcept;

namespace Welletec.Polynom.Api.Service.Implementations.Objects {
    #region Класс назначателя понятий.

    /// <summary>
    /// Класс назначателя понятий.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    internal static class ConceptAppointerImpl {
        /// <summary>
        /// Выполняет операцию.
        /// </summary>
        /// <param name="appointerImpl">Реализация назначателя.</param>
        /// <param name="operationImpl">Реализация выполняемой операции.</param>
        /// <param name="index">Индекс операции.</param>
        /// <returns>Возвращает <see langword="true"/>, если операция выполнена и результат сохранен; иначе - <see langword="false"/>.</returns>
        internal static bool ExecuteOperation(IConceptAppointerImpl appointerImpl, SyncOverAsyncOperationImpl operationImpl, byte index) {
            //Мета операции
            if (Meta.Meta.IntfConceptAppointer.AddAppointedConceptByConcept.Match(index)) {
                // Parameter 0 is the concept to add; it is validated before the appointer is
                // touched, so an invalid concept fails here and nothing is logged or added.
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValid("Понятие");
                return operationImpl.ReturnResult(AddAppointedConcept(appointerImpl, conceptImpl));
            }
            // Each branch matches one operation index from the interface meta; an index that
            // matches none falls through to false so the caller can try other handlers.
            if (Meta.Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept.Match(index)) {
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValid("Понятие");
                return operationImpl.ReturnResult(RemoveAppointedConcept(appointerImpl, conceptImpl));
            }
            if (Meta.Meta.IntfConceptAppointer.GetAppointedConceptByConcept.Match(index)) {
                // Reading the role also validates the concept first, the same as add and remove,
                // so all three operations reject the same inputs.
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValid("Понятие");
                return operationImpl.ReturnResult(GetAppointedConcept(appointerImpl, conceptImpl));
            }
            // False means this index is not a concept appointer operation, not that the operation
            // failed.
            return false;
        }

        /// <summary>
        /// Произвести добавление назначаемого понятия.
        /// </summary>
        /// <param name="conceptAppointerImpl">Назначатель понятий.</param>
        /// <param name="conceptImpl">Добавляемое в область назначения понятие.</param>
        /// <returns></returns>
        private static ApiObjectData AddAppointedConcept(IConceptAppointerImpl conceptAppointerImpl, ConceptImpl conceptImpl) {
            var appointer = conceptAppointerImpl.Appointer;
            var concept = conceptImpl.Concept;
            ConceptAppointerLogger logger = conceptAppointerImpl.ObjectManager.EventLoggersSource.ConceptAppointerLogger;
            // The result is captured by the closure because the logger runs the action itself; it
            // stays null if the logger does not invoke the action.
            IAppointedConcept? result = null;
            // The add runs inside the logger call so the event is recorded together with the
            // appointer and concept involved.
            logger.LogAddAppointedConcept(() => { result = appointer.AddConcept(concept); }, appointer.WrapperConceptAppointer, concept.WrapperConcept);
            // The captured result is converted only after logging returns, so a failing add never
            // reaches this conversion.
            return conceptAppointerImpl.ObjectManager.GetApiObjectData(result);
        }

        /// <summary>
        /// Произвести удаления назначаемого понятия из области назначений.
        /// </summary>
        /// <param name="conceptAppointerImpl">Назначатель понятий.</param>
        /// <param name="conceptImpl">Удаляемое из области назначения понятие.</param>
        /// <returns></returns>
        private static bool RemoveAppointedConcept(IConceptAppointerImpl conceptAppointerImpl, ConceptImpl conceptImpl) {
            var appointer = conceptAppointerImpl.Appointer;
            var concept = conceptImpl.Concept;
            // The removal runs through the logger, and its boolean result is passed straight back
            // as the operation result.
            return conceptAppointerImpl.ObjectManager.EventLoggersSource.ConceptAppointerLogger.LogRemoveAppointedConcept(() => appointer.RemoveConcept(concept), appointer.WrapperConceptAppointer, concept.WrapperConcept);
        }

        /// <summary>
        ///  Получить роль понятия в назначении.
        /// </summary>
        /// <param name="appointerImpl">Назначатель понятий.</param>
        /// <param name="conceptImpl">Реализация понятия.</param>
        /// <returns></returns>
        private static ApiObjectData GetAppointedConcept(IConceptAppointerImpl appointerImpl, ConceptImpl conceptImpl) {
            // The role object returned by the appointer is converted to API data without a null
            // check here.
            return appointerImpl.ObjectManager.GetApiObjectData(appointerImpl.Appointer.GetRoleConcept(conceptImpl.Concept));
        }

        /// <summary>
        /// Обработать событие получения атрибута объекта.
        /// </summary>
        /// <param name="propertyName">Имя атрибута.</param>
        /// <returns></returns>
        internal static AttributeMeta? OnProcessEvent(string propertyName) {
            // Only IsReverseOrder is mapped to attribute meta; any other name yields null.
            return propertyName switch {
                "IsReverseOrder" => Meta.Meta.IntfConceptAppointer.IsReverseOrder,
                _ => null
            };
        }

        /// <summary>
        /// Получить значение атрибута.
        /// </summary>
        /// <param name="appointerImpl">Назначатель понятий.</param>
        /// <param name="index">Индекс значения.</param>
        /// <param name="value">Значение. Возвращается.</param>
        /// <returns></returns>
        internal static bool GetValue(IConceptAppointerImpl appointerImpl, byte index, out object? value) {
            IConceptAppointer appointer = appointerImpl.Appointer;
            ObjectManager objectManager = appointerImpl.ObjectManager;
            //Сравнивать полученные индексы со свойствами объекта
            if (Meta.Meta.IntfConceptAppointer.IsReverseOrder.Match(index)) {
                // The flag is returned as a plain bool, while the super appointer below goes
                // through the object manager as API object data.
                value = appointer.IsReverseOrder;
                return true;
            }
            if (Meta.Meta.IntfConceptAppointer.SuperAppointer.Match(index)) {
                value = objectManager.GetApiObjectData(appointer.SuperAppointer);
                return true;
            }
            // The out value is cleared for any unmatched index so callers never see a stale value.
            value = null;
            return false;
        }

        /// <summary>
        /// Установить значение "Обратная сортировка".
        /// </summary>
        /// <param name="appointerImpl">Назначатель понятий.</param>
        /// <param name="index">Индекс значения.</param>
        /// <param name="value">Значение</param>
        /// <returns></returns>
        internal static bool SetValue(IConceptAppointerImpl appointerImpl, byte index, object? value) {
            IConceptAppointer appointer = appointerImpl.Appointer;
            //Сравнивать полученные индексы со свойствами объекта
            if (Meta.Meta.IntfConceptAppointer.IsReverseOrder.Match(index)) {
                // Only IsReverseOrder is writable here; the value must be a non-null boolean,
                // otherwise the cast throws.
                appointer.IsReverseOrder = (bool) value!;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Получить коллекцию.
        /// </summary>
        /// <param name="operationImpl">Реализация выполняемой операции.</param>
        /// <param name="appointerImpl">Реализация назначателя.</param>
        /// <param name="index">Индекс коллекции.</param>
        /// <param name="collectionId">Идентификатор создаваемой коллекции.</param>
        /// <returns>Возвращает <see langword="true"/>, если операция выполнена и результат сохранен; иначе - <see langword="false"/>.</returns>
        internal static bool GetMemberCollection(AsyncOperationImpl operationImpl, IConceptAppointerImpl appointerImpl, byte index, ApiObjectIdentifier collectionId) {
            //Найти какое свойство соответствует объекту
            if (Meta.Meta.IntfConceptAppointer.AppointedConcepts.Match(index))
                return appointerImpl.GetConceptAppointerAppointedConceptCollectionImpl(collectionId).IsAlive();
            // Each collection branch returns whether the created collection is alive, so a
            // collection that failed to stay alive reports false as if unmatched.
            if (Meta.Meta.IntfConceptAppointer.AllAppointedConcepts.Match(index))
                return appointerImpl.GetConceptAppointerAllAppointedConceptCollectionImpl(collectionId).IsAlive();
            if (Meta.Meta.IntfConceptAppointer.EffectiveAppointedConcepts.Match(index))
                return appointerImpl.GetConceptAppointerEffectiveAppointedConceptCollectionImpl(collectionId).IsAlive();
            if (Meta.Meta.IntfConceptAppointer.Concepts.Match(index))
                return appointerImpl.GetConceptAppointerConceptCollectionImpl(collectionId).IsAlive();
            if (Meta.Meta.IntfConceptAppointer.SubAppointers.Match(index))
                return appointerImpl.GetConceptAppointerSubAppointerCollectionImpl(collectionId).IsAlive();
            return false;
        }

        /// <summary>
        /// Null when the appointer reports no overlap for the appointed concept; otherwise the
        /// object manager ensures one wrapper, keyed by the overlapped object itself.
        /// </summary>
        public static OverlappedAppointedConceptImpl? GetOverlappedAppointedConceptImpl(
            IConceptAppointerImpl appointerImpl,
            IAppointedConcept appointedConcept)
        {
            var objectManager = appointerImpl.ObjectManager;
            var overlappedAppointedConcept = appointerImpl.Appointer.GetOverlappedAppointedConcept(appointedConcept);
            // This early return keeps a null from being passed to EnsureObjectImpl.
            if (overlappedAppointedConcept == null) return null;
            return objectManager.EnsureObjectImpl<OverlappedAppointedConceptImpl>((Welletec.Polynom.Engine.Common.Interfaces.IIdentificable)overlappedAppointedConcept, overlappedAppointedConcept);
        }
    }
    #endregion
}
