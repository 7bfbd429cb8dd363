namespace Welletec.Polynom.Api
{
    public interface IFormulaGroup : IBaseGroup, IDeleteableApiObject, IFormulaGroupOwner, IBaseGroupOwner
    {
    }
}
