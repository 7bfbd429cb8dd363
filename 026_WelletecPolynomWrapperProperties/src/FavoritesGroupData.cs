/*
 * Exposes a favourites group object of the runtime model as typed C# members. Static getters fetch
 * this class's runtime descriptor and take attribute and role descriptors from it by fixed
 * position. Instance members pass those descriptors to the inherited GetMemberValue,
 * SetMemberValue, EnsureByRole and GetByRole calls. Favourites are attached through separate link
 * objects (IFavoritesStructureItemFavorite), so adding, finding and removing a favourite works on
 * the link rather than on the favourite itself.
 */
using Welletec.Polynom.Wrapper.Common;

using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;

using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;

using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public class FavoritesGroupData : BaseGroupData, IFavoritesGroupData
    {

        #region Constructors and Static Initializer.
        /// <summary>
        /// Protected, so only derived classes can call it. Unless given, the storage type is
        /// persistent and the state is Changing, and every argument passes unchanged to
        /// BaseGroupData.
        /// </summary>
        protected FavoritesGroupData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Changing)
            : base(objectManager, cls, identifier, storageType, state) { }


        #region IRunTimeClassifier

        /// <summary>
        /// Looks up the runtime class registered for this CLR type. Every static descriptor getter
        /// below calls it on each access, and new hides the base version so the member list used is
        /// this class's own.
        /// </summary>
        public static new IRunTimeClass RunTimeClass()
        { return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(FavoritesGroupData)); }

        #region IRunTimeAttribute

        /// <summary>
        /// Descriptors are taken by position in AllMembers, so positions 0 to 14 must match the
        /// runtime class's member order. If the model reorders members, a getter returns the wrong
        /// descriptor; for example, AllMembers[1] is always read as the Name attribute.
        /// </summary>
        public static new IRunTimeAttribute AttributeDescription    { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; } }
        public static new IRunTimeAttribute AttributeName           { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; } }
        public static new IRunTimeAttribute AttributeId             { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[2]; } }

        #endregion IRunTimeAttribute

        #region IRunTimeRole

        /// <summary>
        /// Each position from 3 to 14 is cast to IRunTimeRole, so a model member at one of these
        /// positions that is not a role makes the getter throw InvalidCastException.
        /// </summary>
        public static new IRunTimeRole RoleChildNodes { get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; } }
        public static new IRunTimeRole RoleParentNode { get { return (IRunTimeRole)RunTimeClass().AllMembers[4]; } }
        public static new IRunTimeRole RoleWhereRootNode { get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; } }
        public static new IRunTimeRole RoleAllParentNodes { get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; } }
        public static new IRunTimeRole RoleAllChildNodes { get { return (IRunTimeRole)RunTimeClass().AllMembers[7]; } }
        public static new IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllChildNodes { get { return (IRunTimeRole)RunTimeClass().AllMembers[8]; } }
        public static new IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllParentNodes { get { return (IRunTimeRole)RunTimeClass().AllMembers[9]; } }
        public static new IRunTimeRole RoleCatalog { get { return (IRunTimeRole)RunTimeClass().AllMembers[10]; } }
        public static new IRunTimeRole RoleSerialNumbers { get { return (IRunTimeRole)RunTimeClass().AllMembers[11]; } }
        public static new IRunTimeRole RoleScopeStoredCondition { get { return (IRunTimeRole)RunTimeClass().AllMembers[12]; } }
        public static new IRunTimeRole RoleFavorite { get { return (IRunTimeRole)RunTimeClass().AllMembers[13]; } }
        public static new IRunTimeRole RoleFavoritesStructureItemFavorite { get { return (IRunTimeRole)RunTimeClass().AllMembers[14]; } }

        #endregion IRunTimeRole

        #endregion IRunTimeClassifier

        #endregion Constructors and Static Initializer.

        #region Properties.

        /// <summary>
        /// Yields the favourite objects themselves through RoleFavorite. The link objects between
        /// the group and its favourites are read through FavoritesStructureItemFavorite below.
        /// </summary>
        public new ICoreObjectWrapperCollection<IAbleToBeFavoriteData> Favorite => (ICoreObjectWrapperCollection<IAbleToBeFavoriteData>)GetMemberValue(RoleFavorite);
        public  IFavoritesStructureItemFavorite     EnsureRoleFavorite(IAbleToBeFavoriteData obj) { return (IFavoritesStructureItemFavorite)EnsureByRole(RoleFavorite, obj); } // создадит связь, если её не было
        public  IFavoritesStructureItemFavorite     GetRoleFavorite   (IAbleToBeFavoriteData obj) { return (IFavoritesStructureItemFavorite)GetByRole   (RoleFavorite, obj); } // получит связь, а если её не было, вернёт null
        /// <summary>
        /// Deletes the link, not the favourite. GetByRole looks up the link to obj. A result of
        /// false means no link was found and nothing changed, and true means PrivateDelete was
        /// called on the link.
        /// </summary>
        public  bool                                RemoveRoleFavorite(IAbleToBeFavoriteData obj)                  
                                                                                                        { 
                                                                                                            var relationship = (IFavoritesStructureItemFavorite)GetByRole(RoleFavorite, obj);
                                                                                                            if (relationship is null)
                                                                                                                return false;
                                                                                                            relationship.PrivateDelete();
                                                                                                            return true;
                                                                                                        }

        /// <summary>
        /// Lists the link objects, which carry both ends and are what RemoveRoleFavorite deletes.
        /// </summary>
        public           ICoreObjectWrapperCollection<IFavoritesStructureItemFavorite>          FavoritesStructureItemFavorite  => (ICoreObjectWrapperCollection<IFavoritesStructureItemFavorite>          )GetMemberValue(RoleFavoritesStructureItemFavorite);
        /// <summary>
        /// A single-valued role, unlike the collections above; the setter stores the value through
        /// SetMemberValue.
        /// </summary>
        public           IStoredConditionData                                             ScopeStoredCondition            { get { return (IStoredConditionData            )GetMemberValue(RoleScopeStoredCondition);           } set { SetMemberValue(RoleScopeStoredCondition, value); } }
        #endregion Properties.
    }
}
