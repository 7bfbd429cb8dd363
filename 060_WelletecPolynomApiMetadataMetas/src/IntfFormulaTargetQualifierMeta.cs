/*
 * Registers three attributes and two operations for a formula target qualifier. Each attribute is
 * passed MemberTypes.Attribute combined with MemberTypes.Undefined by bitwise OR. Both operations
 * use OperationOptions.None.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfFormulaTargetQualifierMeta : InterfaceMeta {
    public IntfFormulaTargetQualifierMeta() {
        IsLinked = RegisterAttributeMeta(nameof(IsLinked), MemberTypes.Attribute | MemberTypes.Undefined);
        Contract = RegisterAttributeMeta(nameof(Contract), MemberTypes.Attribute | MemberTypes.Undefined);
        DisplayName = RegisterAttributeMeta(nameof(DisplayName), MemberTypes.Attribute | MemberTypes.Undefined);
        GetAppointedFormulaByFormulaAppointer = RegisterOperationMeta(nameof(GetAppointedFormulaByFormulaAppointer), OperationOptions.None);
        // Adding an appointed formula is also registered on IntfFormulaAppointerMeta, where the
        // name refers to the target qualifier instead of the appointer. The two registrations are
        // independent of each other.
        AddAppointedFormulaByFormulaAppointerAndFormula = RegisterOperationMeta(nameof(AddAppointedFormulaByFormulaAppointerAndFormula), OperationOptions.None);
    }

    public AttributeMeta IsLinked { get; }

    public AttributeMeta Contract { get; }

    public AttributeMeta DisplayName { get; }

    public OperationMeta GetAppointedFormulaByFormulaAppointer { get; }

    public OperationMeta AddAppointedFormulaByFormulaAppointerAndFormula { get; }
}
