namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
    using System;
    /// <summary>
    /// Объект, отвечающий за логирование операций с единицей измерения (<see cref="IMeasureUnit"/>).
    /// </summary>
    public class MeasureUnitLogger
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="MeasureUnitLogger"/>.
        /// </summary>
        /// <param name="logger">
        /// Средство логгирования.
        /// </param>
        public MeasureUnitLogger(EventLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Создает и вызывает <see cref="Func{TResult}"/>, который создаст единицу измерения (<see cref="IMeasureUnit"/>) с логированием.
        /// </summary>
        /// <param name="creatingFunc">
        /// Метод создания единицы измерения (<see cref="IMeasureUnit"/>).
        /// </param>
        /// <returns>
        /// Созданная единица измерения (<see cref="IMeasureUnit"/>).
        /// </returns>
        public IMeasureUnit LogCreating(Func<IMeasureUnit> creatingFunc)
        {
            try
            {
                // A null result throws when Name is read, and that exception is logged as a
                // creation failure and rethrown, even though creatingFunc itself succeeded.
                var result = creatingFunc();
                _logger.AddEventRecord(
                    EventKind.MeasureUnitCreatedSucceed,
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
                // No ids are attached, because there is no unit to identify; the record holds only
                // the exception message.
                _logger.AddErrorRecord(EventKind.MeasureUnitCreatedFailed, new[] { ex.Message });
                throw;
            }
        }

        /// <summary>
        /// Создает и вызывает <see cref="Action"/>, который изменит свойство единицы измерения (<see cref="IMeasureUnit"/>) с логированием.
        /// </summary>
        /// <typeparam name="TValue">Тип значения свойства единицы измерения (<see cref="IMeasureUnit"/>).</typeparam>
        /// <param name="propertyEditingAction">
        /// Метод изменения свойства единицы измерения (<see cref="IMeasureUnit"/>).
        /// </param>
        /// <param name="measureUnit">
        /// Единица измерения (<see cref="IMeasureUnit"/>) для которой необходимо изменить свойство.
        /// </param>
        /// <param name="displayPropertyName">
        /// Отображаемое имя свойства.
        /// </param>
        /// <param name="oldValue">
        /// Значение свойства единицы измерения (<see cref="IMeasureUnit"/>) до его изменения.
        /// </param>
        /// <param name="newValue">
        /// Устанавливаемое значение свойства единицы измерения (<see cref="IMeasureUnit"/>).
        /// </param>
        public void LogPropertyEditing<TValue>(
            Action<IMeasureUnit, TValue, TValue> propertyEditingAction,
            IMeasureUnit measureUnit,
            string displayPropertyName,
            TValue oldValue,
            TValue newValue)
        {
            // The name is captured before the edit, so a rename made through this method is logged
            // under the previous name.
            var measureUnitDisplayName = measureUnit.Name;
            try
            {
                propertyEditingAction(measureUnit, oldValue, newValue);
                _logger.AddEventRecord(
                    EventKind.MeasureUnitPropertyChangedSucceed,
                    new[]
                    {
                        displayPropertyName,
                        measureUnitDisplayName,
                        oldValue?.ToString(),
                        newValue?.ToString(),
                    },
                    measureUnit.ObjectId,
                    measureUnit.TypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                    EventKind.MeasureUnitPropertyChangedFailed,
                    new[]
                    {
                        displayPropertyName,
                        measureUnitDisplayName,
                        oldValue?.ToString(),
                        newValue?.ToString(),
                        ex.Message,
                    },
                    measureUnit.ObjectId,
                    measureUnit.TypeId);
                throw;
            }
        }

        /// <summary>
        /// Создает и вызывает <see cref="Action"/>, который изменит свойство единицы измерения (<see cref="IMeasureUnit"/>) с логированием, без указания значений изменяемых свойств.
        /// </summary>
        /// <typeparam name="TValue">Тип значения свойства единицы измерения (<see cref="IMeasureUnit"/>).</typeparam>
        /// <param name="propertyEditingAction">
        /// Метод изменения свойства единицы измерения (<see cref="IMeasureUnit"/>).
        /// </param>
        /// <param name="measureUnit">
        /// Единица измерения (<see cref="IMeasureUnit"/>) для которой необходимо изменить свойство.
        /// </param>
        /// <param name="displayPropertyName">
        /// Отображаемое имя свойства.
        /// </param>
        /// <param name="oldValue">
        /// Значение свойства единицы измерения (<see cref="IMeasureUnit"/>) до его изменения.
        /// </param>
        /// <param name="newValue">
        /// Устанавливаемое значение свойства единицы измерения (<see cref="IMeasureUnit"/>).
        /// </param>
        public void LogPropertyEditingWithoutValues<TValue>(
            Action<IMeasureUnit, TValue, TValue> propertyEditingAction,
            IMeasureUnit measureUnit,
            string displayPropertyName,
            TValue oldValue,
            TValue newValue)
        {
            var measureUnitDisplayName = measureUnit.Name;
            try
            {
                // The values are passed to the action but are kept out of both the success and the
                // failure records.
                propertyEditingAction(measureUnit, oldValue, newValue);
                _logger.AddEventRecord(
                    EventKind.MeasureUnitPropertyChangedSucceedWithoutValues,
                    new[]
                    {
                        displayPropertyName,
                        measureUnitDisplayName,
                    },
                    measureUnit.ObjectId,
                    measureUnit.TypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                    EventKind.MeasureUnitPropertyChangedFailedWithoutValues,
                    new[]
                    {
                        displayPropertyName,
                        measureUnitDisplayName,
                        ex.Message,
                    },
                    measureUnit.ObjectId,
                    measureUnit.TypeId);
                throw;
            }
        }

        /// <summary>
        /// Создает и вызывает <see cref="Action"/>, который удалит единицу измерения (<see cref="IMeasureUnit"/>) с логированием.
        /// </summary>
        /// <param name="deletingAction">
        /// Метод удаления единицы измерения (<see cref="IMeasureUnit"/>).
        /// </param>
        /// <param name="measureUnit">
        /// Единица измерения (<see cref="IMeasureUnit"/>).
        /// </param>
        public void LogDeleting(Action deletingAction, IMeasureUnit measureUnit)
        {
            // The name is captured before deletion so the records still carry it; ObjectId and
            // TypeId are read afterwards, so the deleted unit must still expose them.
            var measureUnitDisplayName = measureUnit.Name;
            try
            {
                deletingAction();
                _logger.AddEventRecord(
                    EventKind.MeasureUnitDeletedSucceed,
                    new[]
                    {
                        measureUnitDisplayName,
                    },
                    measureUnit.ObjectId,
                    measureUnit.TypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                    EventKind.MeasureUnitDeletedFailed,
                    new[]
                    {
                        measureUnitDisplayName,
                        ex.Message,
                    },
                    measureUnit.ObjectId,
                    measureUnit.TypeId);
                throw;
            }
        }

        private readonly EventLogger _logger;
    }
}
