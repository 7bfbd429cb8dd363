namespace Welletec.Polynom.Api
{
    public interface IFormulaCatalog : IBaseCatalog, IFormulaGroupOwner, IBaseGroupOwner
    {
    }
}
