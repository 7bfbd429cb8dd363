namespace Welletec.Polynom.Api
{
    public interface ILinkDefClassificationTree : ITree
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.LinkDefClassificationTreeOptions Options { get => throw new NotSupportedException(); }
        global::System.Collections.Generic.ISet<global::Welletec.Polynom.Api.LinkEndMultiplicity> ShowMultiplicities { get => throw new NotSupportedException(); }
    }
}
