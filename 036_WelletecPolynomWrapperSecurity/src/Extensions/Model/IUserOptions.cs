/*
 * Contract for one user's personal settings, linked back to its User. It holds the favorites
 * catalog, a recent-items list, stored conditions, client display preferences, and option groups
 * prefixed Isp and Im. Three further option sets for notifications, restricted lists and tickets
 * are exposed through the shared IAdditionalUserOptions contract.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Conditions;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Recent;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model;

public interface IUserOptions : IModelObject, IInNeedToCompleteCreate
{
    IUserOptionsData Data { get; }

    bool ViewApplicableOnly { get; set; }

    IUser User { get; }

    bool ObjectsAutoSave { get; set; }

    IFavoritesCatalogFromSecurity FavoritesCatalog { get; }

    /// <summary>
    /// Recent has no setter, so items are added with PushRecent and taken out with RemoveRecent,
    /// which returns a bool.
    /// </summary>
    IModelCollection<IAbleToBeRecent> Recent { get; }

    IModelCollection<IStoredConditionFromSecurity> StoredConditions { get; }

    bool IsCurrent { get; }

    int FastSearchStartSymbolsCount { get; set; }

    bool OpenAllPartSizes { get; set; }

    bool IspAutoConjuration { get; set; }

    bool IspAutoDimensionByGeometry { get; set; }

    bool IspChangeMaterialMsg { get; set; }

    bool IspRestoreSelect { get; set; }

    bool IspPosLeader3D { get; set; }

    bool IspCreateSpcObject { get; set; }

    bool IspEditSpcObject { get; set; }

    bool IspOpenAutoSize { get; set; }

    bool IspSpcRefresh { get; set; }

    string IspStartUpLocation { get; set; }

    string ImStartUpLocation { get; set; }

    bool ImSelectionMethod { get; set; }

    int ImLastSelectedMaxCount { get; set; }

    bool ImDensityCheck { get; set; }

    bool ImHatchCheck { get; set; }

    bool ImLockStampEditing { get; set; }

    bool ImShowMainWindow { get; set; }

    ApplyColor ImApplyColor { get; set; }

    ColorTheme ClientColorTheme { get; set; }

    ColorHighlight ClientColorHighlight { get; set; }

    GroupDisplayMode DefaultGroupDisplayMode { get; set; }

    /// <summary>
    /// This property is typed as the shared base contract, so callers must cast it, for example to
    /// IUserNotificationOptions, to reach members specific to notifications.
    /// </summary>
    IAdditionalUserOptions UserNotificationOptions { get; }

    IAdditionalUserOptions RestrictedListUserOptions { get; }

    IAdditionalUserOptions TicketUserOptions { get; }

    void PushRecent(IAbleToBeRecent ableToBeRecent);

    bool RemoveRecent(IAbleToBeRecent ableToBeRecent);

    bool ViewGroupsWithElementsOnly { get; set; }
}
