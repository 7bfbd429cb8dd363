/*
 * Each viewpoint-group operation is handed in as a delegate, and this logger runs it while writing
 * the outcome to a shared EventLogger. When the delegate returns, an event record is written. When
 * it throws, an error record with the exception message is written and the exception is rethrown.
 * Names, ids and the reference id are mostly read before the delegate runs, so records show the
 * values read beforehand. The reference id comes from the group's catalog, except on creation,
 * where the caller's reference supplies it.
 */
namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    using System;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
    /// <summary>
    /// Besides the BaseGroupLogger overrides, it declares extra non-override methods for concepts
    /// and formulas appointed to a viewpoint group; callers need a ViewpointGroupLogger reference
    /// to reach those.
    /// </summary>
    public class ViewpointGroupLogger : BaseGroupLogger
    {
        /// <summary>
        /// Every event and error record in this class goes to this one instance, assigned once in
        /// the constructor.
        /// </summary>
        private readonly EventLogger _logger;

        public ViewpointGroupLogger(EventLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// The cast throws if the group's catalog is not an IViewpointCatalog. Callers invoke this
        /// before their try blocks, so such a failure writes no error record and the delegate never
        /// runs.
        /// </summary>
        private static Guid GetReferenceId(IBaseGroup baseGroup) => ((IViewpointCatalog)baseGroup.BaseCatalog).Reference.Id;

        public override void LogPropertyEditing<TValue, TCatalogNode>(Action<TCatalogNode, TValue, TValue> propertyEditingAction, TCatalogNode catalogNode, string displayPropertyName, TValue oldValue, TValue newValue)
        {
            // The name is read before the edit runs. If the edited property is the name itself,
            // say "A" renamed to "B", the record still names the node "A".
            var catalogNodeName = catalogNode.Name;
            var referenceId = GetReferenceId(catalogNode);
            try
            {
                propertyEditingAction(catalogNode, oldValue, newValue);
                // The null-conditional ToString turns a null old or new value into a null array
                // entry instead of throwing; the arguments go in the order property, node, old,
                // new.
                _logger.AddEventRecord(EventKind.PropertyOfViewpointGroupChanged, new[] { displayPropertyName, catalogNodeName, oldValue?.ToString(), newValue?.ToString() }, catalogNode.ObjectId, catalogNode.TypeId, referenceId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.ErrorChangingPropertyOfViewpointGroup, new[] { displayPropertyName, catalogNodeName, oldValue?.ToString(), newValue?.ToString(), ex.Message }, catalogNode.ObjectId, catalogNode.TypeId, referenceId);
                // A bare throw keeps the original stack trace, so the logger only observes the
                // failure and the caller still handles it.
                throw;
            }
        }

        /// <summary>
        /// Follows the same flow as LogPropertyEditing, but oldValue and newValue are passed only
        /// to the delegate and never reach the record, which holds just the property and node
        /// names.
        /// </summary>
        public override void LogPropertyEditingWithoutValues<TValue, TCatalogNode>(Action<TCatalogNode, TValue, TValue> propertyEditingAction, TCatalogNode catalogNode, string displayPropertyName, TValue oldValue, TValue newValue)
        {
            var catalogNodeName = catalogNode.Name;
            var referenceId = GetReferenceId(catalogNode);
            try
            {
                propertyEditingAction(catalogNode, oldValue, newValue);
                _logger.AddEventRecord(EventKind.PropertyOfViewpointGroupChanged_WithoutValues, new[] { displayPropertyName, catalogNodeName }, catalogNode.ObjectId, catalogNode.TypeId, referenceId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.ErrorChangingPropertyOfViewpointGroup_WithoutValues, new[] { displayPropertyName, catalogNodeName, ex.Message }, catalogNode.ObjectId, catalogNode.TypeId, referenceId);
                throw;
            }
        }

        public override void LogDeleting(Action deletingAction, IBaseGroup baseGroup)
        {
            // The name and reference id are taken before the delete runs, while ObjectId and
            // TypeId are read afterwards when the record is built.
            var baseGroupName = baseGroup.Name;
            var referenceId = GetReferenceId(baseGroup);
            try
            {
                deletingAction();
                _logger.AddEventRecord(EventKind.ViewpointGroupRemoved, new[] { baseGroupName }, baseGroup.ObjectId, baseGroup.TypeId, referenceId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.ErrorRemovingViewpointGroup, new[] { baseGroupName, ex.Message }, baseGroup.ObjectId, baseGroup.TypeId, referenceId);
                throw;
            }
        }

        /// <summary>
        /// The caller supplies both parent names as plain strings; only the moved node's own name
        /// is read here, before the move.
        /// </summary>
        public override void LogMoving<TCatalogNode>(Action<TCatalogNode> action, TCatalogNode catalogNode, string oldParentName, string newParentName)
        {
            var catalogNodeName = catalogNode.Name;
            var referenceId = GetReferenceId(catalogNode);
            try
            {
                action(catalogNode);
                _logger.AddEventRecord(EventKind.ViewpointGroupMoved, new[] { catalogNodeName, oldParentName, newParentName }, catalogNode.ObjectId, catalogNode.TypeId, referenceId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.ErrorMovingViewpointGroup, new[] { catalogNodeName, oldParentName, newParentName, ex.Message }, catalogNode.ObjectId, catalogNode.TypeId, referenceId);
                throw;
            }
        }

        /// <summary>
        /// With no group existing before creation, the reference id comes from the supplied
        /// reference rather than from GetReferenceId.
        /// </summary>
        public override TCatalogNode LogCreating<TCatalogNode>(Func<TCatalogNode> creatingFunc, Wrapper.Properties.Extensions.Model.StandardReferences.IReference reference)
        {
            try
            {
                var node = creatingFunc();
                // On success the record takes its name, ObjectId and TypeId from the node that
                // creatingFunc returned.
                _logger.AddEventRecord(EventKind.ViewpointGroupCreated, new[] { node.Name }, node.ObjectId, node.TypeId, reference.Id);
                return node;
            }
            catch (Exception ex)
            {
                // No node exists on failure, so the record carries only the exception message and
                // 0 for both the object id and the type id.
                _logger.AddErrorRecord(EventKind.ErrorCreatingViewpointGroup, new[] { ex.Message }, 0, 0, reference.Id);
                throw;
            }
        }

        public override IBaseGroup LogCopying(Func<IBaseGroup, IBaseGroup> copyingFunc, IBaseGroup baseGroup)
        {
            // The reference id always comes from the source group, including in the record for the
            // copy.
            var referenceId = GetReferenceId(baseGroup);
            try
            {
                var copied = copyingFunc(baseGroup);
                // The success record names both groups but carries the copy's ObjectId and TypeId.
                _logger.AddEventRecord(EventKind.ViewpointGroupCopied, new[] { baseGroup.Name, copied.Name }, copied.ObjectId, copied.TypeId, referenceId);
                return copied;
            }
            catch (Exception ex)
            {
                // On failure there is no copy, so the record falls back to the source group's ids
                // and name.
                _logger.AddErrorRecord(EventKind.ErrorCopyingViewpointGroup, new[] { baseGroup.Name, ex.Message }, baseGroup.ObjectId, baseGroup.TypeId, referenceId);
                throw;
            }
        }

        public override IMultiCatalogedItem LogMultiClassificationElementAdding(Func<IMultiCatalogedItem> action, IMultiGroup multiGroup, IGroupPropertyOwner groupPropertyOwner)
        {
            return null;
        }

        public override void LogMultiClassificationElementRemoving(Action action, IMultiGroup multiGroup, IGroupPropertyOwner groupPropertyOwner)
        {
        }

        /// <summary>
        /// The record is tied to the group's ids, not the concept's; the concept contributes only
        /// its name.
        /// </summary>
        public void LogAddAppointedConcept(Action action, IViewpointGroup viewpointGroup, IConcept concept)
        {
            // Both names are captured before the action, so the record reflects the names as they
            // were before appointing.
            var viewpointGroupName = viewpointGroup.Name;
            var conceptName = concept.Name;
            var referenceId = GetReferenceId(viewpointGroup);
            try
            {
                action();
                _logger.AddEventRecord(EventKind.ConceptAppointedToViewpointGroup, new[] { viewpointGroupName, conceptName }, viewpointGroup.ObjectId, viewpointGroup.TypeId, referenceId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.ErrorAppointingConceptToViewpointGroup, new[] { viewpointGroupName, conceptName, ex.Message }, viewpointGroup.ObjectId, viewpointGroup.TypeId, referenceId);
                throw;
            }
        }

        public bool LogRemoveAppointedConcept(Func<bool> func, IViewpointGroup viewpointGroup, IConcept concept)
        {
            var viewpointGroupName = viewpointGroup.Name;
            var conceptName = concept.Name;
            var referenceId = GetReferenceId(viewpointGroup);
            try
            {
                var res = func();
                // A removal that reports false is returned unchanged with no record. Only a true
                // result writes an event, and only an exception writes an error.
                if (res)
                    _logger.AddEventRecord(EventKind.ConceptRemovedFromViewpointGroup, new[] { viewpointGroupName, conceptName }, viewpointGroup.ObjectId, viewpointGroup.TypeId, referenceId);
                return res;
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.ErrorRemovingConceptFromViewpointGroup, new[] { viewpointGroupName, conceptName, ex.Message }, viewpointGroup.ObjectId, viewpointGroup.TypeId, referenceId);
                throw;
            }
        }

        public void LogAppointedConceptPropertyChanging(Action action, IViewpointGroup viewpointGroup, IConcept concept, string propertyName, object oldValue, object newValue)
        {
            var viewpointGroupName = viewpointGroup.Name;
            var conceptName = concept.Name;
            var referenceId = GetReferenceId(viewpointGroup);
            try
            {
                action();
                // The arguments put the concept name before the group name, which is the reverse
                // of the appoint and remove records. The explicit null checks give the same null
                // entries as ?.ToString().
                _logger.AddEventRecord(EventKind.PropertyOfConceptAppointedToViewpointGroupChanged, new[] {
                    conceptName, viewpointGroupName, propertyName, oldValue != null ? oldValue.ToString() : null, newValue != null ? newValue.ToString() : null }, viewpointGroup.ObjectId, viewpointGroup.TypeId, referenceId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.ErrorChangingPropertyOfConceptAppointedToViewpointGroup, new[] {
                    conceptName, viewpointGroupName, propertyName, oldValue != null ? oldValue.ToString() : null, newValue != null ? newValue.ToString() : null, ex.Message}, viewpointGroup.ObjectId, viewpointGroup.TypeId, referenceId);
                throw;
            }
        }

        public override void LogRecursivePropertiesEvaluating(System.Action action, IBaseGroup baseGroup)
        {
            var baseGroupName = baseGroup.Name;
            var referenceId = GetReferenceId(baseGroup);
            // The start record is written outside the try. If the action then throws, the log
            // holds a start record followed by an error record and no stop record. If writing the
            // start record itself throws, the action is never run.
            _logger.AddEventRecord(EventKind.StartRecursivePropertiesRecalculation, new[] { baseGroupName }, baseGroup.ObjectId, baseGroup.TypeId, referenceId);
            try
            {
                action();
                _logger.AddEventRecord(EventKind.StopRecursivePropertiesRecalculation, new[] { baseGroupName }, baseGroup.ObjectId, baseGroup.TypeId, referenceId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.ErrorRecursivePropertiesRecalculation, new[] { baseGroupName, ex.Message }, baseGroup.ObjectId, baseGroup.TypeId, referenceId);
                throw;
            }
        }

        /// <summary>
        /// The viewpoint group is passed to addingFunc as the IFormulaAppointer. The appointed
        /// formula it returns is handed back unchanged after logging.
        /// </summary>
        public IAppointedFormula LogAddingAppointedFormula(Func<IFormulaTargetQualifier, IFormulaAppointer, IFormula, IAppointedFormula> addingFunc, IFormulaTargetQualifier formulaTargetQualifier, IViewpointGroup viewpointGroup, IFormula formula)
        {
            var viewpointGroupName = viewpointGroup.Name;
            var formulaTargetQualifierName = formulaTargetQualifier.DisplayName;
            var formulaTargetQualifierContractName = formulaTargetQualifier.Contract.Name;
            // Ids, names and the qualifier's contract name are copied into locals before the call,
            // so both success and error records use values read before the formula was appointed.
            var objectId = viewpointGroup.ObjectId;
            var objectTypeId = viewpointGroup.TypeId;
            var referenceId = GetReferenceId(viewpointGroup);
            var formulaName = formula.Name;
            try
            {
                var af = addingFunc(formulaTargetQualifier, viewpointGroup, formula);
                _logger.AddEventRecord(EventKind.FormulaAppointedToViewpointGroup, new[] { viewpointGroupName, formulaName, formulaTargetQualifierName, formulaTargetQualifierContractName }, objectId, objectTypeId, referenceId);
                return af;
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.ErrorAppointingFormulaToViewpointGroup, new[] { viewpointGroupName, formulaName, formulaTargetQualifierName, formulaTargetQualifierContractName, ex.Message}, objectId, objectTypeId, referenceId);
                throw;
            }
        }

        /// <summary>
        /// Mirrors LogAddingAppointedFormula with the same captured values and argument order, but
        /// the delegate returns nothing, so neither does this method.
        /// </summary>
        public void LogRemovingAppointedFormula(Action<IFormulaTargetQualifier, IFormulaAppointer, IFormula> removingAction, IFormulaTargetQualifier formulaTargetQualifier, IViewpointGroup viewpointGroup, IFormula formula)
        {
            var viewpointGroupName = viewpointGroup.Name;
            var formulaTargetQualifierName = formulaTargetQualifier.DisplayName;
            var formulaTargetQualifierContractName = formulaTargetQualifier.Contract.Name;
            var objectId = viewpointGroup.ObjectId;
            var objectTypeId = viewpointGroup.TypeId;
            var referenceId = GetReferenceId(viewpointGroup);
            var formulaName = formula.Name;
            try
            {
                removingAction(formulaTargetQualifier, viewpointGroup, formula);
                _logger.AddEventRecord(EventKind.FormulaRemovedFromViewpointGroup, new[] { viewpointGroupName, formulaName, formulaTargetQualifierName, formulaTargetQualifierContractName }, objectId, objectTypeId, referenceId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.ErrorRemovingFormulaFromViewpointGroup, new[] { viewpointGroupName, formulaName, formulaTargetQualifierName, formulaTargetQualifierContractName, ex.Message }, objectId, objectTypeId, referenceId);
                throw;
            }
        }

        public void LogChangingAppointedFormula(Action<IAppointedFormula, IFormula> changingAction, IAppointedFormula appointedFormula, IViewpointGroup viewpointGroup, IFormula oldFormula, IFormula newFormula)
        {
            var viewpointGroupName = viewpointGroup.Name;
            // The target qualifier is read from the existing appointed formula rather than passed
            // in, so its names describe the slot being re-pointed.
            var formulaTargetQualifier = appointedFormula.FormulaTargetQualifier;
            var formulatargetQualifierName = formulaTargetQualifier.DisplayName;
            var formulateargetQualifierContractName = formulaTargetQualifier.Contract.Name;
            var objectId = viewpointGroup.ObjectId;
            var objectTypeId = viewpointGroup.TypeId;
            var referenceId = GetReferenceId(viewpointGroup);
            var oldFormulaName = oldFormula.Name;
            var newFormulaName = newFormula.Name;
            try
            {
                // Only the new formula reaches the delegate; oldFormula is used only for its name
                // in the record.
                changingAction(appointedFormula, newFormula);
                _logger.AddEventRecord(EventKind.AppointedFormulaChanged, new[] { viewpointGroupName, formulatargetQualifierName, formulateargetQualifierContractName, oldFormulaName, newFormulaName }, objectId, objectTypeId, referenceId);
            }
            catch (Exception ex)
            {
                _logger.AddErrorRecord(EventKind.ErrorAppointedFormulaChanging, new[] { viewpointGroupName, formulatargetQualifierName, formulateargetQualifierContractName, oldFormulaName, newFormulaName, ex.Message }, objectId, objectTypeId, referenceId);
                throw;
            }
        }

    }
}
