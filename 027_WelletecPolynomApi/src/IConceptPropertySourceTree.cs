namespace Welletec.Polynom.Api
{
    public interface IConceptPropertySourceTree : ITree
    {
    }
}
