namespace Welletec.Polynom.Api
{
    public interface INamedPropertyOwnerScope : IPropertyOwnerScope
    {
    }
}
