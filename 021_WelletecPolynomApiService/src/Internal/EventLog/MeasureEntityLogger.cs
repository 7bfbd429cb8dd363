namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
    using System;
    /// <summary>
    /// Объект, отвечающий за логирование операций с размерностью (<see cref="IMeasureEntity"/>).
    /// </summary>
    public class MeasureEntityLogger
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="MeasureEntityLogger"/>.
        /// </summary>
        /// <param name="logger">
        /// Средство логгирования.
        /// </param>
        public MeasureEntityLogger(EventLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Создает и вызывает <see cref="Func{TResult}"/>, который создаст размерность (<see cref="IMeasureEntity"/>) с логированием.
        /// </summary>
        /// <param name="creatingFunc">
        /// Метод создания размерности (<see cref="IMeasureEntity"/>).
        /// </param>
        /// <returns>
        /// Созданная размерность (<see cref="IMeasureEntity"/>).
        /// </returns>
        public IMeasureEntity LogCreating(Func<IMeasureEntity> creatingFunc)
        {
            try
            {
                var result = creatingFunc();
                // Name and ids are read from the created object, so a null result from
                // creatingFunc throws NullReferenceException here. That lands in the catch, which
                // writes a creation-failed record even though creatingFunc returned.
                _logger.AddEventRecord(
                    EventKind.MeasureEntityCreatedSucceed,
                    new[]
                    {
                        result.Name,
                    },
                    result.ObjectId,
                    result.TypeId);
                return result;
            }
            catch (Exception ex)
            {
                // The failure record has no object ids because no entity exists yet; only the
                // exception message is stored.
                _logger.AddErrorRecord(EventKind.MeasureEntityCreatedFailed, new[] { ex.Message });
                throw;
            }
        }

        /// <summary>
        /// Создает и вызывает <see cref="Action"/>, который изменит свойство размерности (<see cref="IMeasureEntity"/>) с логированием.
        /// </summary>
        /// <typeparam name="TValue">Тип значения свойства размерности (<see cref="IMeasureEntity"/>).</typeparam>
        /// <param name="propertyEditingAction">
        /// Метод изменения свойства размерности (<see cref="IMeasureEntity"/>).
        /// </param>
        /// <param name="measureEntity">
        /// Размерность (<see cref="IMeasureEntity"/>) для которого необходимо изменить свойство.
        /// </param>
        /// <param name="displayPropertyName">
        /// Отображаемое имя свойства.
        /// </param>
        /// <param name="oldValue">
        /// Значение свойства размерности (<see cref="IMeasureEntity"/>) до его изменения.
        /// </param>
        /// <param name="newValue">
        /// Устанавливаемое значение свойства размерности (<see cref="IMeasureEntity"/>).
        /// </param>
        public void LogPropertyEditing<TValue>(
            Action<IMeasureEntity, TValue, TValue> propertyEditingAction,
            IMeasureEntity measureEntity,
            string displayPropertyName,
            TValue oldValue,
            TValue newValue)
        {
            // The name is captured before the edit, so renaming the entity through this method
            // logs the old name as the entity name.
            var measureEntityDisplayName = measureEntity.Name;
            try
            {
                // The action receives both old and new values; the old value is not read from the
                // entity, and the caller is responsible for its accuracy.
                propertyEditingAction(measureEntity, oldValue, newValue);
                _logger.AddEventRecord(
                    EventKind.MeasureEntityPropertyChangedSucceed,
                    new[]
                    {
                        displayPropertyName,
                        measureEntityDisplayName,
                        oldValue?.ToString(),
                        newValue?.ToString(),
                    },
                    measureEntity.ObjectId,
                    measureEntity.TypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                    EventKind.MeasureEntityPropertyChangedFailed,
                    new[]
                    {
                        displayPropertyName,
                        measureEntityDisplayName,
                        oldValue?.ToString(),
                        newValue?.ToString(),
                        ex.Message,
                    },
                    measureEntity.ObjectId,
                    measureEntity.TypeId);
                throw;
            }
        }

        /// <summary>
        /// Создает и вызывает <see cref="Action"/>, который изменит свойство размерности (<see cref="IMeasureEntity"/>) с логированием, без указания значений изменяемых свойств.
        /// </summary>
        /// <typeparam name="TValue">Тип значения свойства размерности (<see cref="IMeasureEntity"/>).</typeparam>
        /// <param name="propertyEditingAction">
        /// Метод изменения свойства размерности (<see cref="IMeasureEntity"/>).
        /// </param>
        /// <param name="measureEntity">
        /// Размерность (<see cref="IMeasureEntity"/>) для которого необходимо изменить свойство.
        /// </param>
        /// <param name="displayPropertyName">
        /// Отображаемое имя свойства.
        /// </param>
        /// <param name="oldValue">
        /// Значение свойства размерности (<see cref="IMeasureEntity"/>) до его изменения.
        /// </param>
        /// <param name="newValue">
        /// Устанавливаемое значение свойства размерности (<see cref="IMeasureEntity"/>).
        /// </param>
        public void LogPropertyEditingWithoutValues<TValue>(
            Action<IMeasureEntity, TValue, TValue> propertyEditingAction,
            IMeasureEntity measureEntity,
            string displayPropertyName,
            TValue oldValue,
            TValue newValue)
        {
            var measureEntityDisplayName = measureEntity.Name;
            try
            {
                // Same flow as LogPropertyEditing, but the values are left out of both records;
                // use this for values that should not appear in the log. The values are still
                // passed to the action.
                propertyEditingAction(measureEntity, oldValue, newValue);
                _logger.AddEventRecord(
                    EventKind.MeasureEntityPropertyChangedSucceedWithoutValues,
                    new[]
                    {
                        displayPropertyName,
                        measureEntityDisplayName,
                    },
                    measureEntity.ObjectId,
                    measureEntity.TypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                    EventKind.MeasureEntityPropertyChangedFailedWithoutValues,
                    new[]
                    {
                        displayPropertyName,
                        measureEntityDisplayName,
                        ex.Message,
                    },
                    measureEntity.ObjectId,
                    measureEntity.TypeId);
                throw;
            }
        }

        /// <summary>
        /// Создает и вызывает <see cref="Action"/>, который удалит размерность (<see cref="IMeasureEntity"/>) с логированием.
        /// </summary>
        /// <param name="deletingAction">
        /// Метод удаления размерности (<see cref="IMeasureEntity"/>).
        /// </param>
        /// <param name="measureEntity">
        /// Размерность (<see cref="IMeasureEntity"/>).
        /// </param>
        public void LogDeleting(Action deletingAction, IMeasureEntity measureEntity)
        {
            // The name is captured before deletion, since the entity may no longer be readable
            // afterwards. Ids are read after deletion, in both branches, so they must remain
            // accessible on a deleted entity.
            var measureEntityDisplayName = measureEntity.Name;
            try
            {
                deletingAction();
                _logger.AddEventRecord(
                    EventKind.MeasureEntityDeletedSucceed,
                    new[]
                    {
                        measureEntityDisplayName,
                    },
                    measureEntity.ObjectId,
                    measureEntity.TypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                    EventKind.MeasureEntityDeletedFailed,
                    new[]
                    {
                        measureEntityDisplayName,
                        ex.Message,
                    },
                    measureEntity.ObjectId,
                    measureEntity.TypeId);
                throw;
            }
        }

        private readonly EventLogger _logger;
    }
}
