namespace Welletec.Polynom.Api
{
    public interface ISecurityTree : ITree
    {
    }
}
