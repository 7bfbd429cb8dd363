namespace Welletec.Polynom.Api
{
    public interface ILinkDefClassificationTree : ITree
    {
    }
}
