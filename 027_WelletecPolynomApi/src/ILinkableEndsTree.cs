namespace Welletec.Polynom.Api
{
    public interface ILinkableEndsTree : ILinkDefClassificationTree
    {
    }
}
