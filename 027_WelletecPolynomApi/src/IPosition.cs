namespace Welletec.Polynom.Api
{
    public interface IPosition : ISecurityElement, IAbleToHaveChangeableName, IAbleToHaveName, IDeleteableApiObject, IAbleToHaveId
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IDepartment Department { get => throw new NotSupportedException(); }
    }
}
