/*
 * Represents the link object that joins a favourites structure item to one favourite object. It
 * holds two roles, read and written through the inherited CoreObject member access, using
 * descriptors taken by position from this class's runtime class. FavoritesGroupData finds these
 * links by RoleFavorite and removes them with PrivateDelete, the same step Delete performs here.
 */
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;

using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;

using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public class FavoritesStructureItemFavorite : CoreObject, IFavoritesStructureItemFavorite
    {

        #region Constructors and Static Initializer.
        protected FavoritesStructureItemFavorite(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Changing)
           : base(objectManager, cls, identifier, storageType, state) { }


        /// <summary>
        /// Public entry to the inherited PrivateDelete, so a caller holding only the link can
        /// remove it. Removing the link is how a favourite leaves a group.
        /// </summary>
        public void Delete() { PrivateDelete(); }

        #region IRunTimeClassifier

        public static   new IRunTimeClass RunTimeClass()
        { return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(FavoritesStructureItemFavorite)); }


        #region RunTimeModelInfo

        #region IRunTimeRole

        /// <summary>
        /// Position 0 must be the role to the structure item and position 1 the role to the
        /// favourite. If the model swapped them, each property below would read the other's end.
        /// </summary>
        public static   new IRunTimeRole RoleFavoritesStructureItem { get { return (IRunTimeRole)RunTimeClass().AllMembers[0]; } }
        public static   new IRunTimeRole RoleFavorite { get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; } }

        #endregion IRunTimeRole
        #endregion RunTimeModelInfo


        #endregion IRunTimeClassifier
        #endregion Constructors and Static Initializer.

        #region Properties.
        
        

        public           IAbleToBeFavoriteData                                                  Favorite                { get { return (IAbleToBeFavoriteData                     )GetMemberValue(RoleFavorite);               } set { SetMemberValue(RoleFavorite, value); } }
        public           IFavoritesStructureItemData                                            FavoritesStructureItem  { get { return (IFavoritesStructureItemData               )GetMemberValue(RoleFavoritesStructureItem); } set { SetMemberValue(RoleFavoritesStructureItem, value); } }
        #endregion Properties.
    }

}
