namespace Welletec.Polynom.Api
{
    public interface ILane : IApiObject
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.ILaneDefinition Definition { get => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IUser? User { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    }
}
