namespace Welletec.Polynom.Api
{
    public interface IScopeClassificationTree : IClassificationTree
    {
    }
}
