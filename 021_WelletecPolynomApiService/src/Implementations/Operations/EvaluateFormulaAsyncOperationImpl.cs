/*
 * Evaluates one formula on every property owner it reaches, reporting progress through Current and
 * Max and stopping early when aborted. Create resolves the formula from the request's first
 * parameter and returns the new operation's data. Execute does the work inside the formula
 * logger's evaluation wrapper. Owners are gathered from the formula's appointers and from the
 * formulas that list it as an owner formula. They are deduplicated, ordered, then evaluated one at
 * a time.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Operations;

using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Internal.EventLog;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using System.Collections.Generic;
using System.Linq;

internal class EvaluateFormulaAsyncOperationImpl : RealAsyncOperationImpl
{
    private readonly IFormula _formula;

    /// <summary>
    /// Set at the start of each Execute from the object manager's logger source.
    /// </summary>
    private FormulaLogger _formulaLogger;

    public EvaluateFormulaAsyncOperationImpl(ObjectManager objectManager, IFormula formula)
        : base(objectManager, Meta.EvaluateFormulaAsyncOperation, false, true, false)
    {
        _formula = formula;
    }

    public static void Create(SessionData sessionData, ApiObjectData objectData, SyncOverAsyncOperationImpl operationImpl)
    {
        var formulaData = (ApiObjectData)objectData.Parameters[0];
        var operation = sessionData.ObjectManager.GetObjectImpl<FormulaImpl>(formulaData);
        var implementation = new EvaluateFormulaAsyncOperationImpl(sessionData.ObjectManager, operation.Formula.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.IFormula>());

        operationImpl.ReturnResult(implementation.GetData());
    }

    public override void Execute()
    {
        Current = 0;
        _formulaLogger = ObjectManager.EventLoggersSource.FormulaLogger;
        _formulaLogger.LogFormulaEvaluationForAllAsync(() =>
        {
            // A hash set, so an owner reached both through an appointer and through an owner
            // formula is evaluated only once.
            var propertyBearers = new HashSet<IPropertyOwner>();

            foreach (var appointer in _formula.AllAppointers)
            {
                if (Aborted)
                    return;

                EvaluateAppointerFormulaAsyncOperationImpl.RecursiveGetOwners(ObjectManager, this, appointer, propertyBearers, false);
            }

            foreach (var ownerFormula in _formula.InOwnerFormulas)
            {
                if (Aborted)
                    return;

                propertyBearers.Add(ownerFormula.FormulaOwner);
            }

            // Max is fixed after collection, so progress counts distinct owners. An abort during
            // collection returns before Max is set.
            Max = propertyBearers.Count;
            // Owners are sorted by owner group identifier for elements, documents and viewpoints,
            // and by their own identifier otherwise. This puts owners of one group next to each
            // other in the queue.
            var queue =
                new Queue<IPropertyOwner>(propertyBearers.OrderBy(t =>
                    t is IElement element ? element.OwnerGroup.Identifier :
                    t is IDocument document ? document.OwnerGroup.Identifier :
                    t is IViewpoint viewpoint ? viewpoint.OwnerGroup.Identifier :
                    t.Identifier));

            while (queue.Any())
            {
                if (Aborted)
                    return;

                var owner = queue.Dequeue();
                PropertyOwnerImpl.EvaluateFormulas(owner, ObjectManager, _formula, null, true);

                // Counts only owners actually evaluated, so after an abort Current stays below
                // Max.
                Current++;
            }
        }, _formula);
    }
}
