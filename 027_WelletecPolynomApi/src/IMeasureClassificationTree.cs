namespace Welletec.Polynom.Api
{
    public interface IMeasureClassificationTree : ITree
    {
    }
}
