namespace Welletec.Polynom.Api
{
    public interface IGroupPropertyOwner : IPropertyOwner, IBaseGroupMember, IAbleToHaveChangeableName, IAbleToHaveDescription, IAbleToBeFavorite
    {
        IApiReadOnlyCollection<IBaseGroup> ParentGroups { get; }

        IApiReadOnlyCollection<IRestrictedListGroupPropertyOwnerItem> RestrictedListItems { get; }
    }
}
