namespace Welletec.Polynom.Api
{
    public interface IAccountableSecurityElementsContainerOwner : IApiObject
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IAccountableSecurityElementsContainer Container { get => throw new NotSupportedException(); }
    }
}
