/*
 * Logs changes to document catalogs, such as property edits, appointed concepts and appointed
 * formulas. Each method runs the operation the caller passes as a delegate, then writes a success
 * record through EventLogger. If the operation throws, the method writes an error record with the
 * exception message and rethrows. Names and identifiers are mostly read before the operation runs,
 * so records describe the objects as they were beforehand. The last argument of each record is an
 * id taken from the catalog's Reference or from a reference passed in. The overrides of
 * BaseCatalogLogger take a generic catalog, and the two property-editing overrides cast it to
 * IDocumentCatalog to reach that reference.
 */
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using System;

namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    /// <summary>
    /// Класс, отвечающий за логирование изменений параметров документа.
    /// </summary>
    public class DocumentCatalogLogger : BaseCatalogLogger
    {
        /// <summary>
        /// Database event logger used by every method; stored as given, with no null check.
        /// </summary>
        private readonly EventLogger _logger;

        /// <summary>
        /// Конструктор класса <see cref="DocumentCatalogLogger"/>.
        /// </summary>
        /// <param name="logger">Логгер базы данных.</param>
        public DocumentCatalogLogger(EventLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Логгирует изменение параметра.
        /// </summary>
        /// <typeparam name="T">Тип изменяемого параметра.</typeparam>
        /// <typeparam name="TCatalog">Тип каталога, в котором производится изменение параметра.</typeparam>
        /// <param name="propertyEditingAction">Лямбда-выражение, описывающее изменение параметра.</param>
        /// <param name="catalog">Каталог, в котором производится изменение параметра.</param>
        /// <param name="displayPropertyName">Отображаемое имя параметра, для логгирования.</param>
        /// <param name="oldValue">Текущее значение изменяемого параметра.</param>
        /// <param name="newValue">Новое значение параметра.</param>
        public override void LogPropertyEditing<T, TCatalog>(Action<TCatalog, T, T> propertyEditingAction, TCatalog catalog, string displayPropertyName, T oldValue, T newValue)
        {
            // The name is captured before the edit, so editing the catalog's own name logs the
            // previous name.
            var catalogName = catalog.Name;
            // The reference id is only reachable through IDocumentCatalog. A catalog that does not
            // implement it yields null here.
            var documentCatalog = catalog as Wrapper.Properties.Extensions.Model.Documents.IDocumentCatalog;
            if (documentCatalog == null)
            {
                // This is thrown before the try, so the edit never runs and no error record is
                // written for a catalog of the wrong kind.
                throw new NullReferenceException(nameof(documentCatalog));
            }

            // The reference is read once, and its Id becomes the last argument of both the success
            // record and the error record.
            var contract = documentCatalog.Reference;
            try
            {
                propertyEditingAction(catalog, oldValue, newValue);

                // The arguments are property name, catalog name, old value and new value. Null
                // values stay null entries rather than empty text.
                _logger.AddEventRecord(EventKind.DocumentsCatalogPropertyEditing, new[] { displayPropertyName, catalogName, oldValue?.ToString(), newValue?.ToString() }, catalog.ObjectId, catalog.TypeId, contract.Id);
            }
            catch (Exception exception)
            {
                _logger.AddErrorRecord(EventKind.DocumentsCatalogPropertyEditingError, new[] { displayPropertyName, catalogName, oldValue?.ToString(), newValue?.ToString(), exception.Message }, catalog.ObjectId, catalog.TypeId, contract.Id);
                throw;
            }
        }

        /// <inheritdoc cref="LogPropertyEditing{T, TCatalog}(Action{TCatalog, T, T}, TCatalog, string, T, T)"/>
        public override void LogPropertyEditingWithoutValues<T, TCatalog>(Action<TCatalog, T, T> propertyEditingAction, TCatalog catalog, string displayPropertyName, T oldValue, T newValue)
        {
            // The cast and the early throw work exactly as in LogPropertyEditing: a catalog that
            // is not a document catalog fails before the action runs, and nothing is logged.
            var catalogName = catalog.Name;
            var documentCatalog = catalog as Wrapper.Properties.Extensions.Model.Documents.IDocumentCatalog;
            if (documentCatalog == null)
            {
                throw new NullReferenceException(nameof(documentCatalog));
            }

            var contract = documentCatalog.Reference;
            try
            {
                propertyEditingAction(catalog, oldValue, newValue);

                // The values are still passed to the action, but only the property name and
                // catalog name are recorded, in both the success record and the error record.
                _logger.AddEventRecord(EventKind.DocumentsCatalogPropertyEditingWithoutValues, new[] { displayPropertyName, catalogName }, catalog.ObjectId, catalog.TypeId, contract.Id);
            }
            catch (Exception exception)
            {
                _logger.AddErrorRecord(EventKind.DocumentsCatalogPropertyEditingWithoutValuesError, new[] { displayPropertyName, catalogName, exception.Message }, catalog.ObjectId, catalog.TypeId, contract.Id);
                throw;
            }
        }

        public override void LogAddAppointedConcept<TCatalog>(Action action, TCatalog catalog, Wrapper.Properties.Extensions.Model.Concepts.IConcept concept, Wrapper.Properties.Extensions.Model.StandardReferences.IReference reference)
        {
            // Both names are read before the action, so the record names the concept even if the
            // action changes it.
            var catalogName = catalog.Name;
            var conceptName = concept.Name;
            try
            {
                action();

                // Unlike the property-editing methods, the last argument here is the id of the
                // reference the caller passes, not one read from the catalog.
                _logger.AddEventRecord(EventKind.DocumentsCatalogAddingAppointedConcept, new[] { catalogName, conceptName }, catalog.ObjectId, catalog.TypeId, reference.Id);
            }
            catch (Exception exception)
            {
                _logger.AddErrorRecord(EventKind.DocumentsCatalogAddingAppointedConceptError, new[] { catalogName, conceptName, exception.Message }, catalog.ObjectId, catalog.TypeId, reference.Id);
                throw;
            }
        }

        public override bool LogRemoveAppointedConcept<TCatalog>(Func<bool> func, TCatalog catalog, Wrapper.Properties.Extensions.Model.Concepts.IConcept concept, Wrapper.Properties.Extensions.Model.StandardReferences.IReference reference)
        {
            var catalogName = catalog.Name;
            var conceptName = concept.Name;
            try
            {
                // The delegate's result decides whether a record is written. For example, if it
                // returns false, false is returned and nothing is logged at all.
                var result = func();

                if(result)
                    _logger.AddEventRecord(EventKind.DocumentsCatalogRemovingAppointedConcept, new[] { catalogName, conceptName }, catalog.ObjectId, catalog.TypeId, reference.Id);

                return result;
            }
            catch (Exception exception)
            {
                // An exception is logged whatever the delegate would have returned, and then
                // rethrown.
                _logger.AddErrorRecord(EventKind.DocumentsCatalogRemovingAppointedConceptError, new[] { catalogName, conceptName, exception.Message }, catalog.ObjectId, catalog.TypeId, reference.Id);
                throw;
            }
        }

        /// <summary>
        /// Логгирует изменение параметра назначенного документу понятию.
        /// </summary>
        /// <param name="action">Действие, в котором производилось изменение параметра назначенного документу понятия.</param>
        /// <param name="documentCatalog">Каталог, в котором производилось изменение параметра назначенного документу понятия.</param>
        /// <param name="concept">Понятие, назначенное документу.</param>
        /// <param name="propertyName">Отображаемое имя параметра, для логгирования.</param>
        /// <param name="newValue">Новое значение параметра.</param>
        public void LogAppointedConceptPropertyChanging(Action action, Wrapper.Properties.Extensions.Model.Documents.IDocumentCatalog documentCatalog, Wrapper.Properties.Extensions.Model.Concepts.IConcept concept, string propertyName, object oldValue, object newValue)
        {
            // The catalog and concept names are captured before the action, so the record reflects
            // them as they were when the change started.
            var catalogName = documentCatalog.Name;
            var conceptName = concept.Name;

            try
            {                
                action();
                
                // The argument order here is concept name, catalog name, property name, old value,
                // new value. This differs from LogPropertyEditing, where the property name comes
                // first.
                _logger.AddEventRecord(EventKind.DocumentsCatalogAppointedConceptPropertyChanging, new[] { conceptName, catalogName, propertyName, oldValue?.ToString(), newValue?.ToString() }, documentCatalog.ObjectId, documentCatalog.TypeId, documentCatalog.Reference.Id);
            }
            catch (Exception exception)
            {
                // Here the reference id is read again from the catalog, not captured before the
                // action as in the formula methods below.
                _logger.AddErrorRecord(EventKind.DocumentsCatalogAppointedConceptPropertyChangingError, new[] { conceptName, catalogName, propertyName, oldValue?.ToString(), newValue?.ToString(), exception.Message }, documentCatalog.ObjectId, documentCatalog.TypeId, documentCatalog.Reference.Id);
                throw;
            }
        }

        /// <summary>
        /// Логгирует добавление формулы.
        /// </summary>
        /// <param name="addingFunc">Функция добавления формулы.</param>
        /// <param name="formulaTargetQualifier">Цель формулы.</param>
        /// <param name="documentCatalog">Каталог, в котором производилось изменение назначения формулы.</param>
        /// <param name="formula">Добавляемая формула.</param>
        public Wrapper.Properties.Extensions.Model.Formulas.IAppointedFormula LogAddingAppointedFormula(Func<Wrapper.Properties.Extensions.Model.Formulas.IFormulaTargetQualifier, Wrapper.Properties.Extensions.Model.Formulas.IFormulaAppointer, Wrapper.Properties.Extensions.Model.Formulas.IFormula, Wrapper.Properties.Extensions.Model.Formulas.IAppointedFormula> addingFunc, Wrapper.Properties.Extensions.Model.Formulas.IFormulaTargetQualifier formulaTargetQualifier, Wrapper.Properties.Extensions.Model.Documents.IDocumentCatalog documentCatalog, Wrapper.Properties.Extensions.Model.Formulas.IFormula formula)
        {
            // Every value used in the records is read up front. Both the success path and the
            // failure path therefore use the same values, and nothing is re-read from objects the
            // failed operation may have partly changed.
            var catalogName = documentCatalog.Name;
            var targetName = formulaTargetQualifier.DisplayName;
            var targetContractName = formulaTargetQualifier.Contract.Name;
            var objectId = documentCatalog.ObjectId;
            var typeId = documentCatalog.TypeId;
            var contractId = documentCatalog.Reference.Id;
            var formulaName = formula.Name;

            try
            {
                // The catalog is cast to IFormulaAppointer inside the try. A catalog that does not
                // implement it throws InvalidCastException, which is logged as an adding error and
                // rethrown.
                var appointed = addingFunc(formulaTargetQualifier, (Wrapper.Properties.Extensions.Model.Formulas.IFormulaAppointer)documentCatalog, formula);

                // The record is written before the new appointed formula is returned, so the
                // caller only gets a result once the success record has been written.
                _logger.AddEventRecord(EventKind.DocumentsCatalogAddingAppointedFormula, new[] { catalogName, formulaName, targetName, targetContractName }, objectId, typeId, contractId);

                return appointed;
            }
            catch (Exception exception)
            {
                
                // On failure nothing is returned; the error record reuses the captured values plus
                // the exception message.
                _logger.AddErrorRecord(EventKind.DocumentsCatalogAddingAppointedFormulaError, new[] { catalogName, formulaName, targetName, targetContractName, exception.Message }, objectId, typeId, contractId);
                throw;
            }
        }

        /// <summary>
        /// Логгирует удаление формулы.
        /// </summary>
        /// <param name="removingAction">Действие удаления формулы.</param>
        /// <param name="formulaTargetQualifier">Цель формулы.</param>
        /// <param name="documentCatalog">Каталог, в котором производилось изменение назначения формулы.</param>
        /// <param name="formula">Удаляемая формула.</param>
        public void LogRemovingAppointedFormula(Action<Wrapper.Properties.Extensions.Model.Formulas.IFormulaTargetQualifier, Wrapper.Properties.Extensions.Model.Formulas.IFormulaAppointer, Wrapper.Properties.Extensions.Model.Formulas.IFormula> removingAction, Wrapper.Properties.Extensions.Model.Formulas.IFormulaTargetQualifier formulaTargetQualifier, Wrapper.Properties.Extensions.Model.Documents.IDocumentCatalog documentCatalog, Wrapper.Properties.Extensions.Model.Formulas.IFormula formula)
        {
            // Values are captured before removal, so the record can still name the formula and its
            // target after the appointment is gone.
            var catalogName = documentCatalog.Name;
            var targetName = formulaTargetQualifier.DisplayName;
            var targetContractName = formulaTargetQualifier.Contract.Name;
            var objectId = documentCatalog.ObjectId;
            var typeId = documentCatalog.TypeId;
            var contractId = documentCatalog.Reference.Id;
            var formulaName = formula.Name;

            try
            {
                // The same interface cast as in LogAddingAppointedFormula; a failed cast is logged
                // as a removal error.
                removingAction(formulaTargetQualifier, (Wrapper.Properties.Extensions.Model.Formulas.IFormulaAppointer)documentCatalog, formula);

                _logger.AddEventRecord(EventKind.DocumentsCatalogRemovingAppointedFormula, new[] { catalogName, formulaName, targetName, targetContractName }, objectId, typeId, contractId);
            }
            catch (Exception exception)
            {
                _logger.AddErrorRecord(EventKind.DocumentsCatalogRemovingAppointedFormulaError, new[] { catalogName, formulaName, targetName, targetContractName, exception.Message }, objectId, typeId, contractId);
                throw;
            }
        }

        /// <summary>
        /// Логгирует изменение формулы.
        /// </summary>
        /// <param name="changingAction">Действие изменения формулы.</param>
        /// <param name="appointedFormula">Назначения формулы.</param>
        /// <param name="documentCatalog">Каталог, в котором производилось изменение назначения формулы.</param>
        /// <param name="oldFormula">Старая версия формулы.</param>
        /// <param name="newFormula">Обновленная версия формулы.</param>
        public void LogChangingAppointedFormula(Action<Wrapper.Properties.Extensions.Model.Formulas.IAppointedFormula, Wrapper.Properties.Extensions.Model.Formulas.IFormula> changingAction, Wrapper.Properties.Extensions.Model.Formulas.IAppointedFormula appointedFormula, Wrapper.Properties.Extensions.Model.Documents.IDocumentCatalog documentCatalog, Wrapper.Properties.Extensions.Model.Formulas.IFormula oldFormula, Wrapper.Properties.Extensions.Model.Formulas.IFormula newFormula)
        {
            var catalogName = documentCatalog.Name;
            // The target is taken from the existing appointed formula rather than passed in, and
            // it is read before the change.
            var formulaTargetQualifier = appointedFormula.FormulaTargetQualifier;
            var targetName = formulaTargetQualifier.DisplayName;
            var targetContractName = formulaTargetQualifier.Contract.Name;
            var objectId = documentCatalog.ObjectId;
            var typeId = documentCatalog.TypeId;
            var contractId = documentCatalog.Reference.Id;
            // The old formula is only used for its name in the records; the action receives just
            // the appointed formula and the new formula.
            var oldFormulaName = oldFormula.Name;
            var newFormulaName = newFormula.Name;

            try
            {
                changingAction(appointedFormula, newFormula);

                // The arguments are catalog name, target name, target contract name, old formula
                // name and new formula name. The error record adds the exception message after
                // these.
                _logger.AddEventRecord(EventKind.DocumentsCatalogChangingAppointedFormula, new[] { catalogName, targetName, targetContractName, oldFormulaName, newFormulaName }, objectId, typeId, contractId);
            }
            catch (Exception exception)
            {
                _logger.AddErrorRecord(EventKind.DocumentsCatalogChangingAppointedFormulaError, new[] { catalogName, targetName, targetContractName, oldFormulaName, newFormulaName, exception.Message }, objectId, typeId, contractId);
                throw;
            }
        }
    }
}
