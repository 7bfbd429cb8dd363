/*
 * Interface metadata with three attributes and three operations, all registered in the
 * constructor. Contract uses MemberTypes.Role, unlike IsLinked and DisplayName. Only
 * AddAppointedFormula carries OperationOptions.Unsafe; GetAppointedFormula and the
 * CanAddAppointedFormula check keep default options.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class IntfFormulaTargetMeta : InterfaceMeta
    {
        public IntfFormulaTargetMeta()
        {
            IsLinked = RegisterAttributeMeta(nameof(IsLinked));
            DisplayName = RegisterAttributeMeta(nameof(DisplayName));
            Contract = RegisterAttributeMeta(nameof(Contract), MemberTypes.Role);
            GetAppointedFormula = RegisterOperationMeta(nameof(GetAppointedFormula));
            AddAppointedFormula = RegisterOperationMeta(nameof(AddAppointedFormula), OperationOptions.Unsafe);
            CanAddAppointedFormula = RegisterOperationMeta(nameof(CanAddAppointedFormula));
        }

        public AttributeMeta IsLinked { get; }
        public AttributeMeta DisplayName { get; }
        public AttributeMeta Contract { get; }
        public OperationMeta GetAppointedFormula { get; }
        public OperationMeta AddAppointedFormula { get; }
        public OperationMeta CanAddAppointedFormula { get; }
    }
}
