namespace Welletec.Polynom.Api
{
    public interface INestedContractPropertySourceWrapper : IApiObject, IFormulaTargetQualifier, ISearchConditionTargetQualifier
    {
        IContractPropertySource NestedItem { get; }

        IContractPropertySource ContainingItem { get; }
    }
}
