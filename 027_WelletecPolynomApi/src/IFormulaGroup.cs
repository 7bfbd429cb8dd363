namespace Welletec.Polynom.Api
{
    public interface IFormulaGroup : IBaseGroup, IDeleteableApiObject, IFormulaGroupOwner, IBaseGroupOwner
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IFormulaGroup ParentGroup { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IFormula CreateFormula(string name, string body, string code = default, string description = default, global::System.Guid? id = default, global::Welletec.Polynom.Api.ObjectStorageType storageType = (global::Welletec.Polynom.Api.ObjectStorageType)0) => throw new NotSupportedException();
    }
}
