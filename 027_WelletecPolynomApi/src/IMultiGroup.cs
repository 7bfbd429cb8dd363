namespace Welletec.Polynom.Api
{
    public interface IMultiGroup : IBaseGroup, IReferenceEntry, IConceptAppointer, IAbleToHaveId, IDeleteableApiObject, IStructureItemWithSecurity, IFormulaAppointer, IStructureItemWithTableSettings, IAbleToHaveClassId, IAbleToHaveIcon
    {
    }
}
