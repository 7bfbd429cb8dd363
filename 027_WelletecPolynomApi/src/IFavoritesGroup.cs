namespace Welletec.Polynom.Api;

/// <summary>
/// Both parents can be null.
/// </summary>
public interface IFavoritesGroup : IBaseGroup, IFavoritesStructureItem, IPropertyOwnerScope, ILocateableApiObject, IAbleToHaveChangeableName, IAbleToHaveId
{
    // Read by the application server on its in-process objects (the wrapper member of the same name).
    void Delete() => throw new NotSupportedException();
    IFavoritesCatalog? ParentCatalog { get; }
    IFavoritesGroup? ParentGroup { get; }
    /// <summary>
    /// Call CanMoveTo first to check the target.
    /// </summary>
    void MoveTo(IFavoritesStructureItem targetStructureItem);
    bool CanMoveTo(IFavoritesStructureItem targetStructureItem);
}
