namespace Welletec.Polynom.Api
{
    public interface IAccountableSecurityElementsContainer : IApiObject
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IAccountableSecurityElementsContainerOwner AccountableSecurityElementsContainerOwner { get => throw new NotSupportedException(); }
        bool IsReadOnly { get => throw new NotSupportedException(); }
    }
}
