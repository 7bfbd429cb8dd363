/*
 * Wraps a core object of its runtime model class and exposes its attributes and roles as typed
 * members. Each static Attribute or Role accessor looks up the class's runtime classifier through
 * RunTimeModelManagerFactory and takes the member at a fixed position in AllMembers, so positions
 * 0 to 33 must match the model's member order. Instance properties hand those members to the
 * inherited GetMemberValue and SetMemberValue and cast what comes back. For the Document,
 * UserOptions and Viewpoint roles, Ensure, Get and Remove methods pass the related object to
 * EnsureByRole or GetByRole, and Remove deletes the object that GetByRole returns.
 */
namespace Welletec.Polynom.Wrapper.Properties;

using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Extensions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Storage;

/// <summary>
/// The indices used below treat AllMembers as one list of 34 attributes and roles, with Id,
/// Description and Name at 0 to 2. Those first entries are listed alongside this class's own
/// members, so inserting a member anywhere before the end shifts every later index.
/// </summary>
public class ElementData : global::Welletec.Polynom.Wrapper.Properties.GroupPropertyOwnerData, global::Welletec.Polynom.Wrapper.Properties.IElementData
{
    // Model member names, for rules set by member name.
    public const string CompatibilityConditionsRTEName = "CompatibilityConditions";
    public const string ContractRealizationDataRTEName = "ContractRealizationData";
    /// <summary>
    /// Each value equals the member name in one accessor below, such as Hash for AttributeHash at
    /// index 5 and Links for RoleLinks at index 31. Nothing here checks the strings against
    /// AllMembers.
    /// </summary>
    public const string HashRTEName = "Hash";
    public const string LinksRTEName = "Links";
    public const string RestrictedListsRTEName = "RestrictedLists";
    public const string SerialNumbersRTEName = "SerialNumbers";

    /// <summary>
    /// Protected, so instances are made through the object manager machinery rather than with new.
    /// By default an instance is persistent and already stored; all arguments go to the base
    /// constructor unchanged.
    /// </summary>
    protected ElementData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, global::Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = global::Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, global::Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = global::Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Stored) : base(objectManager, cls, identifier, storageType, state)
    {
    }

    /// <summary>
    /// The classifier is looked up by this CLR type on every call and is not cached here. The
    /// direct cast throws if the classifier found is not an IRunTimeClass.
    /// </summary>
    public static IRunTimeClass RunTimeClass() => (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(global::Welletec.Polynom.Wrapper.Properties.ElementData));
    /// <summary>
    /// Every accessor of this kind calls RunTimeClass again and indexes AllMembers anew. A wrong
    /// position does not fail with an index error while it stays in range. It fails at the cast
    /// only if the entry there is a role and not an attribute, or the other way round.
    /// </summary>
    public static IRunTimeAttribute AttributeId => (IRunTimeAttribute)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[0];
    public static IRunTimeAttribute AttributeDescription => (IRunTimeAttribute)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[1];
    public static IRunTimeAttribute AttributeName => (IRunTimeAttribute)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[2];
    public static IRunTimeRole RolePropDef => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[3];
    public static IRunTimeRole RoleDirectPropValueData => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[4];
    public static IRunTimeAttribute AttributeHash => (IRunTimeAttribute)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[5];
    public static IRunTimeRole RoleRealizedContract => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[6];
    public static IRunTimeRole RoleContractRealizationData => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[7];
    public static IRunTimeRole RoleCompatibilityConditions => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[8];
    public static IRunTimeRole RoleContractPropertySource => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[9];
    public static IRunTimeRole RoleContractPropValueData => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[10];
    public static IRunTimeRole RolePropertyQualifier => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[11];
    public static IRunTimeRole RolePropertyImplementationData => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[12];
    public static IRunTimeRole RoleDirectFormulaSource => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[13];
    public static IRunTimeRole RoleOwnerFormulaData => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[14];
    public static IRunTimeRole RoleFavoritesStructureItem => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[15];
    public static IRunTimeRole RoleFavoritesStructureItemFavorite => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[16];
    public static IRunTimeRole RoleTicketsLog => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[17];
    public static IRunTimeRole RoleMultiCatalogNode => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[18];
    public static IRunTimeRole RoleMultiCatalogedItemData => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[19];
    public static IRunTimeRole RoleOwnerNode => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[20];
    public static IRunTimeRole RoleRestrictedLists => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[21];
    public static IRunTimeRole RoleRestrictedListGroupPropertyOwnerData => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[22];
    public static IRunTimeRole RoleDocument => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[23];
    public static IRunTimeRole RoleOwnedDocumentData => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[24];
    public static IRunTimeRole RoleStringAttributes => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[25];
    public static IRunTimeRole RoleSerialNumbers => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[26];
    public static IRunTimeAttribute AttributeApplicability => (IRunTimeAttribute)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[27];
    public static IRunTimeAttribute AttributeUniqueId => (IRunTimeAttribute)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[28];
    public static IRunTimeRole RoleUserOptions => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[29];
    public static IRunTimeRole RoleUserRecent => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[30];
    public static IRunTimeRole RoleLinks => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[31];
    public static IRunTimeRole RoleViewpoint => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[32];
    public static IRunTimeRole RoleViewpointItemData => (IRunTimeRole)((IRunTimeClassifier)global::Welletec.Polynom.Wrapper.Properties.ElementData.RunTimeClass()).AllMembers[33];
    /// <summary>
    /// The attribute is held as a 32-bit signed integer, while the enum is handled as unsigned.
    /// </summary>
    public global::Welletec.Polynom.Wrapper.Properties.ApplicabilityKind Applicability
    {
        // The stored value must be a boxed int, because unboxing a boxed value of any other type
        // throws InvalidCastException. In an unchecked context the int is then reinterpreted bit
        // for bit, so a stored -2147483648 reads as uint 2147483648 before becoming the enum
        // value.
        get => (global::Welletec.Polynom.Wrapper.Properties.ApplicabilityKind)(uint)(int)this.GetMemberValue(global::Welletec.Polynom.Wrapper.Properties.ElementData.AttributeApplicability);
        // This reverses the getter: the enum goes to uint and then to int, so values above
        // int.MaxValue are stored as negative numbers.
        set => this.SetMemberValue(global::Welletec.Polynom.Wrapper.Properties.ElementData.AttributeApplicability, (int)(uint)value);
    }

    public string UniqueId
    {
        // A null member value passes through the string cast as null; any other non-string value
        // throws here.
        get => (string)this.GetMemberValue(global::Welletec.Polynom.Wrapper.Properties.ElementData.AttributeUniqueId);
        set => this.SetMemberValue(global::Welletec.Polynom.Wrapper.Properties.ElementData.AttributeUniqueId, value);
    }

    /// <summary>
    /// Holds the documents reached through the Document role. The item objects that link them to
    /// this element are exposed separately through OwnedDocumentData.
    /// </summary>
    public ICoreObjectWrapperCollection<IDocumentData> Document => (ICoreObjectWrapperCollection<IDocumentData>)this.GetMemberValue(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleDocument);
    /// <summary>
    /// Whatever EnsureByRole returns for this role and document is cast to IOwnedDocumentData. The
    /// cast throws if that object is of another type.
    /// </summary>
    public IOwnedDocumentData EnsureRoleDocument(global::Welletec.Polynom.Wrapper.Properties.IDocumentData obj)
    {
        return (global::Welletec.Polynom.Wrapper.Properties.IOwnedDocumentData)this.EnsureByRole(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleDocument, obj);
    }
    /// <summary>
    /// This uses the same lookup as EnsureRoleDocument but through GetByRole, so the result is null
    /// when GetByRole finds no item for the document.
    /// </summary>
    public IOwnedDocumentData GetRoleDocument(global::Welletec.Polynom.Wrapper.Properties.IDocumentData obj)
    {
        return (global::Welletec.Polynom.Wrapper.Properties.IOwnedDocumentData)this.GetByRole(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleDocument, obj);
    }
    /// <summary>
    /// Returns false when GetByRole gives null. Otherwise it calls PrivateDelete on the item found,
    /// never on the document passed in, and returns true.
    /// </summary>
    public bool RemoveRoleDocument(IDocumentData obj)
    {
        var item = (global::Welletec.Polynom.Wrapper.Properties.IOwnedDocumentData)this.GetByRole(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleDocument, obj);
        if (item is null)
            return false;
        item.PrivateDelete();
        return true;
    }

    public ICoreObjectWrapperCollection<ILinkData> Links => (ICoreObjectWrapperCollection<ILinkData>)this.GetMemberValue(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleLinks);
    /// <summary>
    /// Its item type matches the return type of EnsureRoleDocument and GetRoleDocument.
    /// </summary>
    public ICoreObjectWrapperCollection<IOwnedDocumentData> OwnedDocumentData => (ICoreObjectWrapperCollection<IOwnedDocumentData>)this.GetMemberValue(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleOwnedDocumentData);
    /// <summary>
    /// This is a single-valued role, unlike the collection roles around it, so it has a setter that
    /// passes the object straight to SetMemberValue.
    /// </summary>
    public ISerialNumbersData SerialNumbers
    {
        get => (ISerialNumbersData)this.GetMemberValue(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleSerialNumbers);
        set => this.SetMemberValue(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleSerialNumbers, value);
    }

    public ICoreObjectWrapperCollection<IStringAttributeData> StringAttributes => (ICoreObjectWrapperCollection<IStringAttributeData>)this.GetMemberValue(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleStringAttributes);
    public ICoreObjectWrapperCollection<IUserOptionsData> UserOptions => (ICoreObjectWrapperCollection<IUserOptionsData>)this.GetMemberValue(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleUserOptions);
    /// <summary>
    /// The UserOptions role returns IUserRecent objects, the same item type exposed by the
    /// UserRecent collection.
    /// </summary>
    public IUserRecent EnsureRoleUserOptions(global::Welletec.Polynom.Wrapper.Security.IUserOptionsData obj)
    {
        return (global::Welletec.Polynom.Wrapper.Security.IUserRecent)this.EnsureByRole(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleUserOptions, obj);
    }
    /// <summary>
    /// Returns null when GetByRole finds nothing for these options.
    /// </summary>
    public IUserRecent GetRoleUserOptions(global::Welletec.Polynom.Wrapper.Security.IUserOptionsData obj)
    {
        return (global::Welletec.Polynom.Wrapper.Security.IUserRecent)this.GetByRole(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleUserOptions, obj);
    }
    /// <summary>
    /// Returns false if no item exists; otherwise the IUserRecent item is deleted with
    /// PrivateDelete and the options object itself is left alone.
    /// </summary>
    public bool RemoveRoleUserOptions(IUserOptionsData obj)
    {
        var item = (global::Welletec.Polynom.Wrapper.Security.IUserRecent)this.GetByRole(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleUserOptions, obj);
        if (item is null)
            return false;
        item.PrivateDelete();
        return true;
    }

    public ICoreObjectWrapperCollection<IUserRecent> UserRecent => (ICoreObjectWrapperCollection<IUserRecent>)this.GetMemberValue(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleUserRecent);
    /// <summary>
    /// Holds the viewpoints reached through the Viewpoint role. The per-viewpoint item objects are
    /// exposed by ViewpointItemData.
    /// </summary>
    public ICoreObjectWrapperCollection<IViewpointData> Viewpoint => (ICoreObjectWrapperCollection<IViewpointData>)this.GetMemberValue(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleViewpoint);
    /// <summary>
    /// The EnsureByRole result is cast to IViewpointItemData, and the cast throws for any other
    /// type.
    /// </summary>
    public IViewpointItemData EnsureRoleViewpoint(global::Welletec.Polynom.Wrapper.Properties.IViewpointData obj)
    {
        return (global::Welletec.Polynom.Wrapper.Properties.IViewpointItemData)this.EnsureByRole(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleViewpoint, obj);
    }
    /// <summary>
    /// Returns null when no item exists for the given viewpoint.
    /// </summary>
    public IViewpointItemData GetRoleViewpoint(global::Welletec.Polynom.Wrapper.Properties.IViewpointData obj)
    {
        return (global::Welletec.Polynom.Wrapper.Properties.IViewpointItemData)this.GetByRole(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleViewpoint, obj);
    }
    /// <summary>
    /// Returns false when nothing is found; otherwise PrivateDelete is called on the
    /// IViewpointItemData item and true is returned.
    /// </summary>
    public bool RemoveRoleViewpoint(IViewpointData obj)
    {
        var item = (global::Welletec.Polynom.Wrapper.Properties.IViewpointItemData)this.GetByRole(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleViewpoint, obj);
        if (item is null)
            return false;
        item.PrivateDelete();
        return true;
    }

    /// <summary>
    /// This collection has the same item type that EnsureRoleViewpoint and GetRoleViewpoint return.
    /// </summary>
    public ICoreObjectWrapperCollection<IViewpointItemData> ViewpointItemData => (ICoreObjectWrapperCollection<IViewpointItemData>)this.GetMemberValue(global::Welletec.Polynom.Wrapper.Properties.ElementData.RoleViewpointItemData);
}
