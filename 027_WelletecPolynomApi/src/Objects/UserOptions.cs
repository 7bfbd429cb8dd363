/*
 * Client-side proxy for one remote user-options object: each option is a property backed by a
 * private field and tied to a descriptor in Meta.UserOptions, read through RequestData and written
 * through SendData. The field is passed by ref so those base helpers get both the descriptor and
 * the storage. Values arriving by byte index are stored through the SetValue override, which tries
 * the descriptors one by one. GetValue reads the settable options back by index in the same way.
 * Enum options cross that index boundary as int, and the four methods at the end forward calls
 * through ProxyClient.Execute with this object as the target.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Remote.Client;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// ApiObject's SetValue and GetValue run before the overrides here, so an index the base class
    /// claims never reaches any option field of this class.
    /// </summary>
    internal class UserOptions : ApiObject, IUserOptions
    {
        /// <summary>
        /// Each private field below holds one option's current value; it is passed by ref to
        /// RequestData or SendData in its property and assigned directly by SetValue when its
        /// descriptor matches the index.
        /// </summary>
        private IUserNotificationOptions _userNotificationOptions;

        private bool _viewApplicableOnly;

        private bool _objectsAutoSave;

        private bool _ispAutoConjuration;

        private bool _ispAutoDimensionByGeometry;

        private bool _ispChangeMaterialMsg;

        private bool _ispRestoreSelect;

        private bool _ispPosLeader3D;

        private bool _ispCreateSpcObject;

        private bool _ispEditSpcObject;

        private bool _ispOpenAutoSize;

        private bool _ispSpcRefresh;

        private bool _openAllPartSizes;

        private string _ispStartUpLocation;

        private string _imStartUpLocation;

        private bool _imSelectionMethod;

        private int _imLastSelectedMaxCount;

        private bool _imDensityCheck;

        private bool _imHatchCheck;

        private bool _imLockStampEditing;

        private bool _imShowMainWindow;

        /// <summary>
        /// This field and the next three hold enum types, but SetValue and GetValue convert them to
        /// and from int rather than passing the enum through as is.
        /// </summary>
        private ApplyColor _imApplyColor;

        private ColorHighlight _clientColorHighlight;

        private ColorTheme _clientColorTheme;

        private GroupDisplayMode _defaultGroupDisplayMode;

        private int _fastSearchStartSymbolsCount;

        private IFavoritesCatalog _favoritesCatalog;

        /// <summary>
        /// This field and _storedConditions are filled only through EnsureManagedCollection in the
        /// Recent and StoredConditions properties; SetValue and GetValue have no branch for either.
        /// </summary>
        private ManagedApiCollection _recent;

        private ManagedApiCollection _storedConditions;

        private IAdditionalUserOptions _additionalUserOptions;

        private IRestrictedListUserOptions _restrictedListUserOptions;

        private bool _viewGroupsWithElementsOnly;

        /// <summary>
        /// The constructor only forwards the descriptor and object id to ApiObject, so every field
        /// keeps its default (false, 0, null or the zero enum value) until SetValue or a base
        /// helper writes it.
        /// </summary>
        public UserOptions(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        { }

        /// <summary>
        /// Object-valued options such as this one have no setter; the field is filled either by
        /// RequestData through the ref argument or by the matching SetValue branch.
        /// </summary>
        public IUserNotificationOptions UserNotificationOptions => RequestData(Meta.UserOptions.UserNotificationOptions, ref _userNotificationOptions);

        public bool ViewApplicableOnly
        {
            get => RequestData(Meta.UserOptions.ViewApplicableOnly, ref _viewApplicableOnly);
            // Each setter hands SendData the descriptor, the field by ref and the new value
            // together; every settable option below follows the same shape.
            set => SendData(Meta.UserOptions.ViewApplicableOnly, ref _viewApplicableOnly, value);
        }

        public bool ObjectsAutoSave
        {
            get => RequestData(Meta.UserOptions.ObjectsAutoSave, ref _objectsAutoSave);
            set => SendData(Meta.UserOptions.ObjectsAutoSave, ref _objectsAutoSave, value);
        }

        public bool IspAutoConjuration
        {
            get => RequestData(Meta.UserOptions.IspAutoConjuration, ref _ispAutoConjuration);
            set => SendData(Meta.UserOptions.IspAutoConjuration, ref _ispAutoConjuration, value);
        }

        public bool IspAutoDimensionByGeometry
        {
            get => RequestData(Meta.UserOptions.IspAutoDimensionByGeometry, ref _ispAutoDimensionByGeometry);
            set => SendData(Meta.UserOptions.IspAutoDimensionByGeometry, ref _ispAutoDimensionByGeometry, value);
        }

        public bool IspChangeMaterialMsg
        {
            get => RequestData(Meta.UserOptions.IspChangeMaterialMsg, ref _ispChangeMaterialMsg);
            set => SendData(Meta.UserOptions.IspChangeMaterialMsg, ref _ispChangeMaterialMsg, value);
        }

        public bool IspRestoreSelect
        {
            get => RequestData(Meta.UserOptions.IspRestoreSelect, ref _ispRestoreSelect);
            set => SendData(Meta.UserOptions.IspRestoreSelect, ref _ispRestoreSelect, value);
        }

        public bool IspPosLeader3D
        {
            get => RequestData(Meta.UserOptions.IspPosLeader3D, ref _ispPosLeader3D);
            set => SendData(Meta.UserOptions.IspPosLeader3D, ref _ispPosLeader3D, value);
        }

        public bool IspCreateSpcObject
        {
            get => RequestData(Meta.UserOptions.IspCreateSpcObject, ref _ispCreateSpcObject);
            set => SendData(Meta.UserOptions.IspCreateSpcObject, ref _ispCreateSpcObject, value);
        }

        public bool IspEditSpcObject
        {
            get => RequestData(Meta.UserOptions.IspEditSpcObject, ref _ispEditSpcObject);
            set => SendData(Meta.UserOptions.IspEditSpcObject, ref _ispEditSpcObject, value);
        }

        public bool IspOpenAutoSize
        {
            get => RequestData(Meta.UserOptions.IspOpenAutoSize, ref _ispOpenAutoSize);
            set => SendData(Meta.UserOptions.IspOpenAutoSize, ref _ispOpenAutoSize, value);
        }

        public bool IspSpcRefresh
        {
            get => RequestData(Meta.UserOptions.IspSpcRefresh, ref _ispSpcRefresh);
            set => SendData(Meta.UserOptions.IspSpcRefresh, ref _ispSpcRefresh, value);
        }

        public bool OpenAllPartSizes
        {
            get => RequestData(Meta.UserOptions.OpenAllPartSizes, ref _openAllPartSizes);
            set => SendData(Meta.UserOptions.OpenAllPartSizes, ref _openAllPartSizes, value);
        }

        /// <summary>
        /// String options may hold null; the string cast in SetValue accepts null, unlike the bool
        /// and int casts.
        /// </summary>
        public string IspStartUpLocation
        {
            get => RequestData(Meta.UserOptions.IspStartUpLocation, ref _ispStartUpLocation);
            set => SendData(Meta.UserOptions.IspStartUpLocation, ref _ispStartUpLocation, value);
        }

        public string ImStartUpLocation
        {
            get => RequestData(Meta.UserOptions.ImStartUpLocation, ref _imStartUpLocation);
            set => SendData(Meta.UserOptions.ImStartUpLocation, ref _imStartUpLocation, value);
        }

        public bool ImSelectionMethod
        {
            get => RequestData(Meta.UserOptions.ImSelectionMethod, ref _imSelectionMethod);
            set => SendData(Meta.UserOptions.ImSelectionMethod, ref _imSelectionMethod, value);
        }

        /// <summary>
        /// No range check is made here: any int, including zero or a negative number, goes to
        /// SendData as given.
        /// </summary>
        public int ImLastSelectedMaxCount
        {
            get => RequestData(Meta.UserOptions.ImLastSelectedMaxCount, ref _imLastSelectedMaxCount);
            set => SendData(Meta.UserOptions.ImLastSelectedMaxCount, ref _imLastSelectedMaxCount, value);
        }

        public bool ImDensityCheck
        {
            get => RequestData(Meta.UserOptions.ImDensityCheck, ref _imDensityCheck);
            set => SendData(Meta.UserOptions.ImDensityCheck, ref _imDensityCheck, value);
        }

        public bool ImHatchCheck
        {
            get => RequestData(Meta.UserOptions.ImHatchCheck, ref _imHatchCheck);
            set => SendData(Meta.UserOptions.ImHatchCheck, ref _imHatchCheck, value);
        }

        public bool ImLockStampEditing
        {
            get => RequestData(Meta.UserOptions.ImLockStampEditing, ref _imLockStampEditing);
            set => SendData(Meta.UserOptions.ImLockStampEditing, ref _imLockStampEditing, value);
        }

        public bool ImShowMainWindow
        {
            get => RequestData(Meta.UserOptions.ImShowMainWindow, ref _imShowMainWindow);
            set => SendData(Meta.UserOptions.ImShowMainWindow, ref _imShowMainWindow, value);
        }

        /// <summary>
        /// At the API surface the enum is typed; the int form appears only inside SetValue and
        /// GetValue.
        /// </summary>
        public ApplyColor ImApplyColor
        {
            get => RequestData(Meta.UserOptions.ImApplyColor, ref _imApplyColor);
            set => SendData(Meta.UserOptions.ImApplyColor, ref _imApplyColor, value);
        }

        public ColorHighlight ClientColorHighlight
        {
            get => RequestData(Meta.UserOptions.ClientColorHighlight, ref _clientColorHighlight);
            set => SendData(Meta.UserOptions.ClientColorHighlight, ref _clientColorHighlight, value);
        }

        public ColorTheme ClientColorTheme
        {
            get => RequestData(Meta.UserOptions.ClientColorTheme, ref _clientColorTheme);
            set => SendData(Meta.UserOptions.ClientColorTheme, ref _clientColorTheme, value);
        }

        public GroupDisplayMode DefaultGroupDisplayMode
        {
            get => RequestData(Meta.UserOptions.DefaultGroupDisplayMode, ref _defaultGroupDisplayMode);
            set => SendData(Meta.UserOptions.DefaultGroupDisplayMode, ref _defaultGroupDisplayMode, value);
        }

        /// <summary>
        /// Like ImLastSelectedMaxCount, this count is not checked locally before SendData gets it.
        /// </summary>
        public int FastSearchStartSymbolsCount
        {
            get => RequestData(Meta.UserOptions.FastSearchStartSymbolsCount, ref _fastSearchStartSymbolsCount);
            set => SendData(Meta.UserOptions.FastSearchStartSymbolsCount, ref _fastSearchStartSymbolsCount, value);
        }

        /// <summary>
        /// Read-only, like the other object-valued options; its field is also written by the
        /// FavoritesCatalog branch in SetValue.
        /// </summary>
        public IFavoritesCatalog FavoritesCatalog => RequestData(Meta.UserOptions.FavoritesCatalog, ref _favoritesCatalog);

        /// <summary>
        /// Exposed only as IApiReadOnlyCollection, so callers cannot add items through it;
        /// PushRecent and RemoveRecent below go through ProxyClient instead of touching this
        /// collection.
        /// </summary>
        public IApiReadOnlyCollection<IAbleToBeRecent> Recent => EnsureManagedCollection<IAbleToBeRecent>(Meta.UserOptions.Recent, ref _recent);

        /// <summary>
        /// Same pattern as Recent; new stored conditions are made through CreateStoredCondition,
        /// which calls ProxyClient and does not touch this collection.
        /// </summary>
        public IApiReadOnlyCollection<IStoredCondition> StoredConditions => EnsureManagedCollection<IStoredCondition>(Meta.UserOptions.StoredConditions, ref _storedConditions);

        public IAdditionalUserOptions AdditionalUserOptions => RequestData(Meta.UserOptions.AdditionalUserOptions, ref _additionalUserOptions);

        public IRestrictedListUserOptions RestrictedListUserOptions => RequestData(Meta.UserOptions.RestrictedListUserOptions, ref _restrictedListUserOptions);

        public bool ViewGroupsWithElementsOnly
        {
            get => RequestData(Meta.UserOptions.ViewGroupsWithElementsOnly, ref _viewGroupsWithElementsOnly);
            set => SendData(Meta.UserOptions.ViewGroupsWithElementsOnly, ref _viewGroupsWithElementsOnly, value);
        }

        /// <summary>
        /// The enum is cast to int before it is sent, as enum values travel elsewhere in this
        /// class; called with no argument, the int value of ShowFavorites is sent.
        /// </summary>
        public IFavoritesTree GetFavoritesTree(FavoritesTreeOptions options = FavoritesTreeOptions.ShowFavorites)
        {
            return ProxyClient.Execute<IFavoritesTree, IUserOptions>(this, Meta.UserOptions.GetFavoritesTreeByOptions, (int)options);
        }

        /// <summary>
        /// All three arguments are passed to the remote call as given with no local null check, and
        /// the result comes back typed as IStoredCondition.
        /// </summary>
        public IStoredCondition CreateStoredCondition(string name, IComplexCondition complexCondition, IPropertyOwnerScope ownerScope)
        {
            return ProxyClient.Execute<IStoredCondition, IUserOptions>(this, Meta.UserOptions.CreateStoredConditionByNameAndComplexConditionAndOwnerScope, name, complexCondition, ownerScope);
        }

        /// <summary>
        /// Returns nothing; the local _recent collection is not touched here.
        /// </summary>
        public void PushRecent(IAbleToBeRecent ableToBeRecent)
        {
            ProxyClient.Execute<IUserOptions>(this, Meta.UserOptions.PushRecentByAbleToBeRecent, ableToBeRecent);
        }

        /// <summary>
        /// The bool from the remote call is returned unchanged.
        /// </summary>
        public bool RemoveRecent(IAbleToBeRecent ableToBeRecent)
        {
            return ProxyClient.Execute<bool, IUserOptions>(this, Meta.UserOptions.RemoveRecentByAbleToBeRecent, ableToBeRecent);
        }

        /// <summary>
        /// Returns true when the index was consumed, either by ApiObject or by one of the option
        /// branches, and false when no descriptor matched.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            // Base first: when ApiObject handles the index, none of the option fields change.
            if (base.SetValue(index, value))
                return true;

            // Descriptors are tried in order and the first whose Match accepts the index receives
            // the value.
            if (Meta.UserOptions.UserNotificationOptions.Match(index))
            {
                _userNotificationOptions = (IUserNotificationOptions)value;
                return true;
            }

            if (Meta.UserOptions.ViewApplicableOnly.Match(index))
            {
                // Unboxing with (bool) throws InvalidCastException if the value is boxed as
                // another type and NullReferenceException if it is null; the same holds for every
                // bool and int branch below.
                _viewApplicableOnly = (bool)value;
                return true;
            }

            if (Meta.UserOptions.ObjectsAutoSave.Match(index))
            {
                _objectsAutoSave = (bool)value;
                return true;
            }

            if (Meta.UserOptions.IspAutoConjuration.Match(index))
            {
                _ispAutoConjuration = (bool)value;
                return true;
            }

            if (Meta.UserOptions.IspAutoDimensionByGeometry.Match(index))
            {
                _ispAutoDimensionByGeometry = (bool)value;
                return true;
            }

            if (Meta.UserOptions.IspChangeMaterialMsg.Match(index))
            {
                _ispChangeMaterialMsg = (bool)value;
                return true;
            }

            if (Meta.UserOptions.IspRestoreSelect.Match(index))
            {
                _ispRestoreSelect = (bool)value;
                return true;
            }

            if (Meta.UserOptions.IspPosLeader3D.Match(index))
            {
                _ispPosLeader3D = (bool)value;
                return true;
            }

            if (Meta.UserOptions.IspCreateSpcObject.Match(index))
            {
                _ispCreateSpcObject = (bool)value;
                return true;
            }

            if (Meta.UserOptions.IspEditSpcObject.Match(index))
            {
                _ispEditSpcObject = (bool)value;
                return true;
            }

            if (Meta.UserOptions.IspOpenAutoSize.Match(index))
            {
                _ispOpenAutoSize = (bool)value;
                return true;
            }

            if (Meta.UserOptions.IspSpcRefresh.Match(index))
            {
                _ispSpcRefresh = (bool)value;
                return true;
            }

            if (Meta.UserOptions.OpenAllPartSizes.Match(index))
            {
                _openAllPartSizes = (bool)value;
                return true;
            }

            if (Meta.UserOptions.IspStartUpLocation.Match(index))
            {
                // A null value is stored as null here, while a non-string value throws
                // InvalidCastException.
                _ispStartUpLocation = (string)value;
                return true;
            }

            if (Meta.UserOptions.ImStartUpLocation.Match(index))
            {
                _imStartUpLocation = (string)value;
                return true;
            }

            if (Meta.UserOptions.ImSelectionMethod.Match(index))
            {
                _imSelectionMethod = (bool)value;
                return true;
            }

            if (Meta.UserOptions.ImLastSelectedMaxCount.Match(index))
            {
                // The value must be a boxed int exactly; a boxed long or short would throw
                // InvalidCastException on this unbox.
                _imLastSelectedMaxCount = (int)value;
                return true;
            }

            if (Meta.UserOptions.ImDensityCheck.Match(index))
            {
                _imDensityCheck = (bool)value;
                return true;
            }

            if (Meta.UserOptions.ImHatchCheck.Match(index))
            {
                _imHatchCheck = (bool)value;
                return true;
            }

            if (Meta.UserOptions.ImLockStampEditing.Match(index))
            {
                _imLockStampEditing = (bool)value;
                return true;
            }

            if (Meta.UserOptions.ImShowMainWindow.Match(index))
            {
                _imShowMainWindow = (bool)value;
                return true;
            }

            if (Meta.UserOptions.ImApplyColor.Match(index))
            {
                // The server sends enum values boxed as Int32: unbox that first, here and for the
                // other three enum options below.
                _imApplyColor = (ApplyColor)(int)value;
                return true;
            }

            if (Meta.UserOptions.ClientColorHighlight.Match(index))
            {
                // The enum cast does no range check, so a boxed int with no named ColorHighlight
                // member is stored as that raw number.
                _clientColorHighlight = (ColorHighlight)(int)value;
                return true;
            }

            if (Meta.UserOptions.ClientColorTheme.Match(index))
            {
                _clientColorTheme = (ColorTheme)(int)value;
                return true;
            }

            if (Meta.UserOptions.DefaultGroupDisplayMode.Match(index))
            {
                _defaultGroupDisplayMode = (GroupDisplayMode)(int)value;
                return true;
            }

            if (Meta.UserOptions.FastSearchStartSymbolsCount.Match(index))
            {
                _fastSearchStartSymbolsCount = (int)value;
                return true;
            }

            if (Meta.UserOptions.FavoritesCatalog.Match(index))
            {
                // Interface casts let null through as null; an object that does not implement the
                // interface throws InvalidCastException.
                _favoritesCatalog = (IFavoritesCatalog)value;
                return true;
            }

            if (Meta.UserOptions.AdditionalUserOptions.Match(index))
            {
                _additionalUserOptions = (IAdditionalUserOptions)value;
                return true;
            }

            if (Meta.UserOptions.RestrictedListUserOptions.Match(index))
            {
                _restrictedListUserOptions = (IRestrictedListUserOptions)value;
                return true;
            }

            // ViewGroupsWithElementsOnly is checked last, after the object-valued options, but
            // order only matters if two descriptors match the same index.
            if (Meta.UserOptions.ViewGroupsWithElementsOnly.Match(index))
            {
                _viewGroupsWithElementsOnly = (bool)value;
                return true;
            }

            // No descriptor matched, so the value is not stored anywhere by this class, which is
            // also the outcome for the Recent and StoredConditions indexes.
            return false;
        }

        /// <summary>
        /// Covers exactly the options that have setters; UserNotificationOptions, FavoritesCatalog,
        /// AdditionalUserOptions, RestrictedListUserOptions and both collections have no branch, so
        /// their indexes return false here.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            // As in SetValue, ApiObject gets the index first and its answer wins.
            if (base.GetValue(index, out value))
                return true;

            if (Meta.UserOptions.ViewApplicableOnly.Match(index))
            {
                // The bool is boxed into the out parameter; the bool, string and int branches
                // below do the same with their own types.
                value = _viewApplicableOnly;
                return true;
            }

            if (Meta.UserOptions.ObjectsAutoSave.Match(index))
            {
                value = _objectsAutoSave;
                return true;
            }

            if (Meta.UserOptions.IspAutoConjuration.Match(index))
            {
                value = _ispAutoConjuration;
                return true;
            }

            if (Meta.UserOptions.IspAutoDimensionByGeometry.Match(index))
            {
                value = _ispAutoDimensionByGeometry;
                return true;
            }

            if (Meta.UserOptions.IspChangeMaterialMsg.Match(index))
            {
                value = _ispChangeMaterialMsg;
                return true;
            }

            if (Meta.UserOptions.IspRestoreSelect.Match(index))
            {
                value = _ispRestoreSelect;
                return true;
            }

            if (Meta.UserOptions.IspPosLeader3D.Match(index))
            {
                value = _ispPosLeader3D;
                return true;
            }

            if (Meta.UserOptions.IspCreateSpcObject.Match(index))
            {
                value = _ispCreateSpcObject;
                return true;
            }

            if (Meta.UserOptions.IspEditSpcObject.Match(index))
            {
                value = _ispEditSpcObject;
                return true;
            }

            if (Meta.UserOptions.IspOpenAutoSize.Match(index))
            {
                value = _ispOpenAutoSize;
                return true;
            }

            if (Meta.UserOptions.IspSpcRefresh.Match(index))
            {
                value = _ispSpcRefresh;
                return true;
            }

            if (Meta.UserOptions.OpenAllPartSizes.Match(index))
            {
                value = _openAllPartSizes;
                return true;
            }

            if (Meta.UserOptions.IspStartUpLocation.Match(index))
            {
                // A string option never written is returned as null with true, so true does not
                // mean a value was set.
                value = _ispStartUpLocation;
                return true;
            }

            if (Meta.UserOptions.ImStartUpLocation.Match(index))
            {
                value = _imStartUpLocation;
                return true;
            }

            if (Meta.UserOptions.ImSelectionMethod.Match(index))
            {
                value = _imSelectionMethod;
                return true;
            }

            if (Meta.UserOptions.ImLastSelectedMaxCount.Match(index))
            {
                // Returned as a boxed int, the same form SetValue accepts for this option.
                value = _imLastSelectedMaxCount;
                return true;
            }
            if (Meta.UserOptions.ImDensityCheck.Match(index))
            {
                value = _imDensityCheck;
                return true;
            }

            if (Meta.UserOptions.ImHatchCheck.Match(index))
            {
                value = _imHatchCheck;
                return true;
            }

            if (Meta.UserOptions.ImLockStampEditing.Match(index))
            {
                value = _imLockStampEditing;
                return true;
            }

            if (Meta.UserOptions.ImShowMainWindow.Match(index))
            {
                value = _imShowMainWindow;
                return true;
            }

            if (Meta.UserOptions.ImApplyColor.Match(index))
            {
                // Enums leave as int, the same form SetValue unboxes, so a ColorHighlight stored
                // from a boxed 3 comes back here as a boxed 3.
                value = (int)_imApplyColor;
                return true;
            }

            if (Meta.UserOptions.ClientColorHighlight.Match(index))
            {
                value = (int)_clientColorHighlight;
                return true;
            }

            if (Meta.UserOptions.ClientColorTheme.Match(index))
            {
                value = (int)_clientColorTheme;
                return true;
            }

            if (Meta.UserOptions.DefaultGroupDisplayMode.Match(index))
            {
                // For a field never written this returns 0, the default enum value, boxed as int.
                value = (int)_defaultGroupDisplayMode;
                return true;
            }

            if (Meta.UserOptions.FastSearchStartSymbolsCount.Match(index))
            {
                // Plain int, like ImLastSelectedMaxCount, with no conversion.
                value = _fastSearchStartSymbolsCount;
                return true;
            }

            if (Meta.UserOptions.ViewGroupsWithElementsOnly.Match(index))
            {
                value = _viewGroupsWithElementsOnly;
                return true;
            }

            // Reached for any index neither ApiObject nor a settable option claims; value then
            // holds whatever the base call left in it.
            return false;
        }
    }
}
