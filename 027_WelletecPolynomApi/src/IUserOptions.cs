namespace Welletec.Polynom.Api
{
    /// <summary>
    /// All user options
    /// </summary>
    public interface IUserOptions : IApiObject
    {
        /// <summary>
        /// Use filters
        /// </summary>
        bool ViewApplicableOnly { get; set; }
        /// <summary>
        /// Get checkpoint
        /// </summary>
        bool ObjectsAutoSave { get; set; }
        /// <summary>
        /// Automatic connection of ISO elements
        /// </summary>
        bool IspAutoConjuration { get; set; }
        /// <summary>
        /// Automatic calculation of the dimension based on the geometry model 
        /// </summary>
        bool IspAutoDimensionByGeometry { get; set; }
        /// <summary>
        /// Change the material of the part when displaying the ISO view
        /// </summary>
        bool IspChangeMaterialMsg { get; set; }
        /// <summary>
        /// Restoring the selection when ISO elements move
        /// </summary>
        bool IspRestoreSelect { get; set; }
        /// <summary>
        /// Create captions lidders for 3d model elements
        /// </summary>
        bool IspPosLeader3D { get; set; }
        /// <summary>
        /// Create description elements for speciﬁcation elements
        /// </summary>
        bool IspCreateSpcObject { get; set; }
        /// <summary>
        /// Edit description for specification objects
        /// </summary>
        bool IspEditSpcObject { get; set; }
        /// <summary>
        /// Open ISO elements porportional
        /// </summary>
        bool IspOpenAutoSize { get; set; }
        /// <summary>
        /// Repetition of ISO elements and editing of specification views
        /// </summary>
        bool IspSpcRefresh { get; set; }
        /// <summary>
        /// Show details of dimension part
        /// </summary>
        bool OpenAllPartSizes { get; set; }
        /// <summary>
        /// Path to detal
        /// </summary>
        string IspStartUpLocation { get; set; }
        /// <summary>
        /// Path within Graphics Icons & Marks to start getting icons
        /// </summary>
        string ImStartUpLocation { get; set; }
        /// <summary>
        /// Method of selecting graphic elements (0-standard, 1-with history)
        /// </summary>
        bool ImSelectionMethod { get; set; }
        /// <summary>
        /// the number of last selected objects 
        /// </summary>
        int ImLastSelectedMaxCount { get; set; }
        /// <summary>
        /// Check the density of grid step when replicating
        /// </summary>
        bool ImDensityCheck { get; set; }
        /// <summary>
        /// Check if hatching is displayed when copying and pasting 
        /// </summary>
        bool ImHatchCheck { get; set; }
        /// <summary>
        /// Flag of locking editing of the signing stamp (enabled-1, disabled-2)
        /// </summary>
        bool ImLockStampEditing { get; set; }
        /// <summary>
        /// Flag of showing the main window of the program (visually active-1, not visually active-2)
        /// </summary>
        bool ImShowMainWindow { get; set; }
        /// <summary>
        /// Mode of applying a color to copied icons (disabled-0, when copying-1, when inserting-2)
        /// </summary>
        ApplyColor ImApplyColor { get; set; }
        /// <summary>
        /// Color theme for client 
        /// </summary>
        ColorTheme ClientColorTheme { get; set; }
        /// <summary>
        /// Color of file links in selection callout
        /// </summary>
        ColorHighlight ClientColorHighlight { get; set; }
        /// <summary>
        /// Group display mode
        /// </summary>
        GroupDisplayMode DefaultGroupDisplayMode { get; set; }
        /// <summary>
        /// Minimal sequence length to start fast search
        /// </summary>
        int FastSearchStartSymbolsCount { get; set; }
        /// <summary>
        /// Favorites catalog
        /// </summary>
        IFavoritesCatalog FavoritesCatalog { get; }
        /// <summary>
        /// Last selected objects of some type
        /// </summary>
        IApiReadOnlyCollection<IAbleToBeRecent> Recent { get; }
        /// <summary>
        /// Stored conditions
        /// </summary>
        IApiReadOnlyCollection<IStoredCondition> StoredConditions { get; }
        /// <summary>
        /// Additional user options
        /// </summary>
        [Obsolete("Became obsolete in version 24")]
        IAdditionalUserOptions AdditionalUserOptions { get; }
        /// <summary>
        /// User notification options
        /// </summary>
        IUserNotificationOptions UserNotificationOptions { get; }
        /// <summary>
        /// Option restricted list
        /// </summary>
        IRestrictedListUserOptions RestrictedListUserOptions { get; }
        /// <summary>
        /// View groups with elements only
        /// </summary>
        bool ViewGroupsWithElementsOnly { get; set; }
        /// <summary>
        /// Constructs a tree of Favorites with favorites objects under its nodes with some filter options
        /// </summary>
        /// <param name="options">Options</param>
        /// <returns>A tree of favorites</returns>
        IFavoritesTree GetFavoritesTree(FavoritesTreeOptions options = FavoritesTreeOptions.ShowFavorites);
        /// <summary>
        /// Adds to a collection of last selected objects an object
        /// </summary>
        /// <param name="ableToBeRecent">An object to push as last selected</param>
        void PushRecent(IAbleToBeRecent ableToBeRecent);
        /// <summary>
        /// Remove the element from last selected
        /// </summary>
        /// <param name="ableToBeRecent">An object to removing</param>
        /// <return>True if remove was success</return>
        bool RemoveRecent(IAbleToBeRecent ableToBeRecent);
        /// <summary>
        /// Creates and stores a filter in a user options
        /// </summary>
        /// <param name="name">A name of stored condition</param>
        /// <param name="complexCondition">A condition for filtering</param>
        /// <param name="ownerScope">A filtering scope</param>
        /// <returns>A stored condition created by arguments</returns>
        IStoredCondition CreateStoredCondition(string name, IComplexCondition complexCondition, IPropertyOwnerScope ownerScope);
    }
}
