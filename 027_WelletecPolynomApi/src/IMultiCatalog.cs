namespace Welletec.Polynom.Api
{
    public interface IMultiCatalog : IBaseCatalog, ICatalogWithSecurity, IStructureItemWithSecurity, IAbleToHaveId, IStructureItemWithTableSettings, IFormulaAppointer, IAbleToHaveClassId, IConceptAppointer, IReferenceEntry
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IReference Reference { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    }
}
