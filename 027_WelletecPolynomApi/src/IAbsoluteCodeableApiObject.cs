namespace Welletec.Polynom.Api
{
    public interface IAbsoluteCodeableApiObject : IApiObject
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        string AbsoluteCode { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    }
}
