namespace Welletec.Polynom.Api
{
    public interface IFormulaTargetQualifier : IApiObject
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IContract Contract { get => throw new NotSupportedException(); }
        string DisplayName { get => throw new NotSupportedException(); }
        bool IsLinked { get => throw new NotSupportedException(); }
    }
}
