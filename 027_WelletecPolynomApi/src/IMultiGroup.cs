namespace Welletec.Polynom.Api
{
    public interface IMultiGroup : IBaseGroup, IReferenceEntry, IConceptAppointer, IAbleToHaveId, IDeleteableApiObject, IStructureItemWithSecurity, IGroupWithSecurity, IFormulaAppointer, IStructureItemWithTableSettings, IAbleToHaveClassId, IAbleToHaveIcon
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        string ClassId { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        int IconCode { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IAsyncOperation EvaluateFormulasAsync() => throw new NotSupportedException();
    }
}
