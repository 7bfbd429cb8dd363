namespace Welletec.Polynom.Api
{
    public interface IPermissionItem : IApiObject
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IPermission Permission { get => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IRole Role { get => throw new NotSupportedException(); }
        bool Value { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    }
}
