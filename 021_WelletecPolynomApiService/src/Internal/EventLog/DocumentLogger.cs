/*
 * Wraps each document operation (create, edit, delete, move, copy, formula, contract and
 * dynamic-property changes) so that it runs a caller-supplied delegate and then writes a success
 * or failure record to the shared EventLogger. Most methods follow one pattern: read the names,
 * ids and group reference id before the delegate runs, run it inside try, log success when it
 * returns, and in catch log the exception message and rethrow. Rethrowing with throw means the
 * caller still sees the original exception. The group reference id comes from GetReferenceId
 * everywhere except LogCreating, where no document exists yet. Property value changes and
 * contract-part formatting are handed to the static PropertyOwnerLogger helpers together with
 * _ownConcept.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using System;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
    public class DocumentLogger
    {
        /// <summary>
        /// Target for every record this class writes.
        /// </summary>
        private readonly EventLogger _logger;
        /// <summary>
        /// May be null; it is only passed on to PropertyOwnerLogger, both for formatting the
        /// contract part of a property and for value-changing records.
        /// </summary>
        private readonly IConcept? _ownConcept;

        public DocumentLogger(EventLogger logger, IConcept? ownConcept)
        {
            _logger = logger;
            _ownConcept = ownConcept;
        }

        /// <summary>
        /// Runs creatingFunc, then logs the new document's name, ObjectId and TypeId under the
        /// target group's id, and returns the document unchanged.
        /// </summary>
        public IDocument LogCreating(
            Func<IDocument> creatingFunc,
            IDocumentGroup group)
        {
            // Read from the group rather than through GetReferenceId because there is no document
            // before creatingFunc runs, and the id is needed on the failure path too.
            var id = group.StructureItemReference.Id;

            try
            {
                var document = creatingFunc();

                _logger.AddEventRecord(
                    EventKind.DocumentCreationResult_Success,
                    parameters: new[]
                    {
                        document.Name
                    },
                    document.ObjectId, document.TypeId, id);

                return document;
            }
            catch (Exception ex)
            {
                // No document was produced, so ObjectId and TypeId are logged as 0 and only the
                // group id ties the error record to a location.
                _logger.AddErrorRecord(
                    EventKind.DocumentCreationResult_Error,
                    parameters: new[]
                    {
                        ex.Message
                    },
                    0, 0, id);

                // throw; keeps the original stack trace, so logging is a side effect and not a
                // replacement for the exception.
                throw;
            }
        }

        /// <summary>
        /// Runs the editing action with both values and logs the property display name, the
        /// document name and both values as strings; a null value becomes a null parameter through
        /// ?. instead of failing.
        /// </summary>
        public void LogPropertyEditing<T>(
            Action<IDocument, T, T> propertyEditingAction,
            IDocument document,
            string displayPropertyName,
            T oldValue,
            T newValue)
        {
            // Name and reference id are read before the action runs, so both records name the
            // document as it was even if the edit renames it.
            var documentName = document.Name;
            var id = GetReferenceId(document);

            try
            {
                propertyEditingAction(document, oldValue, newValue);

                _logger.AddEventRecord(
                    EventKind.DocumentPropertyEditingResult_Success,
                    parameters: new[]
                    {
                        displayPropertyName,
                        documentName,
                        oldValue?.ToString(),
                        newValue?.ToString()
                    },
                    document.ObjectId, document.TypeId, id);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                    EventKind.DocumentPropertyEditingResult_Error,
                    parameters: new[]
                    {
                        displayPropertyName,
                        documentName,
                        oldValue?.ToString(),
                        newValue?.ToString(),
                        ex.Message
                    },
                    document.ObjectId, document.TypeId, id);

                throw;
            }
        }

        /// <summary>
        /// Same flow as LogPropertyEditing, but neither record carries the old or new value, only
        /// the property display name and document name; the values are still passed to the action.
        /// </summary>
        public void LogPropertyEditingWithoutValues<T>(
            Action<IDocument, T, T> propertyEditingAction,
            IDocument document,
            string displayPropertyName,
            T oldValue,
            T newValue)
        {
            var documentName = document.Name;
            var id = GetReferenceId(document);

            try
            {
                propertyEditingAction(document, oldValue, newValue);

                _logger.AddEventRecord(
                    EventKind.DocumentPropertyEditingWithoutValuesResult_Success,
                    parameters: new[]
                    {
                        displayPropertyName,
                        documentName
                    },
                    document.ObjectId, document.TypeId, id);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                    EventKind.DocumentPropertyEditingWithoutValuesResult_Error,
                    parameters: new[]
                    {
                        displayPropertyName,
                        documentName,
                        ex.Message
                    },
                    document.ObjectId, document.TypeId, id);

                throw;
            }
        }

        public void LogDeleting(
            Action deletingAction,
            IDocument document)
        {
            // Name and group reference id are read before deletingAction runs; ObjectId and TypeId
            // are still read from the document afterwards.
            var documentName = document.Name;
            var id = GetReferenceId(document);

            try
            {
                deletingAction();

                _logger.AddEventRecord(
                    EventKind.DocumentDeletingResult_Success,
                    parameters: new[]
                    {
                        documentName
                    },
                    document.ObjectId, document.TypeId, id);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                    EventKind.DocumentDeletingResult_Error,
                    parameters: new[]
                    {
                        documentName,
                        ex.Message
                    },
                    document.ObjectId, document.TypeId, id);

                throw;
            }
        }

        /// <summary>
        /// The parent names come from the caller rather than from the document, so the record shows
        /// exactly the names passed, in old-then-new order.
        /// </summary>
        public void LogMoving(
            Action movingAction,
            IDocument document,
            string oldParentName,
            string newParentName)
        {
            var documentName = document.Name;
            // Computed before movingAction, so both records use the owner group the document had
            // before the move.
            var id = GetReferenceId(document);

            try
            {
                movingAction();

                _logger.AddEventRecord(
                    EventKind.DocumentMovingResult_Success,
                    parameters: new[]
                    {
                        documentName,
                        oldParentName,
                        newParentName
                    },
                    document.ObjectId, document.TypeId, id);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                    EventKind.DocumentMovingResult_Error,
                    parameters: new[]
                    {
                        documentName,
                        oldParentName,
                        newParentName,
                        ex.Message
                    },
                    document.ObjectId, document.TypeId, id);

                throw;
            }
        }

        /// <summary>
        /// Runs copyingFunc on the source and returns the copy. The success record carries the
        /// copy's ObjectId and TypeId but the source's group reference id; the error record uses
        /// the source's ids because no copy exists.
        /// </summary>
        public IDocument LogCopying(
            Func<IDocument, IDocument> copyingFunc,
            IDocument document)
        {
            var sourceDocumentName = document.Name;
            var id = GetReferenceId(document);

            try
            {
                var copyDocument = copyingFunc(document);

                _logger.AddEventRecord(
                    EventKind.DocumentCopying_Success,
                    parameters: new[]
                    {
                        sourceDocumentName,
                        copyDocument.Name
                    },
                    copyDocument.ObjectId, copyDocument.TypeId, id);

                return copyDocument;
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                    EventKind.DocumentCopyingError,
                    parameters: new[]
                    {
                        sourceDocumentName,
                        ex.Message
                    },
                    document.ObjectId, document.TypeId, id);

                throw;
            }
        }

        /// <summary>
        /// Does no logging itself. It forwards to PropertyOwnerLogger.LogPropertyValueChanging with
        /// the document's name, group reference id, this logger and _ownConcept. The document is
        /// passed both as the owner given to the action and as a further argument.
        /// </summary>
        public void LogPropertyValueChanging(
            Action<IPropertyValueOwner, IPropertyQualifier, IPropertyValueProxy, IMeasureUnit> changingAction,
            IDocument document,
            IPropertyQualifier propertyQualifier,
            IPropertyValueProxy oldValue,
            IMeasureUnit oldMeasureUnit,
            IPropertyValueProxy newValue,
            IMeasureUnit newMeasureUnit)
        {
            var name = document.Name;

            // The four event kinds are passed as a positional array, so their order decides which
            // kind the helper receives in each slot; the final argument is the constant true.
            PropertyOwnerLogger.LogPropertyValueChanging(changingAction, document, propertyQualifier,
                oldValue, oldMeasureUnit, newValue, newMeasureUnit,
                GetReferenceId(document), name, document, new[]
                {
                    EventKind.PropertyValueChanging_Success_ClassSourcePropertyWithValue,
                    EventKind.PropertyValueChangingClassSource_Error,
                    EventKind.PropertyValueChanging_Success_ClassSourcePropertyWithoutValue,
                    EventKind.PropertyValueChanging_Success_DynamicPropertyWithValue
                }, _logger, _ownConcept, true);
        }

        /// <summary>
        /// Logs a re-evaluation only when it changed the value. The value is snapshotted as a proxy
        /// and formatted before evaluatingAction, snapshotted and formatted again after it, and the
        /// two proxies are compared.
        /// </summary>
        public void LogPropertyValueEvaluating(
            Action evaluatingAction,
            IConceptualProperty property,
            IDocument document)
        {
            // Display strings are built before try so that the catch block can put them in the
            // error record.
            var contractPartDisplay = PropertyOwnerLogger.FormatContractPart(property.Qualifier, _ownConcept);

            var propertyNameDisplay = PropertyOwnerLogger.FormatPropertyDisplayName(property.Qualifier);

            var referenceId = GetReferenceId(document);

            try
            {
                var oldValue = property.Value?.ToProxy();
                // The measure unit is read once, before the action, and used to format both the
                // old and the new value.
                var measureUnit = property.MeasureUnit;
                var oldValueDisplay = PropertyOwnerLogger.FormatValuePart(oldValue, measureUnit);

                evaluatingAction();

                var newValue = property.Value?.ToProxy();
                var newValueDisplay = PropertyOwnerLogger.FormatValuePart(newValue, measureUnit);

                var documentName = document.Name;
                // object.Equals treats two nulls as equal and otherwise uses the proxy's Equals.
                // For example, a value that stays null, or re-evaluates to an equal proxy,
                // produces no record at all.
                if (Equals(oldValue, newValue))
                {
                    return;
                }

                // Whether values appear in the record is decided from the old value, or from the
                // new value when the old one is null. If CanLogPropertyValue rejects it, only the
                // property name, contract part and document name are logged.
                var (eventLogKind, eventLogArgs) =
                    PropertyOwnerLogger.CanLogPropertyValue(oldValue ?? newValue)
                        ? (EventKind.DocumentPropertyValueEvaluate_Success_PropertyWithValue, new[]
                            {
                                propertyNameDisplay,
                                contractPartDisplay,
                                documentName,
                                oldValueDisplay,
                                newValueDisplay
                            })
                        : (EventKind.DocumentPropertyValueEvaluate_Success_PropertyWithoutValue, new[]
                        {
                            propertyNameDisplay,
                            contractPartDisplay,
                            documentName
                        });

                _logger.AddEventRecord(eventLogKind, eventLogArgs, document.ObjectId, document.TypeId, referenceId);
            }
            catch (Exception ex)
            {
                // Read again because documentName is declared inside try and is out of scope here.
                var docName = document.Name;
                _logger.AddErrorRecord(
                    EventKind.DocumentPropertyValueEvaluate_Error,
                    parameters: new[]
                    {
                        propertyNameDisplay,
                        contractPartDisplay,
                        docName,
                        ex.Message
                    },
                    document.ObjectId, document.TypeId, referenceId);

                throw;
            }
        }

        /// <summary>
        /// Called by every instance method except LogCreating, always before any try block. If
        /// OwnerGroup is null, the resulting NullReferenceException occurs before the delegate runs
        /// and nothing is logged.
        /// </summary>
        private static Guid GetReferenceId(IDocument document)
        {
            return document.OwnerGroup.StructureItemReference.Id;
        }

        /// <summary>
        /// Only newFormula is passed to settingAction; oldFormula is used solely for the log text.
        /// </summary>
        public void LogSettingFormulaToProperty(
            Action<IPropertyOwner, IContractPropertySource, IFormula> settingAction,
            IDocument document,
            IContractPropertySource contractPropertySource,
            IFormula? oldFormula,
            IFormula? newFormula)
        {
            var docName = document.Name;
            var propName = contractPropertySource.DisplayName;
            var contractName = contractPropertySource.Contract.Name;
            // A missing formula is logged as the literal <Null>. For example, clearing a formula
            // named F logs F as old and <Null> as new.
            var oldFormulaName = oldFormula?.Name ?? "<Null>";
            var newFormulaName = newFormula?.Name ?? "<Null>";

            // Every value is captured before try, so the success and error records carry identical
            // parameters and ids whatever the action changes.
            var docId = document.ObjectId;
            var docTypeId = document.TypeId;

            var referenceId = GetReferenceId(document);

            try
            {
                settingAction(document, contractPropertySource, newFormula);

                _logger.AddEventRecord(
                    EventKind.DocumentSetFormulaToProperty_Success,
                    parameters: new[]
                    {
                        docName,
                        propName,
                        contractName,
                        oldFormulaName,
                        newFormulaName
                    },
                    docId, docTypeId, referenceId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                    EventKind.DocumentSetFormulaToProperty_Error,
                    parameters: new[]
                    {
                        docName,
                        propName,
                        contractName,
                        oldFormulaName,
                        newFormulaName,
                        ex.Message
                    },
                    docId, docTypeId, referenceId);

                throw;
            }
        }

        /// <summary>
        /// Same pattern as formula setting, but for a bool flag. Only the new flag goes to
        /// settingAction, and both flags are logged as the strings from bool.ToString, True or
        /// False.
        /// </summary>
        public void LogSettingUsePropertyValueForEvaluationOfProperty(
            Action<IPropertyOwner, IContractPropertySource, bool> settingAction,
            IDocument document,
            IContractPropertySource contractPropertySource,
            bool oldUsePropertyValue,
            bool newUsePropertyValue)
        {
            var docName = document.Name;
            var propName = contractPropertySource.DisplayName;
            var contractName = contractPropertySource.Contract.Name;

            var docId = document.ObjectId;
            var docTypeId = document.TypeId;

            var referenceId = GetReferenceId(document);
            var oldUsePropertyValueString = oldUsePropertyValue.ToString();
            var newUsePropertyValueString = newUsePropertyValue.ToString();

            try
            {
                settingAction(document, contractPropertySource, newUsePropertyValue);
                _logger.AddEventRecord(
                    EventKind.DocumentSetUsePropertyValueForEvaluationOfProperty_Success,
                    parameters: new[]
                    {
                        docName,
                        propName,
                        contractName,
                        oldUsePropertyValueString,
                        newUsePropertyValueString
                    },
                    docId, docTypeId, referenceId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(
                    EventKind.DocumentSetUsePropertyValueForEvaluationOfProperty_Error,
                    parameters: new[]
                    {
                        docName,
                        propName,
                        contractName,
                        oldUsePropertyValueString,
                        newUsePropertyValueString,
                        ex.Message
                    },
                    docId, docTypeId, referenceId);

                throw;
            }
        }

        /// <summary>
        /// If the document already realizes the contract, returns that realization without calling
        /// realizingFunc or logging. Otherwise calls realizingFunc and logs success only when it
        /// returns non-null.
        /// </summary>
        public IContractRealization? LogRealizingOwnContract(
            Func<IPropertyOwner, IContract, IContractRealization?> realizingFunc,
            IDocument document,
            IContract contract)
        {
            var docName = document.Name;
            var contractName = contract.Name;

            var docId = document.ObjectId;
            var docTypeId = document.TypeId;

            var referenceId = GetReferenceId(document);

            try
            {
                // This lookup sits inside try, so an exception from GetContractRealization is also
                // logged with the error kind and rethrown.
                var existingContractRealization = document.GetContractRealization(contract);
                if (existingContractRealization != null)
                {
                    return existingContractRealization;
                }

                var contractRealization = realizingFunc(document, contract);
                if (contractRealization == null)
                {
                    // A null result passes through without any record, so callers must read null
                    // as no realization created.
                    return null;
                }

                _logger.AddEventRecord(
                    EventKind.DocumentRealizingOwnContract_Success,
                    parameters: new[]
                    {
                        docName,
                        contractName
                    },
                    docId, docTypeId, referenceId);

                return contractRealization;
            }
            catch (Exception ex)
            {
                // Unlike most methods here, the failure goes through AddEventRecord rather than
                // AddErrorRecord, with the error kind and the exception message as parameters.
                _logger.AddEventRecord(
                    EventKind.DocumentRealizingOwnContract_Error,
                    parameters: new[]
                    {
                        docName,
                        contractName,
                        ex.Message
                    },
                    docId, docTypeId, referenceId);

                throw;
            }
        }

        /// <summary>
        /// Returns the delegate's result. A false result is returned without writing any record, so
        /// only an actual derealization is logged.
        /// </summary>
        public bool LogDerealizingOwnContract(
            Func<IPropertyOwner, IContract, bool> derealizingFunc,
            IDocument document,
            IContract contract)
        {
            var docName = document.Name;
            var contractName = contract.Name;

            var docId = document.ObjectId;
            var docTypeId = document.TypeId;

            var referenceId = GetReferenceId(document);

            try
            {
                var successDerealizing = derealizingFunc(document, contract);
                if (!successDerealizing)
                {
                    return false;
                }

                _logger.AddEventRecord(
                    EventKind.DocumentDerealizingOwnContract_Success,
                    parameters: new[]
                    {
                        docName,
                        contractName
                    },
                    docId, docTypeId, referenceId);

                return true;
            }
            catch (Exception ex)
            {
                _logger.AddEventRecord(
                    EventKind.DocumentDerealizingOwnContract_Error,
                    parameters: new[]
                    {
                        docName,
                        contractName,
                        ex.Message
                    },
                    docId, docTypeId, referenceId);

                throw;
            }
        }

        /// <summary>
        /// Runs the add action for the given property source and logs the document name, property
        /// display name and contract name. The failure record adds the exception message and is
        /// also written through AddEventRecord.
        /// </summary>
        public void LogAddDynamicProperty(
            Action<IPropertyOwner, IContractPropertySource> addDynamicPropertyAction,
            IDocument document,
            IContractPropertySource contractPropertySource)
        {
            var docName = document.Name;
            var propName = contractPropertySource.DisplayName;
            var contractName = contractPropertySource.Contract.Name;

            var docId = document.ObjectId;
            var docTypeId = document.TypeId;

            var referenceId = GetReferenceId(document);

            try
            {
                addDynamicPropertyAction(document, contractPropertySource);
                _logger.AddEventRecord(
                    EventKind.DocumentAddingDynamicProperty_Success,
                    parameters: new[]
                    {
                        docName,
                        propName,
                        contractName,
                    },
                    docId, docTypeId, referenceId);
            }
            catch (Exception ex)
            {
                _logger.AddEventRecord(
                    EventKind.DocumentAddingDynamicPropertyError,
                    parameters: new[]
                    {
                        docName,
                        propName,
                        contractName,
                        ex.Message
                    },
                    docId, docTypeId, referenceId);

                throw;
            }
        }
    }
}
