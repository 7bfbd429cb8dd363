/*
 * Wraps changes to link definitions, their ends, link instances, end scopes, scope conditions and
 * appointed concepts so that each change is written to the event log. Most methods follow one
 * pattern: read names and ids for the record, run the caller's delegate that makes the change,
 * then write a success event through the shared EventLogger. If the delegate throws, they write
 * the matching error event with the exception message and rethrow. Methods whose delegate returns
 * bool log success only on true. The scope-condition value change hands its work and logging to
 * PropertyOwnerLogger instead.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using System;
    using System.Collections.Generic;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
    /// <summary>
    /// Holds no state besides the injected logger, so one instance can serve every call that shares
    /// it; each method pairs a success event kind with a matching error kind.
    /// </summary>
    public class LinkDefinitionLogger
        {
        /// <summary>
        /// Every success and error record from this class goes through this one logger; it is set
        /// once in the constructor and never replaced.
        /// </summary>
        private readonly EventLogger _logger; //поле в котором храниться сущность, которая производит запись в журнал

        /// <summary>
        /// The logger is stored as given; a null logger is not rejected here, so the first
        /// AddEventRecord or AddErrorRecord call would throw instead.
        /// </summary>
        public LinkDefinitionLogger(EventLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Создает лог при создании Типа связи
        /// </summary>
        public ILinkDefinition LogCreating (Func<ILinkDefinition> creatingFunc)
        {
            // The creating delegate runs inside the try so a failure is logged; no object exists
            // yet, so the error record carries only the exception message and no object or type
            // id.
            try
            {
                var linkDef = creatingFunc();
                // The record needs the new object's Name, ObjectId and TypeId, so it can only be
                // written after creatingFunc has returned it.
                _logger.AddEventRecord(EventKind.TLinkDefinitionCreating, new []{ linkDef.Name }, linkDef.ObjectId, linkDef.TypeId);
                return linkDef;
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkDefinitionCreatingError, new[] { ex.Message });
                // A bare throw rethrows the original exception with its stack trace, so callers
                // see the same failure after it has been logged.
                throw;
            }
        }

        /// <summary>
        /// Вызывает делегат, который вносит изменения определённого свойства Типа связи, и создает лог.
        /// </summary>
        public void LogPropertyEditing<T>(Action<ILinkDefinition, T, T> propertyEditingAction, ILinkDefinition linkDefinition, string displayPropertyName, T oldValue, T newValue)
        {
            // The name is read before the delegate runs, so editing the name itself still logs the
            // name before the change; for a rename of "A" to "B" the record holds link name "A",
            // old "A", new "B".
            var linkDefinitionName = linkDefinition.Name;
            try
            {
                // The logger only forwards oldValue and newValue; what the delegate does with them
                // is decided by the caller.
                propertyEditingAction(linkDefinition, oldValue, newValue);
                // Arguments go in the order property display name, link name, old value, new
                // value; null values become null entries through ?.ToString() instead of throwing.
                _logger.AddEventRecord(EventKind.TLinkDefinitionPropertyEditing, new []{ displayPropertyName, linkDefinitionName, oldValue?.ToString(), newValue?.ToString() }, linkDefinition.ObjectId, linkDefinition.TypeId);
            }
            catch (Exception ex)
            {
                // The error record repeats the same four arguments and appends the exception
                // message as a fifth.
                _logger.AddErrorRecord(EventKind.TLinkDefinitionPropertyEditingError, new []{ displayPropertyName, linkDefinitionName, oldValue?.ToString(), newValue?.ToString(), ex.Message }, linkDefinition.ObjectId, linkDefinition.TypeId);
                throw;
            }
        }

        /// <summary>
        /// Вызывает делегат, который вносит изменения определённого свойства Типа связи, и создает лог.
        /// Для свойств, в которых не фиксируются старое и новое значения.
        /// </summary>
        public void LogPropertyEditingWithoutValues<T>(Action<ILinkDefinition, T, T> propertyEditingAction, ILinkDefinition linkDefinition, string displayPropertyName, T oldValue, T newValue)
        {
            // Same flow as LogPropertyEditing, but oldValue and newValue only reach the delegate;
            // they are never converted to strings or written to either record.
            var linkDefinitionName = linkDefinition.Name;
            try
            {
                propertyEditingAction(linkDefinition, oldValue, newValue);
                // The success record holds just the property display name and the link name
                // captured before the edit.
                _logger.AddEventRecord(EventKind.TLinkDefinitionPropertyEditingWithoutValues, new[] { displayPropertyName, linkDefinitionName }, linkDefinition.ObjectId, linkDefinition.TypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkDefinitionPropertyEditingWithoutValuesError, new[] { displayPropertyName, linkDefinitionName, ex.Message }, linkDefinition.ObjectId, linkDefinition.TypeId);
                throw;
            }
        }

        /// <summary>
        /// Вызывает делегат, который вносит изменения определённого свойства Окончания типа связи, и создает лог.
        /// </summary>
        public void LogLinkDefEndPropertyEditing<T>(Action<ILinkDefinitionEnd, T, T> propertyEditingAction, ILinkDefinition linkDefinition, ILinkDefinitionEnd linkDefinitionEnd, string displayPropertyName, T oldValue, T newValue)
        {
            // Both names are captured before the delegate runs, so renaming the end or the
            // definition is still logged under the names it had before.
            var linkDefinitionName = linkDefinition.Name;
            var linkDefinitionEndName = linkDefinitionEnd.Name;
            try
            {
                // The delegate receives the end, not the definition; the definition serves only
                // for the link name and for the ids the record is filed under.
                propertyEditingAction(linkDefinitionEnd, oldValue, newValue);
                // Order is property, end name, link name, old value, new value, and the record
                // uses the parent definition's ObjectId and TypeId rather than the end's.
                _logger.AddEventRecord(EventKind.TLinkDefinitionEndPropertyEditing, new[] { displayPropertyName, linkDefinitionEndName, linkDefinitionName, oldValue?.ToString(), newValue?.ToString() }, linkDefinition.ObjectId, linkDefinition.TypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkDefinitionEndPropertyEditingError, new[] { displayPropertyName, linkDefinitionEndName, linkDefinitionName, oldValue?.ToString(), newValue?.ToString(), ex.Message }, linkDefinition.ObjectId, linkDefinition.TypeId);
                throw;
            }
        }

        /// <summary>
        /// Вызывает делегат, который вносит изменения определённого свойства Окончания типа связи, и создает лог.
        /// Для свойств, в которых не фиксируются старое и новое значения.
        /// </summary>
        public void LogLinkDefEndPropertyEditingWithoutValues<T>(Action<ILinkDefinitionEnd, T, T> propertyEditingAction, ILinkDefinition linkDefinition, ILinkDefinitionEnd linkDefinitionEnd, string displayPropertyName, T oldValue, T newValue)
        {
            // Variant for ends that keeps old and new values out of the log: records hold
            // property, end name and link name, plus the exception message on error.
            var linkDefinitionName = linkDefinition.Name;
            var linkDefinitionEndName = linkDefinitionEnd.Name;
            try
            {
                propertyEditingAction(linkDefinitionEnd, oldValue, newValue);
                _logger.AddEventRecord(EventKind.TLinkDefinitionEndPropertyEditingWithoutValues, new[] { displayPropertyName, linkDefinitionEndName, linkDefinitionName }, linkDefinition.ObjectId, linkDefinition.TypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkDefinitionEndPropertyEditingWithoutValuesError, new[] { displayPropertyName, linkDefinitionEndName, linkDefinitionName, ex.Message }, linkDefinition.ObjectId, linkDefinition.TypeId);
                throw;
            }
        }

        /// <summary>
        /// Создает лог при удалении Типа связи
        /// </summary>
        /// <param name="deletingAction">Делегат, который вносит изменения, связанные с удалением Типа связи (помимо удаления, удаляются connectors с ним связанные), и создает лог.</param>
        public void LogDeleting(Action deletingAction, ILinkDefinition linkDefinition)
        {
            // The name is taken before the deleting delegate runs, because the deletion may also
            // change what the object reports; the ids are read afterwards from the same reference.
            var linkDefinitionName = linkDefinition.Name;
            try
            {
                // The delegate takes no arguments, so the caller's closure decides what is
                // deleted; the logger only reports on linkDefinition.
                deletingAction();
                _logger.AddEventRecord(EventKind.TLinkDefinitionDeleting, new[] { linkDefinitionName }, linkDefinition.ObjectId, linkDefinition.TypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkDefinitionDeletingError, new[] { linkDefinitionName, ex.Message }, linkDefinition.ObjectId, linkDefinition.TypeId);
                throw;
            }
        }

        /// <summary>
        /// Перемещает Тип связи и создает лог
        /// </summary>
        public void LogMoving(Action<ILinkDefinition, ILinkDefGroup, ILinkDefGroup> movingAction, ILinkDefinition linkDefinition, ILinkDefGroup oldOwner, ILinkDefGroup newOwner)
        {
            // All three names are captured before the move; a null owner throws here, before the
            // delegate runs and before anything is logged.
            var linkDefinitionName = linkDefinition.Name;
            var oldOwnerName = oldOwner.Name;
            var newOwnerName = newOwner.Name;
            try
            {
                movingAction(linkDefinition, oldOwner, newOwner);
                // The record is filed under the link definition's ids, not under either group.
                _logger.AddEventRecord(EventKind.TLinkDefinitionMoving, new[] { linkDefinitionName, oldOwnerName, newOwnerName}, linkDefinition.ObjectId, linkDefinition.TypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkDefinitionMovingError, new[] { linkDefinitionName, oldOwnerName, newOwnerName, ex.Message }, linkDefinition.ObjectId, linkDefinition.TypeId);
                throw;
            }
        }

        /// <summary>
        /// Создает коннекторы по типу одна к многим для объекта с заданным Окончанием типа связи по отношению к source-объекту и создает лог.
        /// </summary>
        public void LogOneToManyLinkInstanceCreating(Action linkCreatingFunc, ILinkDefinitionEnd linkDefinitionEnd, IElement source, IList<IElement> destinationObjects)
        {
            // The destination names are joined before the delegate runs, so the text reflects the
            // list as passed in even if creation changes it.
            var linkDefinitionName = linkDefinitionEnd.Definition.Name;
            var sourceName = source.Name;
            // Starts empty; an empty destination list leaves it empty and the record then shows no
            // destinations.
            var destinationObjectsNames = string.Empty;
            foreach (var destinationObject in destinationObjects)
            {
                // The separator is added only once something has been accumulated; for names "A",
                // "B", "C" this gives "A, B, C", while a first name that is empty makes the next
                // name start without a separator.
                destinationObjectsNames += string.IsNullOrEmpty(destinationObjectsNames) ? string.Empty : ", ";
                destinationObjectsNames += destinationObject.Name;
            }
            try
            {
                // The delegate builds the connectors itself; the destination list is only used for
                // the log text.
                linkCreatingFunc();
                // The record is filed under the source element's ObjectId and TypeId.
                _logger.AddEventRecord(EventKind.TLinkInstanceOneToManyCreating, new[] { linkDefinitionName, sourceName, destinationObjectsNames }, source.ObjectId, source.TypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkInstanceOneToManyCreatingError, new[] { linkDefinitionName, sourceName, destinationObjectsNames, ex.Message }, source.ObjectId, source.TypeId);
                throw;
            }
        }

        /// <summary>
        /// Создает коннекторы по типу один к одному для объекта с заданным Окончанием типа связи по отношению к source-объекту и создает лог.
        /// </summary>
        public ILinkInstance LogOneToOneLinkInstanceCreating(Func<ILinkInstance> linkCreatingFunc, ILinkDefinitionEnd linkDefinitionEnd, ILinkable source, ILinkable destination)
        {
            // Names come from the LinkedElement behind each ILinkable, and both are read before
            // the delegate runs.
            var linkDefinitionName = linkDefinitionEnd.Definition.Name;
            var sourceObject = source.LinkedElement;
            var destinationObject = destination.LinkedElement;
            var sourceName = sourceObject.Name;
            var destinationName = destinationObject.Name;
            try
            {
                // The created instance is returned to the caller unchanged after the success
                // record is written.
                var linkInstance = linkCreatingFunc();
                // This record uses the source's linked element's ids, not the ILinkable's own.
                _logger.AddEventRecord(EventKind.TLinkInstanceOneToOneCreating, new[] { linkDefinitionName, sourceName, destinationName }, sourceObject.ObjectId, sourceObject.TypeId);
                return linkInstance;
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkInstanceOneToOneCreatingError, new[] { linkDefinitionName, sourceName, destinationName, ex.Message }, sourceObject.ObjectId, sourceObject.TypeId);
                throw;
            }
        }

        /// <summary>
        /// Удаляет коннектор по типу один к одному и создает лог.
        /// </summary>
        public void LogOneToOneLinkInstanceRemoving(Action linkRemovingAction, ILinkDefinitionEnd linkDefinitionEnd, ILinkable source, ILinkable destination)
        {
            // Destination is used only for its name in the record; the removing delegate decides
            // which connector is removed.
            var linkDefinitionName = linkDefinitionEnd.Definition.Name;
            var sourceName = source.LinkedElement.Name;
            var destinationName = destination.LinkedElement.Name;
            try
            {
                linkRemovingAction();
                // Unlike the one-to-one creating method, the ids here are read from the ILinkable
                // source itself rather than from its LinkedElement.
                _logger.AddEventRecord(EventKind.TLinkInstanceOneToOneRemoving, new[] { linkDefinitionName, sourceName, destinationName }, source.ObjectId, source.TypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkInstanceOneToOneRemovingError, new[] { linkDefinitionName, sourceName, destinationName, ex.Message }, source.ObjectId, source.TypeId);
                throw;
            }
        }

        /// <summary>
        /// Удаляет коннекторы по типу одна ко многим и создает лог.
        /// </summary>
        public void LogOneToManyLinkInstanceRemoving(Action linkRemovingAction, ILinkDefinitionEnd linkDefinitionEnd, ILinkable source)
        {
            // No destinations are named for one-to-many removal; the record holds only the link
            // name and the source name.
            var linkDefinitionName = linkDefinitionEnd.Definition.Name;
            var sourceName = source.LinkedElement.Name;
            try
            {
                linkRemovingAction();
                _logger.AddEventRecord(EventKind.TLinkInstanceOneToManyRemoving, new[] { linkDefinitionName, sourceName }, source.ObjectId, source.TypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkInstanceOneToManyRemovingError, new[] { linkDefinitionName, sourceName, ex.Message }, source.ObjectId, source.TypeId);
                throw;
            }
        }

        /// <summary>
        /// Добавляет область действия Типа связи и создает лог.
        /// </summary>
        public bool LogAddingLinkScope(Func<bool> addingLinkScopeAction, ILinkDefinitionEnd linkDefinitionEnd, ILinkScope linkScope)
        {
            // The records are filed under the parent link definition's ids, read before the
            // delegate runs.
            var linkDefinition = linkDefinitionEnd.Definition;
            var linkDefinitionName = linkDefinition.Name;
            var linkDefinitionEndName = linkDefinitionEnd.Name;
            // Uses the scope's Name when it implements IAbleToHaveName, otherwise falls back to
            // the scope's ToString().
            var linkScopeName = linkScope is IAbleToHaveName linkScopeWithName ? linkScopeWithName.Name : linkScope.ToString();
            var parentObjectId = linkDefinition.ObjectId;
            var parentTypeId = linkDefinition.TypeId;
            try
            {
                var created = addingLinkScopeAction();
                // A false result writes no record, neither event nor error, and false is passed
                // back to the caller as returned.
                if (created)
                    _logger.AddEventRecord(EventKind.TLinkDefinitionEndScopeAdding, new[] { linkDefinitionEndName, linkDefinitionName, linkScopeName }, parentObjectId, parentTypeId);
                return created;
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkDefinitionEndScopeAddingError, new[] { linkDefinitionEndName, linkDefinitionName, linkScopeName, ex.Message }, parentObjectId, parentTypeId);
                throw;
            }
        }

        /// <summary>
        /// Удаляет область действия Типа связи, и создает лог.
        /// </summary>
        public bool LogRemovingLinkScope(Func<bool> removingLinkScopeAction, ILinkDefinitionEnd linkDefinitionEnd, ILinkScope linkScope)
        {
            // Mirrors LogAddingLinkScope: the same names and parent ids are captured before the
            // removing delegate runs.
            var linkDefinition = linkDefinitionEnd.Definition;
            var linkDefinitionName = linkDefinition.Name;
            var linkDefinitionEndName = linkDefinitionEnd.Name;
            var linkScopeName = linkScope is IAbleToHaveName linkScopeWithName ? linkScopeWithName.Name : linkScope.ToString();
            var parentObjectId = linkDefinition.ObjectId;
            var parentTypeId = linkDefinition.TypeId;
            try
            {
                var removed = removingLinkScopeAction();
                // Only a true result is logged; false returns quietly with no record.
                if (removed)
                    _logger.AddEventRecord(EventKind.TLinkDefinitionEndScopeRemoving, new[] { linkDefinitionEndName, linkDefinitionName, linkScopeName }, parentObjectId, parentTypeId);
                return removed;
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkDefinitionEndScopeRemovingError, new[] { linkDefinitionEndName, linkDefinitionName, linkScopeName, ex.Message }, parentObjectId, parentTypeId);
                throw;
            }
        }

        /// <summary>
        /// Добавляет условие совпадения свойства вида "внутренний тип = дочерний тип" для области действия Типа связи, и создает лог.
        /// </summary>
        public void LogLinkDefinitionEndScopeAddingProperty(Action addingPropertyAction, ILinkDefinitionEnd linkDefinitionEnd, ISimpleCondition simpleCondition)
        {
            // Contract and property names are formatted with PropertyOwnerLogger's helpers so
            // condition records read the same way as property records.
            var linkDefinitionName = linkDefinitionEnd.Definition.Name;
            var linkDefinitionEndName = linkDefinitionEnd.Name;
            var contractName = PropertyOwnerLogger.FormatContractPart(simpleCondition.Contract);
            var propertyDisplayName = PropertyOwnerLogger.FormatPropertyDisplayName(simpleCondition.Definition);
            // Condition records are filed under the end's ids, unlike the scope add and remove
            // methods, which use the parent definition's ids.
            var parentObjectId = linkDefinitionEnd.ObjectId;
            var parentTypeId = linkDefinitionEnd.TypeId;
            try
            {
                addingPropertyAction();
                // Argument order is end name, link name, property display name, contract name.
                _logger.AddEventRecord(EventKind.TLinkDefinitionEndScopeConditionCreating, new[] { linkDefinitionEndName, linkDefinitionName, propertyDisplayName, contractName }, parentObjectId, parentTypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkDefinitionEndScopeConditionCreatingError, new[] { linkDefinitionEndName, linkDefinitionName, propertyDisplayName, contractName, ex.Message }, parentObjectId, parentTypeId);
                throw;
            }
        }

        /// <summary>
        /// Удаляет условие совпадения свойства вида "внутренний тип = дочерний тип" для области действия Типа связи, и создает лог.
        /// </summary>
        public bool LogLinkDefinitionEndScopeRemovingProperty(Func<bool> removingPropertyAction, ILinkDefinitionEnd linkDefinitionEnd, ISimpleCondition simpleCondition)
        {
            // Same name and id capture as the adding method, done before the removing delegate
            // runs.
            var linkDefinitionName = linkDefinitionEnd.Definition.Name;
            var linkDefinitionEndName = linkDefinitionEnd.Name;
            var contractName = PropertyOwnerLogger.FormatContractPart(simpleCondition.Contract);
            var propertyDisplayName = PropertyOwnerLogger.FormatPropertyDisplayName(simpleCondition.Definition);
            var parentObjectId = linkDefinitionEnd.ObjectId;
            var parentTypeId = linkDefinitionEnd.TypeId;
            try
            {
                var removed = removingPropertyAction();
                // Only a true result writes the removal record; false returns with nothing logged.
                if (removed)
                    _logger.AddEventRecord(EventKind.TLinkDefinitionEndScopeConditionRemoving, new[] { linkDefinitionEndName, linkDefinitionName, propertyDisplayName, contractName }, parentObjectId, parentTypeId);
                return removed;
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkDefinitionEndScopeConditionRemovingError, new[] { linkDefinitionEndName, linkDefinitionName, propertyDisplayName, contractName, ex.Message }, parentObjectId, parentTypeId);
                throw;
            }
        }

        /// <summary>
        /// Изменяет значения свойств в условие совпадения свойства вида "внутренний тип = дочерний тип" для области действия Типа связи, и создает лог.
        /// </summary>
        public void LogLinkDefinitionEndScopeChangingPropertyValue(Action<IPropertyValueOwner, IPropertyQualifier, IPropertyValueProxy, IMeasureUnit> changingAction,
                                                                               ISimpleCondition simpleCondition, IPropertyQualifier propertyQualifier, IPropertyValueProxy oldValue, IMeasureUnit oldMeasureUnit, IPropertyValueProxy newValue, IMeasureUnit newMeasureUnit)
        {
            // A condition with no complex condition, or one not attached to an end, yields null
            // here.
            var linkDefinitionEnd = simpleCondition.ComplexCondition?.LinkDefinitionEnd;
            if (linkDefinitionEnd == null)
            {
                // In that case the new value and unit are applied directly with no logging and no
                // try/catch, and oldValue and oldMeasureUnit go unused.
                changingAction(simpleCondition, propertyQualifier, newValue, newMeasureUnit);
                return;
            }
            var linkDefinitionEndName = linkDefinitionEnd.Name;
            var linkDefinitionName = linkDefinitionEnd.Definition.Name;
            // Builds the end and link context for the shared formatter; for end "E" of link "D" it
            // yields "\"E\" типа связи \"D\"".
            var additionalInfo = $"\"{linkDefinitionEndName}\" типа связи \"{linkDefinitionName}\"";
            // Null when the condition's contract is not an IConcept; it is passed on as is.
            var concept = simpleCondition.Contract as IConcept;
            // PropertyOwnerLogger both runs changingAction and writes the records, choosing among
            // the four event kinds passed here in this order; Guid.Empty and the final true are
            // handled by that method.
            PropertyOwnerLogger.LogPropertyValueChanging(changingAction, simpleCondition, propertyQualifier, oldValue, oldMeasureUnit, newValue, newMeasureUnit, 
                                                          Guid.Empty, additionalInfo, linkDefinitionEnd, new[]{ EventKind.TLinkDefinitionEndConditionChangingPropertyValue , EventKind.TLinkDefinitionEndConditionChangingConceptStringValue,
                                                          EventKind.TLinkDefinitionEndConditionChangingPropertyValueForValueIsMature, EventKind.TLinkDefinitionEndConditionChangingConceptStringValueForValueIsMature}, _logger, concept, true);
        }

        /// <summary>
        /// Изменяет значение флага "Использовать пересечение выполнения условий для свойств", и создает лог.
        /// </summary>
        public void LogLinkDefinitionEndScopePropertiesIntersectionChanging(Action action, ILinkDefinitionEnd linkDefinitionEnd, bool oldValue, bool newValue)
        {
            var linkDefinitionName = linkDefinitionEnd.Definition.Name;
            var linkDefinitionEndName = linkDefinitionEnd.Name;
            var parentObjectId = linkDefinitionEnd.ObjectId;
            var parentTypeId = linkDefinitionEnd.TypeId;
            // bool.ToString gives "True" or "False", so switching the flag on logs "False" then
            // "True"; both strings are built before the action runs.
            var oldStringValue = oldValue.ToString();
            var newStringValue = newValue.ToString();
            try
            {
                // The action takes no arguments; oldValue and newValue serve only the log record.
                action();
                _logger.AddEventRecord(EventKind.TLinkDefinitionEndScopeChangingPropertiesIntersectionUsage, new[] { linkDefinitionEndName, linkDefinitionName, oldStringValue, newStringValue }, parentObjectId, parentTypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkDefinitionEndScopeChangingPropertiesIntersectionUsageError, new[] { linkDefinitionEndName, linkDefinitionName, oldStringValue, newStringValue, ex.Message }, parentObjectId, parentTypeId);
                throw;
            }
        }

        /// <summary>
        /// Добавляет назначенный концепт в Тип связи, и создает лог.
        /// </summary>
        public void LogAddAppointedConcept(Action action, ILinkDefinition linkDefinition, IConcept concept)
        {
            // Both names are captured before the action, so the record shows them as they were
            // when the concept was added.
            var linkDefinitionName = linkDefinition.Name;
            var conceptName = concept.Name;
            try
            {
                action();
                // The record is filed under the link definition's ids, not the concept's.
                _logger.AddEventRecord(EventKind.TLinkDefinitionAddAppointedConcept, new[] { linkDefinitionName, conceptName }, linkDefinition.ObjectId, linkDefinition.TypeId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkDefinitionAddAppointedConceptError, new[] { linkDefinitionName, conceptName, ex.Message }, linkDefinition.ObjectId, linkDefinition.TypeId);
                throw;
            }
        }

        /// <summary>
        /// Удаляет назначенный концепт из Типа связи, и создает лог.
        /// </summary>
        public bool LogRemoveAppointedConcept(Func<bool> func, ILinkDefinition linkDefinition, IConcept concept)
        {
            // Names are taken before the removing function runs, matching the adding method.
            var linkDefinitionName = linkDefinition.Name;
            var conceptName = concept.Name;
            try
            {
                var removed = func();
                // A false result is returned without any record, so only an actual removal appears
                // in the log.
                if (removed)
                    _logger.AddEventRecord(EventKind.TLinkDefinitionRemoveAppointedConcept, new[] { linkDefinitionName, conceptName }, linkDefinition.ObjectId, linkDefinition.TypeId);
                return removed;
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.TLinkDefinitionRemoveAppointedConceptError, new[] { linkDefinitionName, conceptName, ex.Message }, linkDefinition.ObjectId, linkDefinition.TypeId);
                throw;
            }
        }
    }
}
