/*
 * Describes the user options block. The constructor registers thirty attributes, two collections
 * and four operations with the ApiObjectMeta base and keeps each returned descriptor in a get-only
 * property. Names come from nameof, so renaming a property also renames the registered member.
 * Most attributes are registered without an explicit member kind; the exceptions are the two
 * roles, FavoritesCatalog and RestrictedListUserOptions.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Класс конфигурации представления об объекте типа "Блок значений настроек пользователя".
/// </summary>
public class UserOptionsMeta : ApiObjectMeta
{
    /// <summary>
    /// Создает экземпляр класса конфигурации представления об объекте типа "Блок значений настроек пользователя" ("UserOptions").
    /// </summary>
    /// <param name="objectType">Тип объекта, идентификатор.</param>
    public UserOptionsMeta(ObjectType objectType) : base(objectType)
    {
        // Every setting from here through FastSearchStartSymbolsCount uses the single-argument
        // overload, so each one takes the member kind that the base class applies when none is
        // given.
        ViewApplicableOnly = RegisterAttributeMeta(nameof(ViewApplicableOnly));
        ObjectsAutoSave = RegisterAttributeMeta(nameof(ObjectsAutoSave));
        // The prefixed names are registered exactly as spelled, prefix included, because nameof
        // yields the literal property name.
        IspAutoConjuration = RegisterAttributeMeta(nameof(IspAutoConjuration));
        IspAutoDimensionByGeometry = RegisterAttributeMeta(nameof(IspAutoDimensionByGeometry));
        IspChangeMaterialMsg = RegisterAttributeMeta(nameof(IspChangeMaterialMsg));
        IspRestoreSelect = RegisterAttributeMeta(nameof(IspRestoreSelect));
        IspPosLeader3D = RegisterAttributeMeta(nameof(IspPosLeader3D));
        IspCreateSpcObject = RegisterAttributeMeta(nameof(IspCreateSpcObject));
        IspEditSpcObject = RegisterAttributeMeta(nameof(IspEditSpcObject));
        IspOpenAutoSize = RegisterAttributeMeta(nameof(IspOpenAutoSize));
        IspSpcRefresh = RegisterAttributeMeta(nameof(IspSpcRefresh));
        OpenAllPartSizes = RegisterAttributeMeta(nameof(OpenAllPartSizes));
        IspStartUpLocation = RegisterAttributeMeta(nameof(IspStartUpLocation));
        ImStartUpLocation = RegisterAttributeMeta(nameof(ImStartUpLocation));
        ImSelectionMethod = RegisterAttributeMeta(nameof(ImSelectionMethod));
        ImLastSelectedMaxCount = RegisterAttributeMeta(nameof(ImLastSelectedMaxCount));
        ImDensityCheck = RegisterAttributeMeta(nameof(ImDensityCheck));
        ImHatchCheck = RegisterAttributeMeta(nameof(ImHatchCheck));
        ImLockStampEditing = RegisterAttributeMeta(nameof(ImLockStampEditing));
        ImShowMainWindow = RegisterAttributeMeta(nameof(ImShowMainWindow));
        ImApplyColor = RegisterAttributeMeta(nameof(ImApplyColor));
        ClientColorTheme = RegisterAttributeMeta(nameof(ClientColorTheme));
        ClientColorHighlight = RegisterAttributeMeta(nameof(ClientColorHighlight));
        DefaultGroupDisplayMode = RegisterAttributeMeta(nameof(DefaultGroupDisplayMode));
        FastSearchStartSymbolsCount = RegisterAttributeMeta(nameof(FastSearchStartSymbolsCount));
        // FavoritesCatalog is registered as a role, unlike the plain settings above it.
        FavoritesCatalog = RegisterAttributeMeta(nameof(FavoritesCatalog), MemberTypes.Role);
        // Recent and StoredConditions are collection members. The Push and Remove operations for
        // recent items further down are separate operation descriptors, not part of this
        // collection descriptor.
        Recent = RegisterCollectionMeta(nameof(Recent));
        StoredConditions = RegisterCollectionMeta(nameof(StoredConditions));
        // AdditionalUserOptions and UserNotificationOptions take the default member kind, while
        // RestrictedListUserOptions, registered between them and the final attribute, is a role.
        AdditionalUserOptions = RegisterAttributeMeta(nameof(AdditionalUserOptions));
        UserNotificationOptions = RegisterAttributeMeta(nameof(UserNotificationOptions));
        RestrictedListUserOptions = RegisterAttributeMeta(nameof(RestrictedListUserOptions), MemberTypes.Role);
        ViewGroupsWithElementsOnly = RegisterAttributeMeta(nameof(ViewGroupsWithElementsOnly));
        // All four operations use OperationOptions.None, the same option that TreeMeta and
        // TreeNodeMeta pass for their operations.
        GetFavoritesTreeByOptions = RegisterOperationMeta(nameof(GetFavoritesTreeByOptions), OperationOptions.None);
        PushRecentByAbleToBeRecent = RegisterOperationMeta(nameof(PushRecentByAbleToBeRecent), OperationOptions.None);
        RemoveRecentByAbleToBeRecent = RegisterOperationMeta(nameof(RemoveRecentByAbleToBeRecent), OperationOptions.None);
        CreateStoredConditionByNameAndComplexConditionAndOwnerScope = RegisterOperationMeta(nameof(CreateStoredConditionByNameAndComplexConditionAndOwnerScope), OperationOptions.None);
    }

    /// <summary>
    /// Each property below is assigned once in the constructor and has no setter, so the descriptor
    /// a caller reads stays the same for the lifetime of the instance.
    /// </summary>
    public AttributeMeta ViewApplicableOnly { get; }
    public AttributeMeta ObjectsAutoSave { get; }
    public AttributeMeta IspAutoConjuration { get; }
    public AttributeMeta IspAutoDimensionByGeometry { get; }
    public AttributeMeta IspChangeMaterialMsg { get; }
    public AttributeMeta IspRestoreSelect { get; }
    public AttributeMeta IspPosLeader3D { get; }
    public AttributeMeta IspCreateSpcObject { get; }
    public AttributeMeta IspEditSpcObject { get; }
    public AttributeMeta IspOpenAutoSize { get; }
    public AttributeMeta IspSpcRefresh { get; }
    public AttributeMeta OpenAllPartSizes { get; }
    public AttributeMeta IspStartUpLocation { get; }
    public AttributeMeta ImStartUpLocation { get; }
    public AttributeMeta ImSelectionMethod { get; }
    public AttributeMeta ImLastSelectedMaxCount { get; }
    public AttributeMeta ImDensityCheck { get; }
    public AttributeMeta ImHatchCheck { get; }
    public AttributeMeta ImLockStampEditing { get; }
    public AttributeMeta ImShowMainWindow { get; }
    public AttributeMeta ImApplyColor { get; }
    public AttributeMeta ClientColorTheme { get; }
    public AttributeMeta ClientColorHighlight { get; }
    public AttributeMeta DefaultGroupDisplayMode { get; }
    /// <summary>
    /// This is the last property backed by a default-kind registration before the role and
    /// collection members.
    /// </summary>
    public AttributeMeta FastSearchStartSymbolsCount { get; }
    /// <summary>
    /// Список избранных объектов.
    /// </summary>
    public AttributeMeta FavoritesCatalog { get; }
    /// <summary>
    /// Список часто используемых объектов.
    /// </summary>
    public CollectionMeta Recent { get; }
    /// <summary>
    /// Сохраненные условия фильтрации.
    /// </summary>
    public CollectionMeta StoredConditions { get; }
    /// <summary>
    /// Holds the descriptor registered for AdditionalUserOptions without an explicit member kind.
    /// </summary>
    public AttributeMeta AdditionalUserOptions { get; }
    /// <summary>
    /// Опции уведомлений.
    /// </summary>
    public AttributeMeta UserNotificationOptions { get; }
    /// <summary>
    /// Holds the second of the two role descriptors in this class.
    /// </summary>
    public AttributeMeta RestrictedListUserOptions { get; }
    public AttributeMeta ViewGroupsWithElementsOnly { get; }
    /// <summary>
    /// The operation descriptors are set only by the constructor, like every other property here,
    /// so they are available as soon as construction completes.
    /// </summary>
    public OperationMeta GetFavoritesTreeByOptions { get; }
    public OperationMeta PushRecentByAbleToBeRecent { get; }
    public OperationMeta RemoveRecentByAbleToBeRecent { get; }
    public OperationMeta CreateStoredConditionByNameAndComplexConditionAndOwnerScope { get; }
}
