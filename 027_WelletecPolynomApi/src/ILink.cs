namespace Welletec.Polynom.Api
{
    public interface ILink : IApiObject, IPropertyOwnerScope, IAbleToHaveName
    {
    }
}
