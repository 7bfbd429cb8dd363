/*
 * Re-evaluates the formulas of every property owner reachable from a formula appointer, as a
 * long-running operation that reports progress and can be aborted. Create builds the operation for
 * the appointer named in the request and returns its data. Execute first collects owners with
 * RecursiveGetOwners, which visits sub-appointers depth first and scans owners in batches of 100.
 * For each batch it prefetches the role data of each owner type, then keeps the owners tied to a
 * formula's target contract. The owners are then evaluated one by one in group order, wrapped by
 * the group's event logger when one exists; an abort ends the evaluation through
 * OperationAbortedException, which Execute swallows.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Operations;

using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Implementations.Operations.Exceptions;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Internal.EventLog;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

internal class EvaluateAppointerFormulaAsyncOperationImpl : RealAsyncOperationImpl
{
    private readonly IFormulaAppointer _formulaAppointer;

    public EvaluateAppointerFormulaAsyncOperationImpl(ObjectManager objectManager,
        IFormulaAppointer formulaAppointer) :
        base(objectManager, Meta.EvaluateAppointerFormulaAsyncOperation, false, true, false)
    {
        _formulaAppointer = formulaAppointer;
    }

    public static void Create(SessionData sessionData, ApiObjectData objectData, SyncOverAsyncOperationImpl operationImpl)
    {
        var idParam = (ApiObjectData)objectData.Parameters[0];
        var impl = sessionData.ObjectManager.GetObjectImpl<IFormulaAppointerImpl>(idParam);
        var evaluateAppointerFormulaAsyncOperationImpl =
            new EvaluateAppointerFormulaAsyncOperationImpl(sessionData.ObjectManager, impl.Appointer.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.IFormulaAppointer>());
        operationImpl.ReturnResult(evaluateAppointerFormulaAsyncOperationImpl.GetData());
    }

    /// <summary>
    /// Checks the abort flag of the operation passed in, not of this instance; owners is a set, so
    /// an owner reached through several appointers is added once.
    /// </summary>
    public static void RecursiveGetOwners(ObjectManager objectManager, AsyncOperationImpl operationImpl,
        IFormulaAppointer formulaAppointer,
        ISet<IPropertyOwner> owners, bool includeDirectOwners)
    {
        // Sub-appointers are handled before this appointer's own owners; an abort returns early
        // and keeps the owners collected so far.
        foreach (var appointer in formulaAppointer.SubFormulaAppointers)
        {
            if (operationImpl.Aborted)
            {
                return;
            }

            RecursiveGetOwners(objectManager, operationImpl, appointer, owners, includeDirectOwners);
        }

        var formulas = formulaAppointer.AllAppointedFormulas;

        // The contracts targeted by all appointed formulas, held in a set for the membership tests
        // below.
        var formulaConcepts =
            new HashSet<IModelObject>(
                formulas.Select(t => t.FormulaTargetQualifier.Contract)
                    .Distinct());

        // Batches of 100: for example 250 owners are fetched and filtered as 100, 100 and 50, with
        // an abort check before each batch.
        foreach (var ownersPart in formulaAppointer.GetFormulaAppointedOwners().SplitSequence(100))
        {
            if (operationImpl.Aborted)
            {
                return;
            }

            // Grouping by type id fetches each classifier's roles once per batch; a type id with
            // no classifier is skipped here, but its owners still go through the filter below.
            foreach (var grouping in ownersPart.GroupBy(t => t.TypeId))
            {
                var roleClassifier = objectManager.CoreObjectManager.ModelManager;
                if (roleClassifier.TryGetClassifier(grouping.Key, out var ownerModelClassifier))
                {
                    // ContractRealizationData and OwnerFormulaData are fetched with all fields for
                    // the whole group before the filter reads the owners.
                    var runTimeRole = (IRunTimeRole)ownerModelClassifier["ContractRealizationData"];
                    objectManager.PropertiesModelRegistry
                        .FetchRoleObjects(grouping, runTimeRole, Welletec.Polynom.Engine.DataLayer.DataObjectLoadType.AllFields);

                    runTimeRole = (IRunTimeRole)ownerModelClassifier["OwnerFormulaData"];
                    objectManager.PropertiesModelRegistry
                        .FetchRoleObjects(grouping, runTimeRole, Welletec.Polynom.Engine.DataLayer.DataObjectLoadType.AllFields);
                    (operationImpl as Welletec.Polynom.Wrapper.Common.Extensions.Model.ISwitchCallback)?.Switch();
                }
            }

            // An owner is kept when any realized contract or any auto-appointed concept is a
            // formula target.
            var propertyOwners = ownersPart.Where(ownerObject =>
                    ownerObject.RealizedContracts.Any(t => formulaConcepts.Contains(t)) ||
                    ownerObject.AutoAppointedConcepts.Any(t => formulaConcepts.Contains(t)))
                .ToList();
            if (includeDirectOwners)
            {
                // With includeDirectOwners, owners having any formula data of their own are added
                // too; an owner matching both tests is added to the set only once.
                propertyOwners.AddRange(ownersPart.Where(t => t.OwnerFormulaData.Any()));
            }

            foreach (var propertyOwner in propertyOwners)
            {
                owners.Add(propertyOwner);
            }
        }
    }

    public override void Execute()
    {
        Current = 0;
        // A set, so an owner found through several sub-appointers is evaluated once.
        var owners = new HashSet<IPropertyOwner>();
        var current = GetLogger();
        RecursiveGetOwners(ObjectManager, this, _formulaAppointer, owners, true);
        // Max is set only after collection, so an abort during collection leaves it at the partial
        // count.
        Max = owners.Count;
        // The OperationAbortedException thrown by EvalLocal is caught and ignored, so an aborted
        // run returns normally with Current counting the owners evaluated.
        try
        {
            // The logger path is taken only for a group appointer with a logger; it receives
            // EvalLocal to run.
            if (current != null && _formulaAppointer is IBaseGroup baseGroup)
            {
                current.LogRecursivePropertiesEvaluating(EvalLocal, baseGroup);
            }
            else
            {
                EvalLocal();
            }
        }
        catch (OperationAbortedException)
        {
        }

        return;

        void EvalLocal()
        {
            // Elements, documents and viewpoints sort by their owner group's Identifier and other
            // owners by their own, so owners of one group are evaluated next to each other.
            var queue = new Queue<IPropertyOwner>(
                owners.OrderBy(t => t is IElement ? ((IElement)t).OwnerGroup.Identifier
                    : t is IDocument ? ((IDocument)t).OwnerGroup.Identifier
                    : t is IViewpoint ? ((IViewpoint)t).OwnerGroup.Identifier : t.Identifier));
            while (queue.Any())
            {
                // Abort is checked before each owner, so evaluation stops between owners, never in
                // the middle of one.
                if (Aborted)
                {
                    throw new OperationAbortedException();
                }

                PropertyOwnerImpl.EvaluateFormulas(queue.Dequeue(), ObjectManager);
                Current += 1;
            }
        }
    }

    /// <summary>
    /// The switch arms are tried in order, so an appointer matching several group interfaces gets
    /// the first matching logger.
    /// </summary>
    private IBaseGroupLogger GetLogger()
    {
        // Returns null when the appointer is not a group, and also when the group impl has no
        // logger.
        // The group's logger is the event log's logger of its kind of group.
        return _formulaAppointer switch
        {
            Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup => ObjectManager.EventLoggersSource.GroupLogger,
            Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentGroup => ObjectManager.EventLoggersSource.DocumentGroupLogger,
            Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints.IViewpointGroup => ObjectManager.EventLoggersSource.ViewpointGroupLogger,
            _ => null
        };
    }
}
