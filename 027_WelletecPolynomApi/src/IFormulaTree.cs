namespace Welletec.Polynom.Api
{
    public interface IFormulaTree : ITree
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.FormulaTreeOptions Options { get => throw new NotSupportedException(); }
    }
}
