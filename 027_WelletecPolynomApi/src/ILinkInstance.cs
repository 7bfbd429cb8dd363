namespace Welletec.Polynom.Api
{
    public interface ILinkInstance : IApiObject, IPropertyOwner, IPropertyValueOwner, IAbleToHaveId, IDeleteableApiObject
    {
    }
}
