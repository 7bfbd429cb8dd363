namespace Welletec.Polynom.Api
{
    public interface IOwnedDocument : IApiObject
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IDocument Document { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IDocumentOwner DocumentOwner { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    }
}
