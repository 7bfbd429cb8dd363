namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using Welletec.Polynom.Engine.Common.Interfaces;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
    using System;
    /// <summary>
    /// Объект, отвечающий за логгирование операций с экземпляром линка.
    /// </summary>
    public class LinkInstanceLogger
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="LinkInstanceLogger"/>.
        /// </summary>
        /// <param name="logger">
        /// Средство логгирования.
        /// </param>
        /// <param name="ownConcept">
        /// Концепция (целевого объекта), с которой осуществляется работа.
        /// </param>
        public LinkInstanceLogger(EventLogger logger, IConcept ownConcept)
        {
            _logger = logger;
            _ownConcept = ownConcept;
        }

        /// <summary>
        /// Получить идентификатор справочника по объекту концептуальной элементарной ссылки.
        /// </summary>
        /// <param name="linkable">
        /// Объект концептуальной элементарной ссылки.
        /// </param>
        /// <returns>
        /// Идентификатор справочника.
        /// </returns>
        private Guid GetReferenceId(ILinkable linkable)
        {
            // Assumes the owner group's parent catalogue is an IMultiCatalog and its reference
            // implements IAbleToHaveId; any other shape fails with InvalidCastException, and a
            // null in the chain fails with NullReferenceException.
            var reference = ((IMultiCatalog)linkable.OwnerGroup.ParentCatalog).Reference;
            return reference.Id;
        }

        /// <summary>
        /// Создает и вызывает <see cref="Action"/>, который установит значение свойства и запишет информацию об изменении в лог.
        /// </summary>
        /// <param name="changingAction">
        /// Метод установки значения свойства.
        /// </param>
        /// <param name="linkInstance">
        /// Экземпляр ассоциации.
        /// </param>
        /// <param name="propertyQualifier">
        /// Классификатор свойства.
        /// </param>
        /// <param name="oldValue">
        /// Значение свойства до изменения.
        /// </param>
        /// <param name="oldMeasureUnit">
        /// Мера измерения значения свойства до изменения.
        /// </param>
        /// <param name="newValue">
        /// Устанавливаемое значение свойства.
        /// </param>
        /// <param name="newMeasureUnit">
        /// Мера измерения устанавливаемого значения свойства.
        /// </param>
        public void LogPropertyValueChanging(
            Action<IPropertyValueOwner, IPropertyQualifier, IPropertyValueProxy, IMeasureUnit> changingAction,
            ILinkInstance linkInstance,
            IPropertyQualifier propertyQualifier,
            IPropertyValueProxy oldValue,
            IMeasureUnit oldMeasureUnit,
            IPropertyValueProxy newValue,
            IMeasureUnit newMeasureUnit)
        {
            // The source endpoint is the anchor for the event record: its object and type ids and
            // its catalogue's reference id key the entry. The name part and reference id are
            // computed before the change, so a broken link graph throws here, before any change
            // and without any log record.
            var sourceLinkable = linkInstance.SourceLinkableItem;
            var linkInstanceNamePart = GetLinkInstanceNamePart(linkInstance);
            var referenceId = GetReferenceId(sourceLinkable);

            // The event kinds array is positional (changing succeeded, reset succeeded, changing
            // failed, reset failed), so the order must match what PropertyOwnerLogger expects. The
            // link instance must also implement IPropertyValueOwner, or the cast throws before
            // anything is logged.
            PropertyOwnerLogger.LogPropertyValueChanging(
                changingAction,
                linkInstance,
                propertyQualifier,
                oldValue,
                oldMeasureUnit,
                newValue,
                newMeasureUnit,
                referenceId,
                linkInstanceNamePart,
                sourceLinkable,
                new[]
                {
                    EventKind.PropertyValueChangingSucceededConceptLink,
                    EventKind.PropertyValueResetSucceededConceptLink,
                    EventKind.PropertyValueChangingFailedConceptLink,
                    EventKind.PropertyValueResetFailedConceptLink,
                },
                _logger,
                _ownConcept,
                true);
        }

        /// <summary>
        /// Создает и вызывает <see cref="Action"/>, который вычислит значение свойства и запишет информацию об операциии в лог.
        /// </summary>
        /// <param name="evaluatingAction">
        /// Метод вычисления значения свойства.
        /// </param>
        /// <param name="property">
        /// Свойство.
        /// </param>
        /// <param name="linkInstance">
        /// Экземпляр ассоциации.
        /// </param>
        public void LogPropertyValueEvaluating(
            Action evaluatingAction,
            IConceptualProperty property,
            ILinkInstance linkInstance)
        {
            // All display strings and the reference id are built outside the try, so a failure
            // while building them propagates without an error record. Only the evaluation and the
            // comparison below are logged as failures.
            var linkInstanceNamePart = GetLinkInstanceNamePart(linkInstance);
            var sourceLinkable = linkInstance.SourceLinkableItem;
            var contractPartOfDisplayQualifier = PropertyOwnerLogger.FormatContractPart(property.Qualifier, _ownConcept);
            var propertyDisplayValue = PropertyOwnerLogger.FormatPropertyDisplayName(property.Qualifier);
            var referenceId = GetReferenceId(sourceLinkable);

            try
            {
                // The value is captured as a proxy before evaluation so it can be compared with
                // the post-evaluation value. A null Value gives a null proxy, which the formatter
                // receives as is.
                var oldValue = property.Value?.ToProxy();
                // The unit is read once and reused for both parts, so a unit change made by the
                // evaluation itself is not reflected in the new-value text.
                var measureUnit = property.MeasureUnit;
                var oldValuePart = PropertyOwnerLogger.FormatValuePart(oldValue, measureUnit);

                evaluatingAction();

                var newValue = property.Value?.ToProxy();
                var newValuePart = PropertyOwnerLogger.FormatValuePart(newValue, measureUnit);

                // Evaluation that leaves the value unchanged writes no record at all; two null
                // values also count as equal here. Equality depends on how the proxy type
                // overrides Equals.
                if (Equals(oldValue, newValue))
                    return;

                EventKind eventKind;
                string[] eventParameters;
                // Loggability is judged on the old value, or on the new one when the old is null.
                // When it is not loggable, the record omits both value parts and uses a separate
                // event kind with three parameters instead of five.
                if (PropertyOwnerLogger.CanLogPropertyValue(oldValue ?? newValue))
                {
                    eventKind = EventKind.PropertyResultChanged;
                    eventParameters = new[]
                    {
                        propertyDisplayValue,
                        contractPartOfDisplayQualifier,
                        linkInstanceNamePart,
                        oldValuePart,
                        newValuePart,
                    };
                }
                else
                {
                    eventKind = EventKind.PropertyResultChangedNotLogged;
                    eventParameters = new[]
                    {
                        propertyDisplayValue,
                        contractPartOfDisplayQualifier,
                        linkInstanceNamePart,
                    };
                }

                _logger.AddEventRecord(
                    eventKind,
                    eventParameters,
                    sourceLinkable.ObjectId,
                    sourceLinkable.TypeId,
                    referenceId);
            }
            catch (Exception ex)
            {
                // The failure record carries the exception message as the last parameter, then
                // rethrows, so callers still see the original exception with its stack intact.
                _logger.AddErrorRecord(
                    EventKind.PropertyResultChangeFailedConceptLink,
                    new[]
                    {
                        propertyDisplayValue,
                        contractPartOfDisplayQualifier,
                        linkInstanceNamePart,
                        ex.Message,
                    },
                    sourceLinkable.ObjectId,
                    sourceLinkable.TypeId,
                    referenceId);
                throw;
            }
        }

        /// <summary>
        /// Создает и вызывает <see cref="Action"/>, который установит формулу для свойства и запишет информацию об операциии в лог.
        /// </summary>
        /// <param name="settingAction">
        /// Метод установки формулы для свойства.
        /// </param>
        /// <param name="linkInstance">
        /// Экземпляр ассоциации.
        /// </param>
        /// <param name="contractPropertySource">
        /// Источник информации о контрактном свойстве.
        /// </param>
        /// <param name="oldFormula">
        /// Формула свойства до изменения.
        /// </param>
        /// <param name="newFormula">
        /// Формула для установки.
        /// </param>
        public void LogSettingFormulaToProperty(
            Action<IPropertyOwner, IContractPropertySource, IFormula> settingAction,
            ILinkInstance linkInstance,
            IContractPropertySource contractPropertySource,
            IFormula oldFormula,
            IFormula newFormula)
        {
            var linkInstanceNamePart = GetLinkInstanceNamePart(linkInstance);
            var sourceLinkable = linkInstance.SourceLinkableItem;
            var propertyDisplayName = contractPropertySource.DisplayName;
            var contractName = contractPropertySource.Contract.Name;
            // A missing formula on either side is written as the literal "<Null>", so the record
            // always has five non-null parameters. This covers setting a formula for the first
            // time and clearing one.
            var oldFormulaName = oldFormula?.Name ?? "<Null>";
            var newFormulaName = newFormula?.Name ?? "<Null>";
            var sourceObjectId = sourceLinkable.ObjectId;
            var sourceObjectTypeId = sourceLinkable.TypeId;
            var referenceId = GetReferenceId(sourceLinkable);
            try
            {
                // The link instance must also implement IPropertyOwner; otherwise the cast throws
                // inside the try, and an error record is written before the exception is rethrown.
                settingAction((IPropertyOwner)linkInstance, contractPropertySource, newFormula);
                _logger.AddEventRecord(
                    EventKind.PropertyFormulaChanged,
                    new[]
                    {
                        linkInstanceNamePart,
                        propertyDisplayName,
                        contractName,
                        oldFormulaName,
                        newFormulaName,
                    },
                    sourceObjectId,
                    sourceObjectTypeId,
                    referenceId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                    EventKind.PropertyFormulaChangeFailed,
                    new[]
                    {
                        linkInstanceNamePart,
                        propertyDisplayName,
                        contractName,
                        oldFormulaName,
                        newFormulaName,
                        ex.Message,
                    },
                    sourceObjectId,
                    sourceObjectTypeId,
                    referenceId);
                throw;
            }
        }

        /// <summary>
        /// Создает и вызывает <see cref="Action"/>, который установит значения свойств и запишет информацию об операциии в лог.
        /// </summary>
        /// <param name="settingAction">
        /// Метод установки признака для свойства.
        /// </param>
        /// <param name="linkInstance">
        /// Экземпляр ассоциации.
        /// </param>
        /// <param name="contractPropertySource">
        /// Источник информации о контрактном свойстве.
        /// </param>
        /// <param name="oldUsePropertyValue">
        /// Признак отсутствия необходимости вычислять значение свойства при наличии и использовании формулы для ее вычисления.
        /// </param>
        /// <param name="newUsePropertyValue">
        /// Признак отсутствия необходимости вычислять значение свойства при наличии и использовании формулы для ее вычисления.
        /// </param>
        public void LogSettingUsePropertyValueForEvaluationOfProperty(
            Action<IPropertyOwner, IContractPropertySource, bool> settingAction,
            ILinkInstance linkInstance,
            IContractPropertySource contractPropertySource,
            bool oldUsePropertyValue,
            bool newUsePropertyValue)
        {
            var linkInstanceNamePart = GetLinkInstanceNamePart(linkInstance);
            var sourceLinkable = linkInstance.SourceLinkableItem;
            var propertyDisplayName = contractPropertySource.DisplayName;
            var contractName = contractPropertySource.Contract.Name;
            // Booleans are recorded via ToString, so the log shows "True" or "False" regardless of
            // culture.
            var oldUsePropertyValueName = oldUsePropertyValue.ToString();
            var newUsePropertyValueName = newUsePropertyValue.ToString();
            var sourceObjectId = sourceLinkable.ObjectId;
            var sourceObjectTypeId = sourceLinkable.TypeId;
            var referenceId = GetReferenceId(sourceLinkable);
            try
            {
                settingAction(linkInstance, contractPropertySource, newUsePropertyValue);
                _logger.AddEventRecord(
                    EventKind.PropertyUsePropertyValueForEvaluationChanged,
                    new[]
                    {
                        linkInstanceNamePart,
                        propertyDisplayName,
                        contractName,
                        oldUsePropertyValueName,
                        newUsePropertyValueName,
                    },
                    sourceObjectId,
                    sourceObjectTypeId,
                    referenceId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                    EventKind.PropertyUsePropertyValueForEvaluationChangeFailed,
                    new[]
                    {
                        linkInstanceNamePart,
                        propertyDisplayName,
                        contractName,
                        oldUsePropertyValueName,
                        newUsePropertyValueName,
                        ex.Message,
                    },
                    sourceObjectId,
                    sourceObjectTypeId,
                    referenceId);
                throw;
            }
        }

        /// <summary>
        /// Создает и вызывает <see cref="Action"/>, который включит (если контракт еще не был включен) в состав контрактов конструктивного объекта экземпляр контракта непосредственно сам контракт и запишет информацию об операциии в лог.
        /// </summary>
        /// <param name="realizingFunc">
        /// Метод включения в состав контрактов конструктивного объекта.
        /// </param>
        /// <param name="linkInstance">
        /// Экземпляр ассоциации.
        /// </param>
        /// <param name="contract">
        /// Контракт, реализацию которого необходимо включить в состав контрактов конструктивного объекта
        /// </param>
        /// <returns>
        /// Реализация контракта или значение по умолчанию объекта, если реализацию получить не удалось.
        /// </returns>
        public IContractRealization LogRealizingOwnContract(
            Func<IPropertyOwner, IContract, IContractRealization> realizingFunc,
            ILinkInstance linkInstance,
            IContract contract)
        {
            var linkInstanceNamePart = GetLinkInstanceNamePart(linkInstance);
            var sourceLinkable = linkInstance.SourceLinkableItem;
            var contractName = contract.Name;
            var sourceObjectId = sourceLinkable.ObjectId;
            var sourceObjectTypeId = sourceLinkable.TypeId;
            var referenceId = GetReferenceId(sourceLinkable);
            try
            {
                // An existing realization is returned without calling realizingFunc and without
                // writing a record, so repeated calls are idempotent and log only the first
                // realization.
                var contractRealization = linkInstance.GetContractRealization(contract);
                if (contractRealization != null)
                    return contractRealization;

                contractRealization = realizingFunc(linkInstance, contract);
                // A null result from realizingFunc is treated as "nothing realized": null is
                // returned and no success or failure record is written.
                if (contractRealization == null)
                    return null;

                _logger.AddEventRecord(
                    EventKind.ContractRealizingSucceeded,
                    new[]
                    {
                        linkInstanceNamePart,
                        contractName,
                    },
                    sourceObjectId,
                    sourceObjectTypeId,
                    referenceId);

                return contractRealization;
            }
            catch (Exception ex)
            {
                // Failure is written with AddEventRecord, not AddErrorRecord as in the property
                // methods; the choice of event kind alone marks it as a failure.
                _logger.AddEventRecord(
                    EventKind.ContractRealizingFailed,
                    new[]
                    {
                        linkInstanceNamePart,
                        contractName,
                        ex.Message,
                    },
                    sourceObjectId,
                    sourceObjectTypeId,
                    referenceId);
                throw;
            }
        }

        /// <summary>
        /// Создает и вызывает <see cref="Func{TResult}"/>, который исключит из состава контрактов конструктивного объекта контракт (если контракт не был исключен) и запишет информацию об операциии в лог.
        /// </summary>
        /// <param name="derealizingFunc">
        /// Метод исключит из состава контрактов конструктивного объекта.
        /// </param>
        /// <param name="linkInstance">
        /// Экземпляр ассоциации.
        /// </param>
        /// <param name="contract">
        /// Контракт, который необходимо исключить из состава контрактов конструктивного объекта.
        /// </param>
        /// <returns>
        /// Логическое значение, значение <paramref name="derealizingFunc"/>, полученное при вызове.
        /// </returns>
        public bool LogDerealizingOwnContract(
            Func<IPropertyOwner, IContract, bool> derealizingFunc,
            ILinkInstance linkInstance,
            IContract contract)
        {
            var linkInstanceNamePart = GetLinkInstanceNamePart(linkInstance);
            var sourceLinkable = linkInstance.SourceLinkableItem;
            var contractName = contract.Name;
            var sourceObjectId = sourceLinkable.ObjectId;
            var sourceObjectTypeId = sourceLinkable.TypeId;
            var referenceId = GetReferenceId(sourceLinkable);
            try
            {
                // A false result means nothing was removed. It is returned to the caller with no
                // record, so only actual removals appear in the log.
                if (!derealizingFunc(linkInstance, contract))
                    return false;

                _logger.AddEventRecord(
                    EventKind.ContractRemovingFromOwnContractsSucceeded,
                    new[]
                    {
                        linkInstanceNamePart,
                        contractName,
                    },
                    sourceObjectId,
                    sourceObjectTypeId,
                    referenceId);
                return true;
            }
            catch (Exception ex)
            {
                _logger.AddEventRecord(
                    EventKind.ContractRemovingFromOwnContractsFailed,
                    new[]
                    {
                        linkInstanceNamePart,
                        contractName,
                        ex.Message,
                    },
                    sourceObjectId,
                    sourceObjectTypeId,
                    referenceId);
                throw;
            }
        }

        /// <summary>
        /// Создает и вызывает <see cref="Action"/>, который добавит динамическое свойство в экземпляр ассоциации и запишет информацию об операциии в лог.
        /// </summary>
        /// <param name="addDynamicPropertyAction">
        /// Метод добавления динамического свойства.
        /// </param>
        /// <param name="linkInstance">
        /// Экземпляр ассоциации.
        /// </param>
        /// <param name="contractPropertySource">
        /// Источник информации о контрактном свойстве.
        /// </param>
        public void LogAddDynamicProperty(
            Action<IPropertyOwner, IContractPropertySource> addDynamicPropertyAction,
            ILinkInstance linkInstance,
            IContractPropertySource contractPropertySource)
        {
            var linkInstanceNamePart = GetLinkInstanceNamePart(linkInstance);
            var sourceLinkable = linkInstance.SourceLinkableItem;
            var propertyDisplayName = contractPropertySource.DisplayName;
            var contractName = contractPropertySource.Contract.Name;
            var sourceObjectId = sourceLinkable.ObjectId;
            var sourceObjectTypeId = sourceLinkable.TypeId;
            var referenceId = GetReferenceId(sourceLinkable);
            try
            {
                addDynamicPropertyAction(linkInstance, contractPropertySource);
                _logger.AddEventRecord(
                    EventKind.DynamicPropertyCreated,
                    new[]
                    {
                        linkInstanceNamePart,
                        propertyDisplayName,
                        contractName,
                    },
                    sourceObjectId,
                    sourceObjectTypeId,
                    referenceId);
            }
            catch (Exception ex)
            {
                // As with contract realization, the failure goes through AddEventRecord; the
                // exception message is appended as the last parameter before rethrowing.
                _logger.AddEventRecord(
                    EventKind.DynamicPropertyCreationFailed,
                    new[]
                    {
                        linkInstanceNamePart,
                        propertyDisplayName,
                        contractName,
                        ex.Message,
                    },
                    sourceObjectId,
                    sourceObjectTypeId,
                    referenceId);
                throw;
            }
        }

        /// <summary>
        /// Возвращает строку представления ассоциации.
        /// </summary>
        /// <param name="linkInstance">
        /// Ассоциация.
        /// </param>
        /// <returns>
        /// Строковое представление ассоциации.
        /// </returns>
        private static string GetLinkInstanceNamePart(ILinkInstance linkInstance)
        {
            var sourceLinkable = linkInstance.SourceLinkableItem;
            var destinationLinkable = linkInstance.DestinationLinkableItem;

            var sourceObjectName = sourceLinkable.LinkedElement.Name;
            var destinationObjectName = destinationLinkable.LinkedElement.Name;
            var linkDefinitionName = linkInstance.DestinationLink.LinkDefinitionEnd.Definition.Name;

            // Example: definition "Contains" between "Pump" and "Valve" gives "\"Contains\" между
            // объектами \"Pump\" и \"Valve\"". Null names render as empty strings inside the
            // quotes.
            return $"\"{linkDefinitionName}\" между объектами \"{sourceObjectName}\" и \"{destinationObjectName}\"";
        }

        private readonly EventLogger _logger;
        private readonly IConcept _ownConcept;
    }
}
