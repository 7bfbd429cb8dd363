namespace Welletec.Polynom.Api
{
    public interface IPropDefClassificationTree : ITree
    {
    }
}
