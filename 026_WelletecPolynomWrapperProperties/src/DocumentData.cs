/*
 * Wraps a core object whose members are described by a run-time class that the run-time model
 * manager looks up for this type. Each static accessor fetches that class and picks one member by
 * its fixed position in AllMembers, casting it to an attribute or a role. The instance properties
 * pass those members to the inherited GetMemberValue and SetMemberValue. Role links are created,
 * found or deleted through EnsureByRole, GetByRole and PrivateDelete. Every index below must match
 * the order of AllMembers in the model, or the wrong member is used.
 */
using System;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Typed view of a document object over the generic member store of GroupPropertyOwnerData,
    /// exposing its model attributes and roles as C# members.
    /// </summary>
    public class DocumentData
    : GroupPropertyOwnerData,
    IDocumentData,
    ILocationableObjectData,
    IAbleToHaveIdData,
    ICoreObject,
    IAccessControlObject,
    IAccessable,
    IObjectIdentifier,
    IEquatable<IIdentificable>,
    IIdentificable,
    IStateOwnership,
    IPublisher,
    ISubscriptionMember,
    ISerialNumberOwnerData,
    IApplicableApiObjectData,
    IAbleToHaveUniqueIdData,
    IAbleToBeRecentData,
    IFilesOwnerData,
    IGroupPropertyOwnerData,
    IAbleToHaveDescriptionData,
    IAbleToHaveNameData,
    IPropertyOwnerData,
    IPropertyValueOwnerData,
    ICustomPropertyValueOwnerData,
    IAbleToBeFavoriteData,
    IClassificationItemData
    {
        // Model member names, for rules set by member name.
        public const string ContractRealizationDataRTEName = "ContractRealizationData";
        /// <summary>
        /// Each string must equal the member's name in the model, since name-based rules compare
        /// against it; renaming a model member without updating the constant breaks the match
        /// silently.
        /// </summary>
        public const string DocumentOwnerRTEName = "DocumentOwner";
        public const string HashRTEName = "Hash";
        public const string RestrictedListsRTEName = "RestrictedLists";
        public const string SerialNumbersRTEName = "SerialNumbers";

        #region constructors

        /// <summary>
        /// Protected, so only derived types can call it directly; leaving out the last two
        /// arguments yields a permanently stored object in the Unchanged state.
        /// </summary>
        protected DocumentData (ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Permanent, ObjectState state = ObjectState.Unchanged)
        :
        base(objectManager, cls, identifier,storageType, state)

        {
        }

        #endregion

        #region properties

        /// <summary>
        /// Uses typeof(DocumentData) rather than GetType(), so a derived type calling this still
        /// gets the DocumentData classifier; the cast throws InvalidCastException if the classifier
        /// is not an IRunTimeClass.
        /// </summary>
        public static IRunTimeClass RunTimeClass()
        {
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(DocumentData));;
        }

        #region attributes
    
        /// <summary>
        /// Every accessor in this region looks the class up again on each call and indexes
        /// AllMembers; position 0 is taken to be the Id attribute, so reordering the model shifts
        /// every accessor.
        /// </summary>
        public static IRunTimeAttribute AttributeId
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
            }
        }

        public static IRunTimeAttribute AttributeDescription
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
            }
        }

        public static IRunTimeAttribute AttributeName
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];
            }
        }

        /// <summary>
        /// Attributes and roles interleave in AllMembers, so each cast must match the kind at that
        /// position; position 3 being an attribute would make this cast throw.
        /// </summary>
        public static IRunTimeRole RolePropDef
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];
            }
        }

        public static IRunTimeRole RoleDirectPropValueData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];
            }
        }

        /// <summary>
        /// Position 5 is the member that HashRTEName names.
        /// </summary>
        public static IRunTimeAttribute AttributeHash
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[5];
            }
        }

        public static IRunTimeRole RoleRealizedContract
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6];
            }
        }

        public static IRunTimeRole RoleContractRealizationData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[7];
            }
        }

        public static IRunTimeRole RoleCompatibilityConditions
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[8];
            }
        }

        public static IRunTimeRole RoleContractPropertySource
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[9];
            }
        }

        public static IRunTimeRole RoleContractPropValueData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[10];
            }
        }

        public static IRunTimeRole RolePropertyQualifier
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[11];
            }
        }

        public static IRunTimeRole RolePropertyImplementationData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[12];
            }
        }

        public static IRunTimeRole RoleDirectFormulaSource
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[13];
            }
        }

        public static IRunTimeRole RoleOwnerFormulaData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[14];
            }
        }
        /// <summary>
        /// Positions 15 and 16 hold the two favorites-structure roles, in that order.
        /// </summary>
        public static IRunTimeRole RoleFavoritesStructureItem
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[15];
            }
        }

        public static IRunTimeRole RoleFavoritesStructureItemFavorite
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[16];
            }
        }
        /// <summary>
        /// Position 17; any member inserted before it in the model moves this and all later
        /// indexes.
        /// </summary>
        public static IRunTimeRole RoleTicketsLog
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[17];
            }
        }

        public static IRunTimeRole RoleMultiCatalogNode
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[18];
            }
        }

        public static IRunTimeRole RoleMultiCatalogedItemData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[19];
            }
        }

        public static IRunTimeRole RoleOwnerNode
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[20];
            }
        }

        public static IRunTimeRole RoleRestrictedLists
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[21];
            }
        }

        public static IRunTimeRole RoleRestrictedListGroupPropertyOwnerData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[22];
            }
        }

        /// <summary>
        /// Position 23 backs the single-valued SerialNumbers property further down, the only role
        /// here that has a setter.
        /// </summary>
        public static IRunTimeRole RoleSerialNumbers
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[23];
            }
        }

        public static IRunTimeAttribute AttributeApplicability
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[24];
            }
        }

        public static IRunTimeAttribute AttributeUniqueId
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[25];
            }
        }

        public static IRunTimeRole RoleUserOptions
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[26];
            }
        }

        public static IRunTimeRole RoleUserRecent
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[27];
            }
        }

        public static IRunTimeRole RoleFiles
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[28];
            }
        }

        /// <summary>
        /// Position 29 backs the DateOfCreation property.
        /// </summary>
        public static IRunTimeAttribute AttributeDateOfCreation
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[29];
            }
        }

        /// <summary>
        /// Positions 30 and 31, the highest used, back the DocumentOwner and OwnedDocumentData
        /// collections; AllMembers needs at least 32 entries or these indexes run past its end.
        /// </summary>
        public static IRunTimeRole RoleDocumentOwner
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[30];
            }
        }

        public static IRunTimeRole RoleOwnedDocumentData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[31];
            }
        }
    
        #endregion

        #region attributes

        public System.DateTime DateOfCreation 
        { 
            get
            {
                // Unboxes the stored object, so a null or a non-DateTime value throws rather than
                // yielding a default date.
                return (System.DateTime)GetMemberValue((IRunTimeClassifierMember)((DocumentData.AttributeDateOfCreation)));
            }
            set
            {
                SetMemberValue((IRunTimeClassifierMember)((DocumentData.AttributeDateOfCreation)),value);
            }
        }
        public ApplicabilityKind Applicability 
        { 
            get
            {
                // The value is stored as int; unboxing needs an exact boxed int, then the bits are
                // read as uint in the default unchecked context. A stored -1 reads back as
                // 4294967295 before conversion to ApplicabilityKind.
                return (ApplicabilityKind)(uint)(int)GetMemberValue((IRunTimeClassifierMember)((DocumentData.AttributeApplicability)));
            }
            set
            {
                // Reverses the getter: the enum goes to uint and then to int, so 2147483648 is
                // stored as -2147483648 and reads back unchanged.
                SetMemberValue((IRunTimeClassifierMember)((DocumentData.AttributeApplicability)),(int)(uint)value);
            }
        }
        public string UniqueId 
        { 
            get
            {
                // A reference cast, so a null stored value comes back as null.
                return (string)GetMemberValue((IRunTimeClassifierMember)((DocumentData.AttributeUniqueId)));
            }
            set
            {
                SetMemberValue((IRunTimeClassifierMember)((DocumentData.AttributeUniqueId)),value);
            }
        }

        #endregion

        #region roles

        /// <summary>
        /// Only a getter; links to owners are changed through the Ensure, Get and Remove methods
        /// below, which deal in IOwnedDocumentData link objects rather than the owners themselves.
        /// </summary>
        public ICoreObjectWrapperCollection<IDocumentOwnerData> DocumentOwner
        {
            get
            {
                return (ICoreObjectWrapperCollection<IDocumentOwnerData>)GetMemberValue((IRunTimeClassifierMember)DocumentData.RoleDocumentOwner);
            }
        }

        /// <summary>
        /// The object returned from the base EnsureByRole is cast to IOwnedDocumentData; a link of
        /// another type throws InvalidCastException.
        /// </summary>
        public IOwnedDocumentData EnsureRoleDocumentOwner(IDocumentOwnerData obj)
        {
            return (IOwnedDocumentData)EnsureByRole(DocumentData.RoleDocumentOwner,obj);
        }

        /// <summary>
        /// Returns whatever GetByRole finds for this owner; the Remove method below treats a null
        /// result as no link.
        /// </summary>
        public IOwnedDocumentData GetRoleDocumentOwner(IDocumentOwnerData obj)
        {
            return (IOwnedDocumentData)GetByRole(DocumentData.RoleDocumentOwner,obj);
        }

        /// <summary>
        /// Looks up the link for the given owner; with none, returns false and deletes nothing.
        /// Otherwise the link object, not the owner, is deleted with PrivateDelete, and true is
        /// returned.
        /// </summary>
        public bool RemoveRoleDocumentOwner(IDocumentOwnerData obj)
        {
            var wrapper = (IOwnedDocumentData)GetByRole(DocumentData.RoleDocumentOwner, obj);
            if (wrapper == null)
                return false;
            wrapper.PrivateDelete();
            return true;
        }
        /// <summary>
        /// Exposed only as a collection; no Ensure, Get or Remove methods exist here for this role.
        /// </summary>
        public ICoreObjectWrapperCollection<IFileData> Files
        {
            get
            {
                return (ICoreObjectWrapperCollection<IFileData>)GetMemberValue((IRunTimeClassifierMember)DocumentData.RoleFiles);
            }
        }
        /// <summary>
        /// The link objects on the other side of the DocumentOwner role, read through position 31.
        /// </summary>
        public ICoreObjectWrapperCollection<IOwnedDocumentData> OwnedDocumentData
        {
            get
            {
                return (ICoreObjectWrapperCollection<IOwnedDocumentData>)GetMemberValue((IRunTimeClassifierMember)DocumentData.RoleOwnedDocumentData);
            }
        }

        /// <summary>
        /// A single-valued role; the setter passes the value straight to SetMemberValue, so any
        /// checking of null or type is left to the base class.
        /// </summary>
        public ISerialNumbersData SerialNumbers
        {
            get
            {
                return (ISerialNumbersData)GetMemberValue((IRunTimeClassifierMember)DocumentData.RoleSerialNumbers);
            }
            set
            {
                SetMemberValue((IRunTimeClassifierMember)DocumentData.RoleSerialNumbers, value);
            }
        }
        /// <summary>
        /// Read-only collection of user options; links to them are handled by the three methods
        /// that follow, typed as IUserRecent.
        /// </summary>
        public ICoreObjectWrapperCollection<IUserOptionsData> UserOptions
        {
            get
            {
                return (ICoreObjectWrapperCollection<IUserOptionsData>)GetMemberValue((IRunTimeClassifierMember)DocumentData.RoleUserOptions);
            }
        }

        /// <summary>
        /// Same pattern as EnsureRoleDocumentOwner, but the link object is cast to IUserRecent.
        /// </summary>
        public IUserRecent EnsureRoleUserOptions(IUserOptionsData obj)
        {
            return (IUserRecent)EnsureByRole(DocumentData.RoleUserOptions,obj);
        }

        public IUserRecent GetRoleUserOptions(IUserOptionsData obj)
        {
            return (IUserRecent)GetByRole(DocumentData.RoleUserOptions,obj);
        }

        /// <summary>
        /// Returns false when no IUserRecent link exists for this options object; otherwise deletes
        /// that link and returns true.
        /// </summary>
        public bool RemoveRoleUserOptions(IUserOptionsData obj)
        {
            var wrapper = (IUserRecent)GetByRole(DocumentData.RoleUserOptions, obj);
            if (wrapper == null)
                return false;
            wrapper.PrivateDelete();
            return true;
        }
        /// <summary>
        /// The IUserRecent link objects themselves, read through position 27, as opposed to the
        /// option objects they connect to.
        /// </summary>
        public ICoreObjectWrapperCollection<IUserRecent> UserRecent
        {
            get
            {
                return (ICoreObjectWrapperCollection<IUserRecent>)GetMemberValue((IRunTimeClassifierMember)DocumentData.RoleUserRecent);
            }
        }
    
        #endregion

        #endregion
    }
}
