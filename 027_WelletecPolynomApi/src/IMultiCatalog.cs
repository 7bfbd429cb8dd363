namespace Welletec.Polynom.Api
{
    public interface IMultiCatalog : IBaseCatalog, ICatalogWithSecurity, IStructureItemWithSecurity, IAbleToHaveId, IStructureItemWithTableSettings, IFormulaAppointer, IAbleToHaveClassId, IConceptAppointer, IReferenceEntry
    {
    }
}
