/*
 * Model wrapper over a user's stored options data: most properties read and write the member of
 * Data with the same name, and ProcessMemberChangedEvent turns data member changes into property
 * change notifications. Collection members (recent items, stored conditions, additional options)
 * come from the members factory and are cached through weak references. PushRecent keeps the
 * recent list at 25 entries or fewer, and ImLastSelectedMaxCount rejects values outside 1 to 50.
 * CompleteCreate writes defaults for a new object and then asks the registry to create its
 * favorites catalog.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Recent;
using Welletec.Polynom.Wrapper.Security.Resources;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Conditions;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model;

/// <inheritdoc cref="IUserOptions" />
public class UserOptions : ModelObject, IUserOptions
{
    /// <summary>
    /// Assigned in the constructor; the null! initializer only satisfies nullable analysis until
    /// then.
    /// </summary>
    private ISecurityModelRegistry _registry = null!;
    /// <summary>
    /// Upper limit enforced by PushRecent; any entries beyond it are dropped from the end of the
    /// list.
    /// </summary>
    private const int RecentCountMax = 25;
    /// <summary>
    /// Inclusive lower and upper bounds checked by the ImLastSelectedMaxCount setter and used in
    /// its error message.
    /// </summary>
    private const int MinRangeForImLastSelectedMaxCount = 1;
    private const int MaxRangeForImLastSelectedMaxCount = 50;

    /// <summary>
    /// Shared by every stored collection property to build or reuse its member.
    /// </summary>
    private readonly IMembersFactory _membersFactory;

    /// <summary>
    /// Cache slot for the additional options member, held through a WeakReference so the cache does
    /// not keep the member alive, and passed by ref so EnsureStoredCollectionMember can assign it.
    /// </summary>
    private System.WeakReference<IStoredCollectionMember<IAdditionalUserOptions>> _additionalUserOptionsMember;

    /// <summary>
    /// Private view of the additional options collection; it is used only to look up notification,
    /// restricted list and ticket options through the registry.
    /// </summary>
    private IModelCollection<IAdditionalUserOptions> AdditionalUserOptions => _membersFactory.EnsureStoredCollectionMember(ref _additionalUserOptionsMember, Data.AdditionalUserOptions, this, nameof(AdditionalUserOptions)).Collection;

    /// <summary>
    /// Same weak cache pattern, for the Recent collection.
    /// </summary>
    private System.WeakReference<IStoredCollectionMember<IAbleToBeRecent>> _recentMember;

    /// <summary>
    /// Same weak cache pattern, for the StoredConditions collection.
    /// </summary>
    private System.WeakReference<IStoredCollectionMember<IStoredConditionFromSecurity>> _storedConditions;

    public UserOptions(IUserOptionsData data, ISecurityModelRegistry registry, ISubscriptionsManager subscriptionsManager)
        : base(data, subscriptionsManager, registry)
    {
        // The security registry supplies the model objects factory, the additional options lookups
        // and favorites catalog creation.
        _registry = registry;
        // Resolved once here and reused by every collection property.
        _membersFactory = registry.CommonModelRegistry.MembersFactory;
    }

    /// <inheritdoc cref="IUserOptions.Data"/>
    public new IUserOptionsData Data => (IUserOptionsData)base.Data;

    /// <inheritdoc cref="IUserOptions.ViewApplicableOnly" />
    public bool ViewApplicableOnly
    {
        // Like the other scalar options, this reads and writes Data directly; listeners hear about
        // changes through ProcessMemberChangedEvent, not from the setter.
        get => Data.ViewApplicableOnly;
        set => Data.ViewApplicableOnly = value;
    }

    /// <inheritdoc />
    public IUser User => _registry.ModelObjectsFactory.CreateUser(Data.User);

    /// <inheritdoc cref="IUserOptions.ObjectsAutoSave" />
    public bool ObjectsAutoSave
    {
        get => Data.ObjectsAutoSave;
        set => Data.ObjectsAutoSave = value;
    }

    /// <inheritdoc cref="IUserOptions.FavoritesCatalog" />
    public IFavoritesCatalogFromSecurity FavoritesCatalog => (IFavoritesCatalogFromSecurity)_registry.ModelObjectsFactory.Create(Data.FavoritesCatalog);

    /// <inheritdoc cref="IUserOptions.Recent" />
    public IModelCollection<IAbleToBeRecent> Recent => _membersFactory.EnsureStoredCollectionMember(ref _recentMember, Data.Recent, this, nameof(Recent)).Collection;

    /// <inheritdoc />
    public void PushRecent(IAbleToBeRecent ableToBeRecent)
    {
        // The item's data joins the recent role only when GetRoleRecent finds nothing for it;
        // pushing an item already in the list skips this and just repositions the existing entry.
        if (Data.GetRoleRecent(ableToBeRecent.Data) == null)
            Data.EnsureRoleRecent(ableToBeRecent.Data);

        // The index is looked up after the possible insert, so the entry is present in Data.Recent
        // when Move is called.
        var index = Data.Recent.IndexOf(ableToBeRecent.Data);
        Data.Recent.Move(index, Direction.Up);
        // Works on Data.Recent, not the Recent wrapper collection. With 27 entries, two passes
        // remove the last two, leaving 25.
        while (Data.Recent.Count > RecentCountMax)
        {
            // Each pass takes the current tail; the boolean result of Remove is discarded.
            var item = Data.Recent.Last();
            _ = Data.Recent.Remove(item);
        }
    }

    /// <inheritdoc />
    public bool RemoveRecent(IAbleToBeRecent ableToBeRecent) => Data.RemoveRoleRecent(ableToBeRecent.Data);

    /// <inheritdoc cref="IUserOptions.ViewGroupsWithElementsOnly" />
    public bool ViewGroupsWithElementsOnly
    {
        get => Data.ViewGroupsWithElementsOnly;
        set => Data.ViewGroupsWithElementsOnly = value;
    }

    /// <inheritdoc cref="IUserOptions.StoredConditions" />
    public IModelCollection<IStoredConditionFromSecurity> StoredConditions => _membersFactory.EnsureStoredCollectionMember(ref _storedConditions, Data.StoredConditions, this, nameof(StoredConditions)).Collection;

    /// <inheritdoc cref="IUserOptions.IsCurrent" />
    public bool IsCurrent => User.IsCurrent;

    /// <inheritdoc cref="IUserOptions.FastSearchStartSymbolsCount" />
    public int FastSearchStartSymbolsCount
    {
        // Stored without any range check, unlike ImLastSelectedMaxCount; CompleteCreate sets it to
        // 1.
        get => Data.FastSearchStartSymbolsCount;
        set => Data.FastSearchStartSymbolsCount = value;
    }

    /// <inheritdoc cref="IUserOptions.OpenAllPartSizes" />
    public bool OpenAllPartSizes
    {
        get => Data.OpenAllPartSizes;
        set => Data.OpenAllPartSizes = value;
    }

    /// <inheritdoc cref="IUserOptions.IspAutoConjuration" />
    public bool IspAutoConjuration
    {
        get => Data.IspAutoConjuration;
        set => Data.IspAutoConjuration = value;
    }

    /// <inheritdoc cref="IUserOptions.IspAutoDimensionByGeometry" />
    public bool IspAutoDimensionByGeometry
    {
        get => Data.IspAutoDimensionByGeometry;
        set => Data.IspAutoDimensionByGeometry = value;
    }

    /// <inheritdoc cref="IUserOptions.IspChangeMaterialMsg" />
    public bool IspChangeMaterialMsg
    {
        get => Data.IspChangeMaterialMsg;
        set => Data.IspChangeMaterialMsg = value;
    }

    /// <inheritdoc cref="IUserOptions.IspRestoreSelect" />
    public bool IspRestoreSelect
    {
        get => Data.IspRestoreSelect;
        set => Data.IspRestoreSelect = value;
    }

    /// <inheritdoc cref="IUserOptions.IspPosLeader3D" />
    public bool IspPosLeader3D
    {
        get => Data.IspPosLeader3D;
        set => Data.IspPosLeader3D = value;
    }

    /// <inheritdoc cref="IUserOptions.IspCreateSpcObject" />
    public bool IspCreateSpcObject
    {
        get => Data.IspCreateSpcObject;
        set => Data.IspCreateSpcObject = value;
    }

    /// <inheritdoc cref="IUserOptions.IspEditSpcObject" />
    public bool IspEditSpcObject
    {
        get => Data.IspEditSpcObject;
        set => Data.IspEditSpcObject = value;
    }

    /// <inheritdoc cref="IUserOptions.IspOpenAutoSize" />
    public bool IspOpenAutoSize
    {
        get => Data.IspOpenAutoSize;
        set => Data.IspOpenAutoSize = value;
    }

    /// <inheritdoc cref="IUserOptions.IspSpcRefresh" />
    public bool IspSpcRefresh
    {
        get => Data.IspSpcRefresh;
        set => Data.IspSpcRefresh = value;
    }

    /// <inheritdoc cref="IUserOptions.IspStartUpLocation" />
    public string IspStartUpLocation
    {
        // Holds a location markup string; CompleteCreate fills it with a fixed default.
        get => Data.IspStartUpLocation;
        set => Data.IspStartUpLocation = value;
    }

    /// <inheritdoc cref="IUserOptions.ImStartUpLocation" />
    public string ImStartUpLocation
    {
        get => Data.ImStartUpLocation;
        set => Data.ImStartUpLocation = value;
    }

    /// <inheritdoc cref="IUserOptions.ImSelectionMethod" />
    public bool ImSelectionMethod
    {
        get => Data.ImSelectionMethod;
        set => Data.ImSelectionMethod = value;
    }

    /// <inheritdoc cref="IUserOptions.ImLastSelectedMaxCount" />
    public int ImLastSelectedMaxCount
    {
        get => Data.ImLastSelectedMaxCount;
        set
        {
            // Bounds are inclusive: 1 and 50 are accepted, while 0 or 51 throw
            // ArgumentOutOfRangeException with a message formatted from both limits, and Data is
            // left unchanged.
            if (value < MinRangeForImLastSelectedMaxCount || value > MaxRangeForImLastSelectedMaxCount)
                throw new ArgumentOutOfRangeException(nameof(value), string.Format(ErrorStrings.UserOptionsImLastSelectedMaxCount, MinRangeForImLastSelectedMaxCount, MaxRangeForImLastSelectedMaxCount));
            Data.ImLastSelectedMaxCount = value;
        }
    }

    /// <inheritdoc cref="IUserOptions.ImDensityCheck" />
    public bool ImDensityCheck
    {
        get => Data.ImDensityCheck;
        set => Data.ImDensityCheck = value;
    }

    /// <inheritdoc cref="IUserOptions.ImHatchCheck" />
    public bool ImHatchCheck
    {
        get => Data.ImHatchCheck;
        set => Data.ImHatchCheck = value;
    }

    /// <inheritdoc cref="IUserOptions.ImLockStampEditing" />
    public bool ImLockStampEditing
    {
        get => Data.ImLockStampEditing;
        set => Data.ImLockStampEditing = value;
    }

    /// <inheritdoc cref="IUserOptions.ImShowMainWindow" />
    public bool ImShowMainWindow
    {
        get => Data.ImShowMainWindow;
        set => Data.ImShowMainWindow = value;
    }

    /// <inheritdoc cref="IUserOptions.ImApplyColor" />
    public ApplyColor ImApplyColor
    {
        get => Data.ImApplyColor;
        set => Data.ImApplyColor = value;
    }

    /// <inheritdoc cref="IUserOptions.ClientColorTheme" />
    public ColorTheme ClientColorTheme
    {
        // The theme, highlight, apply-color and group display mode enums are written through with
        // no checks.
        get => Data.ClientColorTheme;
        set => Data.ClientColorTheme = value;
    }

    /// <inheritdoc cref="IUserOptions.ClientColorHighlight" />
    public ColorHighlight ClientColorHighlight
    {
        get => Data.ClientColorHighlight;
        set => Data.ClientColorHighlight = value;
    }

    /// <inheritdoc cref="IUserOptions.DefaultGroupDisplayMode" />
    public GroupDisplayMode DefaultGroupDisplayMode
    {
        get => Data.DefaultGroupDisplayMode;
        set => Data.DefaultGroupDisplayMode = value;
    }

    /// <inheritdoc cref="IUserOptions.UserNotificationOptions" />
    public IAdditionalUserOptions UserNotificationOptions => _registry.GetUserNotificationOptions(AdditionalUserOptions);

    /// <inheritdoc />
    public IAdditionalUserOptions? RestrictedListUserOptions => _registry.GetRestrictedListUserOptions(AdditionalUserOptions);

    /// <inheritdoc />
    public IAdditionalUserOptions? TicketUserOptions => _registry.GetTicketUserOptions(AdditionalUserOptions);

    /// <inheritdoc cref="ICoreObject.CompleteCreate" />
    public void CompleteCreate()
    {
        // Defaults go through the wrapper setters, so the ImLastSelectedMaxCount value of 30
        // passes the 1 to 50 check; options not set here keep whatever Data already holds.
        ObjectsAutoSave = true;
        IspChangeMaterialMsg = true;
        IspRestoreSelect = true;
        IspCreateSpcObject = true;
        IspOpenAutoSize = true;
        OpenAllPartSizes = true;
        // Start-up locations are stored as fixed location markup strings with no validation.
        IspStartUpLocation = "<location producer=\"1EB9C616-BC33-4B47-A045-A171F86CDD07\" ver=\"1\" cls=\"Properties.ReferenceCatalog\" id=\"8d45363e-b820-7e43-5d35-69e77eeef81b\"></location>";
        FastSearchStartSymbolsCount = 1;
        ImStartUpLocation = "<location producer=\"1EB9C616-BC33-4B47-A045-A171F86CDD07\" ver=\"2\" cls=\"ReferenceData\" id=\"95b310ff-c459-42d0-9c3c-eb92de0a97e0\"></location>";
        ImLastSelectedMaxCount = 30;
        ImApplyColor = ApplyColor.Always;
        ClientColorTheme = ColorTheme.Light;
        ClientColorHighlight = ColorHighlight.Blue;
        DefaultGroupDisplayMode = GroupDisplayMode.List;
        // Runs after all defaults are written and passes this options object to the registry.
        _registry.CreateFavoritesCatalog(this);
    }

    /// <inheritdoc />
    protected override void ProcessMemberChangedEvent(string memberName)
    {
        // The base handling runs first, then the matching property change is raised.
        base.ProcessMemberChangedEvent(memberName);
        // Each case raises the change for the wrapper property with the same name, so a data
        // member name must match its property name to be forwarded; names such as Recent,
        // StoredConditions, User or AdditionalUserOptions match no case and get only the base
        // handling.
        switch (memberName)
        {
            case nameof(ViewApplicableOnly):
            {
                OnPropertyChanged(nameof(ViewApplicableOnly));
                break;
            }
            case nameof(ObjectsAutoSave):
            {
                OnPropertyChanged(nameof(ObjectsAutoSave));
                break;
            }
            case nameof(FastSearchStartSymbolsCount):
            {
                OnPropertyChanged(nameof(FastSearchStartSymbolsCount));
                break;
            }
            case nameof(OpenAllPartSizes):
            {
                OnPropertyChanged(nameof(OpenAllPartSizes));
                break;
            }
            case nameof(IspAutoConjuration):
            {
                OnPropertyChanged(nameof(IspAutoConjuration));
                break;
            }
            case nameof(IspAutoDimensionByGeometry):
            {
                OnPropertyChanged(nameof(IspAutoDimensionByGeometry));
                break;
            }
            case nameof(IspChangeMaterialMsg):
            {
                OnPropertyChanged(nameof(IspChangeMaterialMsg));
                break;
            }
            case nameof(IspRestoreSelect):
            {
                OnPropertyChanged(nameof(IspRestoreSelect));
                break;
            }
            case nameof(IspPosLeader3D):
            {
                OnPropertyChanged(nameof(IspPosLeader3D));
                break;
            }
            case nameof(IspCreateSpcObject):
            {
                OnPropertyChanged(nameof(IspCreateSpcObject));
                break;
            }
            case nameof(IspEditSpcObject):
            {
                OnPropertyChanged(nameof(IspEditSpcObject));
                break;
            }
            case nameof(IspOpenAutoSize):
            {
                OnPropertyChanged(nameof(IspOpenAutoSize));
                break;
            }
            case nameof(IspSpcRefresh):
            {
                OnPropertyChanged(nameof(IspSpcRefresh));
                break;
            }
            case nameof(IspStartUpLocation):
            {
                OnPropertyChanged(nameof(IspStartUpLocation));
                break;
            }
            case nameof(ImStartUpLocation):
            {
                OnPropertyChanged(nameof(ImStartUpLocation));
                break;
            }
            case nameof(ImSelectionMethod):
            {
                OnPropertyChanged(nameof(ImSelectionMethod));
                break;
            }
            case nameof(ImLastSelectedMaxCount):
            {
                OnPropertyChanged(nameof(ImLastSelectedMaxCount));
                break;
            }
            case nameof(ImDensityCheck):
            {
                OnPropertyChanged(nameof(ImDensityCheck));
                break;
            }
            case nameof(ImHatchCheck):
            {
                OnPropertyChanged(nameof(ImHatchCheck));
                break;
            }
            case nameof(ImLockStampEditing):
            {
                OnPropertyChanged(nameof(ImLockStampEditing));
                break;
            }
            case nameof(ImShowMainWindow):
            {
                OnPropertyChanged(nameof(ImShowMainWindow));
                break;
            }
            case nameof(ImApplyColor):
            {
                OnPropertyChanged(nameof(ImApplyColor));
                break;
            }
            case nameof(ClientColorTheme):
            {
                OnPropertyChanged(nameof(ClientColorTheme));
                break;
            }
            case nameof(ClientColorHighlight):
            {
                OnPropertyChanged(nameof(ClientColorHighlight));
                break;
            }
            case nameof(DefaultGroupDisplayMode):
            {
                OnPropertyChanged(nameof(DefaultGroupDisplayMode));
                break;
            }
            case nameof(ViewGroupsWithElementsOnly):
            {
                OnPropertyChanged(nameof(ViewGroupsWithElementsOnly));
                break;
            }
        }
    }
}
