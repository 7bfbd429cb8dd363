namespace Welletec.Polynom.Api
{
    public interface IFormula : IApiObject, IDeleteableApiObject, ICodeableApiObject, IBaseGroupMember, IAbleToHaveChangeableName, IAbleToHaveName, IAbleToHaveDescription, IAbleToHaveId
    {
        string Body { get; set; }

        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IFormulaParameter CreateParameter(string name, string body, global::System.Guid? id = default, global::Welletec.Polynom.Api.ObjectStorageType storageType = (global::Welletec.Polynom.Api.ObjectStorageType)0) => throw new NotSupportedException();
        global::Welletec.Polynom.Api.IAsyncOperation EvaluateAsync() => throw new NotSupportedException();
    }
}
