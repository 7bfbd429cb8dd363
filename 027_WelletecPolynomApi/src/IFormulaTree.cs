namespace Welletec.Polynom.Api
{
    public interface IFormulaTree : ITree
    {
    }
}
