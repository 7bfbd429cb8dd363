namespace Welletec.Polynom.Api
{
    public interface IPermission : IApiObject, IAbleToHaveChangeableName, IAbleToHaveName, IAbleToHaveDescription, ICodeableApiObject, IDeleteableApiObject, IAbleToHaveId
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        bool CurrentUserHasPermission { get => throw new NotSupportedException(); }

        IApiReadOnlyCollection<IPermissionItem> PermissionItems { get; }
    }
}
