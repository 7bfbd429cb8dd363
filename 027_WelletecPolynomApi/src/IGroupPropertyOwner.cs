namespace Welletec.Polynom.Api
{
    public interface IGroupPropertyOwner : IPropertyOwner, IBaseGroupMember, IAbleToHaveChangeableName, IAbleToHaveDescription, IAbleToBeFavorite
    {
    }
}
