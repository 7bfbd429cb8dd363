namespace Welletec.Polynom.Api
{
    public interface IMultiCatalogedItem : IApiObject, ILinkable, ILocateableApiObject, IAbleToHaveId, IAbleToBeFavorite, IAbleToHaveName, IAbleToBeRecent, IPropertyOwner, IPropertyValueOwner
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        global::Welletec.Polynom.Api.IGroupPropertyOwner GroupPropertyOwner { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        bool IsInFavorites { get => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IElement LinkedElement { get => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IMultiGroup MultiGroup { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.IGroup OwnerGroup { get => throw new NotSupportedException(); }
        global::Welletec.Polynom.Api.ILinkableEndsTree CreateLinkableEndsTree(global::Welletec.Polynom.Api.LinkDefClassificationTreeOptions options = (global::Welletec.Polynom.Api.LinkDefClassificationTreeOptions)0, global::System.Collections.Generic.ISet<global::Welletec.Polynom.Api.LinkEndMultiplicity> showMultiplicities = default) => throw new NotSupportedException();
        global::Welletec.Polynom.Api.IElementLinksTree CreateLinksTree(global::Welletec.Polynom.Api.ElementLinksTreeOptions options = (global::Welletec.Polynom.Api.ElementLinksTreeOptions)0) => throw new NotSupportedException();
    }
}
