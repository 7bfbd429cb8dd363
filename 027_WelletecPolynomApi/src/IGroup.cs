namespace Welletec.Polynom.Api
{
    public interface IGroup : IMultiGroup, ILinkScope, IPropertyOwnerScope, IAbleToHaveId, IPropertyOwner, IPropertyValueOwner, IDocumentOwner, IGroupOwner, IBaseGroupOwner, IApplicableApiObject, IStructureItem
    {
    }
}
