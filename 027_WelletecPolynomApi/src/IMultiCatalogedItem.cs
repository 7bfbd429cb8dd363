namespace Welletec.Polynom.Api
{
    public interface IMultiCatalogedItem : IApiObject, ILinkable, ILocateableApiObject, IAbleToHaveId, IAbleToBeFavorite, IAbleToHaveName, IAbleToBeRecent, IPropertyOwner, IPropertyValueOwner
    {
    }
}
