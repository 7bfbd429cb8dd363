/*
 * Registers two formula collections and three operations for appointing and evaluating formulas,
 * all three with OperationOptions.None, and stores each in a get-only property. Every name comes
 * from nameof on its property, so renaming a property also renames the registered member.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfFormulaAppointerMeta : InterfaceMeta {
    public IntfFormulaAppointerMeta() {
        AppointedFormulas = RegisterCollectionMeta(nameof(AppointedFormulas));
        AllAppointedFormulas = RegisterCollectionMeta(nameof(AllAppointedFormulas));
        AddAppointedFormulaByFormulaTargetQualifierAndFormula = RegisterOperationMeta(
            nameof(AddAppointedFormulaByFormulaTargetQualifierAndFormula), OperationOptions.None
        );
        CanAddAppointedFormulaByFormulaTargetQualifierAndFormula = RegisterOperationMeta(nameof(CanAddAppointedFormulaByFormulaTargetQualifierAndFormula), OperationOptions.None);
        // EvaluateFormulasAsync is registered under exactly that name, Async suffix included.
        EvaluateFormulasAsync = RegisterOperationMeta(nameof(EvaluateFormulasAsync), OperationOptions.None);
    }

    public CollectionMeta AppointedFormulas { get; }

    public CollectionMeta AllAppointedFormulas { get; }

    public OperationMeta AddAppointedFormulaByFormulaTargetQualifierAndFormula { get; }

    public OperationMeta CanAddAppointedFormulaByFormulaTargetQualifierAndFormula { get; }

    public OperationMeta EvaluateFormulasAsync { get; }
}
