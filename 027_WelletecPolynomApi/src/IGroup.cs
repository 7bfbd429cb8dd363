namespace Welletec.Polynom.Api
{
    public interface IGroup : IMultiGroup, ILinkScope, IPropertyOwnerScope, IAbleToHaveId, IPropertyOwner, IPropertyValueOwner, IDocumentOwner, IGroupOwner, IBaseGroupOwner, IApplicableApiObject, IStructureItem, IAbleToHaveChangeableName
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IElementFactory ElementFactory { get => throw new NotSupportedException(); }
        bool HasElementFactory { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.ICatalog ParentCatalog { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IGroup ParentGroup { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IMultiCatalogedItem AddElement(global::Welletec.Polynom.Api.IElement element) => throw new NotSupportedException();
        global::Welletec.Polynom.Api.IMultiCatalogedItem AddElement(global::Welletec.Polynom.Api.IElement element, global::System.Guid multiCatalogedItemId) => throw new NotSupportedException();
        bool CanAddElement(global::Welletec.Polynom.Api.IElement element) => throw new NotSupportedException();
        bool CanMoveTo(global::Welletec.Polynom.Api.IGroupOwner groupOwner) => throw new NotSupportedException();
        bool MoveTo(global::Welletec.Polynom.Api.IGroupOwner groupOwner) => throw new NotSupportedException();
        bool RemoveElement(global::Welletec.Polynom.Api.IElement element) => throw new NotSupportedException();
        IApiReadOnlyCollection<IElement> Elements { get; }
        IGroup CreateGroup(string name, bool? isEntry = null, int? iconCode = null, System.Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent);
        IElement CreateElement(string name, System.Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent, Protection protection = Protection.None);
    }
}
