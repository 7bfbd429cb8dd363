namespace Welletec.Polynom.Api
{
    public interface IElementLinksTree : ITree
    {
    }
}
