namespace Welletec.Polynom.Api
{
    public interface IAbleToHaveDescription : IApiObject, IAbleToHaveRtfDescription
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        new string Description { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    }
}
