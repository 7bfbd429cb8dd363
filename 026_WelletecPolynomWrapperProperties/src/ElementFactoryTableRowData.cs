/*
 * Exposes a stored row object as typed C# members, with every read and write passing through the
 * base CoreObject by member descriptor. The static Role and Attribute accessors look up the
 * runtime class for this type and take the member at a fixed position in its AllMembers list.
 * Instance properties pass those descriptors to GetMemberValue or SetMemberValue and cast the
 * result. For five roles, Ensure, Get and Remove helpers work on the per-partner object that joins
 * this row to another object, using EnsureByRole, GetByRole and PrivateDelete. The positions 0 to
 * 18 must match the member order of the runtime class.
 */
using System;

namespace Welletec.Polynom.Wrapper.Properties
{

/// <summary>
/// Every typed member here delegates to the inherited member storage, so no state is held in
/// fields. Partner roles and their link collections sit in adjacent slots: PropDef at 0 with
/// DirectPropValueData at 1, RealizedContract at 4 with ContractRealizationData at 5,
/// ContractPropertySource at 7 with ContractPropValueData at 8, PropertyQualifier at 9 with
/// PropertyImplementationData at 10, and DirectFormulaSource at 11 with OwnerFormulaData at 12.
/// </summary>
public class ElementFactoryTableRowData : global::Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, global::Welletec.Polynom.Wrapper.Properties.IElementFactoryTableRowData
{   

   /// <summary>
   /// Protected, so instances come from a derived type or from the object manager rather than from
   /// direct construction. Unless the caller says otherwise, the storage type defaults to Persistent
   /// and the state to Created.
   /// </summary>
   protected ElementFactoryTableRowData(global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager, global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass cls, global::Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier identifier, global::Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = global::Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, global::Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = global::Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Created) : base(objectManager, cls, identifier, storageType, state)
   {
   }


   
   
   

   /// <summary>
   /// The new modifier hides the base class's static RunTimeClass, so calls through this type
   /// resolve the classifier for this exact type. Nothing is cached here: every Role or Attribute
   /// accessor below calls this method again, and each member read or write calls one of those
   /// accessors.
   /// </summary>
   public static new global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
   {
      // The factory result is cast to IRunTimeClass, so the call throws InvalidCastException if
      // the classifier registered for this type is of another kind.
      return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)global::Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof( global::Welletec.Polynom.Wrapper.Properties.ElementFactoryTableRowData));
   }
   
   /// <summary>
   /// Forwards to the base PrivateDelete on this object itself. The Remove helpers below make the
   /// same call on a link object instead.
   /// </summary>
   public void Delete()
   {
         base.PrivateDelete();
   }

   /// <summary>
   /// Slot 0 holds the partner role for property definitions. If the runtime class lists its
   /// members in another order, this cast throws, or it returns a different role of the same kind
   /// and the typed members below then read the wrong data.
   /// </summary>
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropDef
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole) RunTimeClass().AllMembers[0];
      }
   }
   /// <summary>
   /// Slot 1 is the collection of link objects that EnsureRolePropDef and GetRolePropDef return one
   /// at a time.
   /// </summary>
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleDirectPropValueData
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole) RunTimeClass().AllMembers[1];
      }
   }
   /// <summary>
   /// Slot 2 backs the Id property. The attribute accessors cast to IRunTimeAttribute, while the
   /// role accessors cast to IRunTimeRole.
   /// </summary>
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeId
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute) RunTimeClass().AllMembers[2];
      }
   }
   /// <summary>
   /// Slot 3 backs the Hash property, which unboxes the stored value to int.
   /// </summary>
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeHash
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute) RunTimeClass().AllMembers[3];
      }
   }
   /// <summary>
   /// Slot 4 is the partner role used by EnsureRoleRealizedContract, GetRoleRealizedContract and
   /// RemoveRoleRealizedContract.
   /// </summary>
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRealizedContract
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole) RunTimeClass().AllMembers[4];
      }
   }
   /// <summary>
   /// Slot 5 holds the realization link objects that pair this row with each contract in slot 4.
   /// </summary>
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractRealizationData
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole) RunTimeClass().AllMembers[5];
      }
   }
   /// <summary>
   /// Slot 6 has no Ensure, Get or Remove helpers here and is reached only through the
   /// CompatibilityConditions collection.
   /// </summary>
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleCompatibilityConditions
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole) RunTimeClass().AllMembers[6];
      }
   }
   /// <summary>
   /// Slot 7 is the partner role whose links are typed IContractPropValueData. The links are kept
   /// under slot 8.
   /// </summary>
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractPropertySource
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole) RunTimeClass().AllMembers[7];
      }
   }
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractPropValueData
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole) RunTimeClass().AllMembers[8];
      }
   }
   /// <summary>
   /// Slot 9 is the qualifier partner role. The link for each qualifier is an
   /// IPropertyImplementationData, gathered under slot 10.
   /// </summary>
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropertyQualifier
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole) RunTimeClass().AllMembers[9];
      }
   }
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropertyImplementationData
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole) RunTimeClass().AllMembers[10];
      }
   }
   /// <summary>
   /// Slot 11 pairs this row with IContractPropertySourceData partners through IOwnerFormulaData
   /// links, gathered under slot 12. It is the same partner type as slot 7, but a separate role.
   /// </summary>
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleDirectFormulaSource
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole) RunTimeClass().AllMembers[11];
      }
   }
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleOwnerFormulaData
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole) RunTimeClass().AllMembers[12];
      }
   }
   /// <summary>
   /// Slot 13 backs AbsoluteCode, the only string attribute here.
   /// </summary>
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeAbsoluteCode
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute) RunTimeClass().AllMembers[13];
      }
   }
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleLinks
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole) RunTimeClass().AllMembers[14];
      }
   }
   /// <summary>
   /// Slot 15 backs the Guid property. It is a separate attribute from Id in slot 2, although both
   /// hold a System.Guid.
   /// </summary>
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeGuid
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute) RunTimeClass().AllMembers[15];
      }
   }
   /// <summary>
   /// Slots 16 to 18 are single-valued references with both getters and setters, unlike the
   /// collection roles, which are read-only.
   /// </summary>
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleElementFactoryTable
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole) RunTimeClass().AllMembers[16];
      }
   }
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleViewpoint2dFactoryTable
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole) RunTimeClass().AllMembers[17];
      }
   }
   public static global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleViewpoint3dFactoryTable
   {
      get
      {         return (global::Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole) RunTimeClass().AllMembers[18];
      }
   }
    /// <summary>
    /// The getter unboxes the stored value. If the store holds null for this attribute, the cast to
    /// Guid throws NullReferenceException instead of returning Guid.Empty.
    /// </summary>
    public global::System.Guid Guid
      {
         get
         {
            return (global::System.Guid) this.GetMemberValue(AttributeGuid);
         }
         set
         {
            // The value is boxed and passed to the base together with the attribute descriptor.
            // Any validation or change tracking is left to SetMemberValue.
            this.SetMemberValue(AttributeGuid, value);
         }
      }
    public string AbsoluteCode
      {
         get
         {
            // A reference cast, so a null stored value comes back as null.
            return (string) this.GetMemberValue(AttributeAbsoluteCode);
         }
         set
         {
            this.SetMemberValue(AttributeAbsoluteCode, value);
         }
      }
    public int Hash
      {
         get
         {
            // Unboxing to int needs an exact boxed int. A null value throws
            // NullReferenceException, and a boxed long or short throws InvalidCastException.
            return (int) this.GetMemberValue(AttributeHash);
         }
         set
         {
            this.SetMemberValue(AttributeHash, value);
         }
      }
    public global::System.Guid Id
      {
         get
         {
            return (global::System.Guid) this.GetMemberValue(AttributeId);
         }
         set
         {
            this.SetMemberValue(AttributeId, value);
         }
      }
    /// <summary>
    /// Read-only: the collection object comes from the base and is only cast here. Callers change
    /// its contents through the collection itself or through the role helpers, because the property
    /// cannot be replaced.
    /// </summary>
    public global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.ICompatibilityConditionForPropertyOwnerData> CompatibilityConditions
      {
         get
         {
            return (global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.ICompatibilityConditionForPropertyOwnerData>) this.GetMemberValue(RoleCompatibilityConditions);
         }
      }
    public global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData> ContractPropertySource
      {
         get
         {
            return (global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData>) this.GetMemberValue(RoleContractPropertySource);
         }
      }
    /// <summary>
    /// Returns what the base EnsureByRole yields for the slot 7 role and the given source, cast to
    /// the link type kept under slot 8. The cast throws if the base yields an object of another
    /// type.
    /// </summary>
    public global::Welletec.Polynom.Wrapper.Properties.IContractPropValueData EnsureRoleContractPropertySource(global::Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData obj)
      {
         return (global::Welletec.Polynom.Wrapper.Properties.IContractPropValueData) base.EnsureByRole(RoleContractPropertySource, obj);
      }
    public global::Welletec.Polynom.Wrapper.Properties.IContractPropValueData GetRoleContractPropertySource(global::Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData obj)
      {
         // Unlike the Ensure method, this only looks up the link. A null result from GetByRole
         // passes through the cast unchanged.
         return (global::Welletec.Polynom.Wrapper.Properties.IContractPropValueData ) base.GetByRole(RoleContractPropertySource, obj);
      }
    public bool RemoveRoleContractPropertySource(global::Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData obj)
      {
         // The lookup is the same GetByRole call that GetRoleContractPropertySource makes, so both
         // methods agree on which link counts as present.
         global::Welletec.Polynom.Wrapper.Properties.IContractPropValueData o = (global::Welletec.Polynom.Wrapper.Properties.IContractPropValueData) base.GetByRole(RoleContractPropertySource, obj);
         // No link for this partner means nothing is deleted and the method reports false. For
         // example, calling Remove twice for the same source gives true and then false, if the
         // first delete takes the link out of GetByRole's reach.
         if(o == null)
         {   return false;
         }
         else
         {   o.PrivateDelete();
         return true;
         }
      }
    public global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IContractPropValueData> ContractPropValueData
      {
         get
         {
            return (global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IContractPropValueData>) this.GetMemberValue(RoleContractPropValueData);
         }
      }
    public global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IContractRealizationData> ContractRealizationData
      {
         get
         {
            return (global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IContractRealizationData>) this.GetMemberValue(RoleContractRealizationData);
         }
      }
    public global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData> DirectFormulaSource
      {
         get
         {
            return (global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData>) this.GetMemberValue(RoleDirectFormulaSource);
         }
      }
    /// <summary>
    /// Same pattern as the contract property source helpers, but on slot 11. For the same source
    /// object, the link returned here comes from a different role than the one from
    /// EnsureRoleContractPropertySource.
    /// </summary>
    public global::Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData EnsureRoleDirectFormulaSource(global::Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData obj)
      {
         return (global::Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData) base.EnsureByRole(RoleDirectFormulaSource, obj);
      }
    public global::Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData GetRoleDirectFormulaSource(global::Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData obj)
      {
         return (global::Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData ) base.GetByRole(RoleDirectFormulaSource, obj);
      }
    public bool RemoveRoleDirectFormulaSource(global::Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData obj)
      {
         // Looks up only the slot 11 link. A link for the same source under slot 7 is not touched.
         global::Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData o = (global::Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData) base.GetByRole(RoleDirectFormulaSource, obj);
         if(o == null)
         {   return false;
         }
         else
         {   o.PrivateDelete();
         // True means only that a link was found and PrivateDelete was called on it. Whether the
         // delete took effect is up to the base.
         return true;
         }
      }
    public global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IDirectPropValueData> DirectPropValueData
      {
         get
         {
            return (global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IDirectPropValueData>) this.GetMemberValue(RoleDirectPropValueData);
         }
      }
    /// <summary>
    /// Reference to the owning factory table in slot 16. The value is boxed as object for
    /// SetMemberValue, so any type check on assignment is done by the base.
    /// </summary>
    public global::Welletec.Polynom.Wrapper.Properties.IElementFactoryTableData ElementFactoryTable
      {
         get
         {
            return (global::Welletec.Polynom.Wrapper.Properties.IElementFactoryTableData) this.GetMemberValue(RoleElementFactoryTable);
         }
         set
         {
            this.SetMemberValue(RoleElementFactoryTable, value);
         }
      }
    /// <summary>
    /// Slot 14 has no helpers here and is exposed only as a read-only collection.
    /// </summary>
    public global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.ILinkData> Links
      {
         get
         {
            return (global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.ILinkData>) this.GetMemberValue(RoleLinks);
         }
      }
    public global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData> OwnerFormulaData
      {
         get
         {
            return (global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IOwnerFormulaData>) this.GetMemberValue(RoleOwnerFormulaData);
         }
      }
    public global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IPropertyDefinitionData> PropDef
      {
         get
         {
            return (global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IPropertyDefinitionData>) this.GetMemberValue(RolePropDef);
         }
      }
   /// <summary>
   /// The partner is an IPropertyDefinitionData in slot 0, and the result is the
   /// IDirectPropValueData link kept in slot 1.
   /// </summary>
   public global::Welletec.Polynom.Wrapper.Properties.IDirectPropValueData EnsureRolePropDef(global::Welletec.Polynom.Wrapper.Properties.IPropertyDefinitionData obj)
      {
         return (global::Welletec.Polynom.Wrapper.Properties.IDirectPropValueData) base.EnsureByRole(RolePropDef, obj);
      }
   public global::Welletec.Polynom.Wrapper.Properties.IDirectPropValueData GetRolePropDef(global::Welletec.Polynom.Wrapper.Properties.IPropertyDefinitionData obj)
      {
         return (global::Welletec.Polynom.Wrapper.Properties.IDirectPropValueData ) base.GetByRole(RolePropDef, obj);
      }
   public bool RemoveRolePropDef(global::Welletec.Polynom.Wrapper.Properties.IPropertyDefinitionData obj)
      {
         // Same lookup as GetRolePropDef. A null result sends the method down the false branch.
         global::Welletec.Polynom.Wrapper.Properties.IDirectPropValueData o = (global::Welletec.Polynom.Wrapper.Properties.IDirectPropValueData) base.GetByRole(RolePropDef, obj);
         if(o == null)
         {   return false;
         }
         else
         {   o.PrivateDelete();
         // The definition passed in stays, and only its link to this row is deleted.
         return true;
         }
      }
    public global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IPropertyImplementationData> PropertyImplementationData
      {
         get
         {
            return (global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IPropertyImplementationData>) this.GetMemberValue(RolePropertyImplementationData);
         }
      }
    public global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IPropertyQualifierData> PropertyQualifier
      {
         get
         {
            return (global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IPropertyQualifierData>) this.GetMemberValue(RolePropertyQualifier);
         }
      }
    /// <summary>
    /// Here the partner type and the link type differ in naming pattern: qualifiers in slot 9 are
    /// joined through IPropertyImplementationData links in slot 10.
    /// </summary>
    public global::Welletec.Polynom.Wrapper.Properties.IPropertyImplementationData EnsureRolePropertyQualifier(global::Welletec.Polynom.Wrapper.Properties.IPropertyQualifierData obj)
      {
         return (global::Welletec.Polynom.Wrapper.Properties.IPropertyImplementationData) base.EnsureByRole(RolePropertyQualifier, obj);
      }
    public global::Welletec.Polynom.Wrapper.Properties.IPropertyImplementationData GetRolePropertyQualifier(global::Welletec.Polynom.Wrapper.Properties.IPropertyQualifierData obj)
      {
         return (global::Welletec.Polynom.Wrapper.Properties.IPropertyImplementationData ) base.GetByRole(RolePropertyQualifier, obj);
      }
    public bool RemoveRolePropertyQualifier(global::Welletec.Polynom.Wrapper.Properties.IPropertyQualifierData obj)
      {
         // Removal deletes the implementation link for this qualifier, not the qualifier.
         global::Welletec.Polynom.Wrapper.Properties.IPropertyImplementationData o = (global::Welletec.Polynom.Wrapper.Properties.IPropertyImplementationData) base.GetByRole(RolePropertyQualifier, obj);
         if(o == null)
         {   return false;
         }
         else
         {   o.PrivateDelete();
         return true;
         }
      }
    public global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IContractData> RealizedContract
      {
         get
         {
            return (global::Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<global::Welletec.Polynom.Wrapper.Properties.IContractData>) this.GetMemberValue(RoleRealizedContract);
         }
      }
    /// <summary>
    /// Gives the realization link between this row and the contract. The link collection for all
    /// contracts is ContractRealizationData.
    /// </summary>
    public global::Welletec.Polynom.Wrapper.Properties.IContractRealizationData EnsureRoleRealizedContract(global::Welletec.Polynom.Wrapper.Properties.IContractData obj)
      {
         return (global::Welletec.Polynom.Wrapper.Properties.IContractRealizationData) base.EnsureByRole(RoleRealizedContract, obj);
      }
    public global::Welletec.Polynom.Wrapper.Properties.IContractRealizationData GetRoleRealizedContract(global::Welletec.Polynom.Wrapper.Properties.IContractData obj)
      {
         return (global::Welletec.Polynom.Wrapper.Properties.IContractRealizationData ) base.GetByRole(RoleRealizedContract, obj);
      }
    public bool RemoveRoleRealizedContract(global::Welletec.Polynom.Wrapper.Properties.IContractData obj)
      {
         // Same lookup as GetRoleRealizedContract, so the two methods stay consistent about
         // presence.
         global::Welletec.Polynom.Wrapper.Properties.IContractRealizationData o = (global::Welletec.Polynom.Wrapper.Properties.IContractRealizationData) base.GetByRole(RoleRealizedContract, obj);
         if(o == null)
         {   return false;
         }
         else
         {   o.PrivateDelete();
         // Only the realization link is deleted. The contract itself remains.
         return true;
         }
      }
    /// <summary>
    /// Single reference in slot 17. Reads and writes go through the base with the slot 17
    /// descriptor.
    /// </summary>
    public global::Welletec.Polynom.Wrapper.Properties.IViewpoint2dFactoryTableData Viewpoint2dFactoryTable
      {
         get
         {
            return (global::Welletec.Polynom.Wrapper.Properties.IViewpoint2dFactoryTableData) this.GetMemberValue(RoleViewpoint2dFactoryTable);
         }
         set
         {
            this.SetMemberValue(RoleViewpoint2dFactoryTable, value);
         }
      }
    /// <summary>
    /// Single reference in slot 18. This is the last slot the class reads, so the runtime class
    /// must list at least 19 members, or the AllMembers lookup behind this property fails.
    /// </summary>
    public global::Welletec.Polynom.Wrapper.Properties.IViewpoint3dFactoryTableData Viewpoint3dFactoryTable
      {
         get
         {
            return (global::Welletec.Polynom.Wrapper.Properties.IViewpoint3dFactoryTableData) this.GetMemberValue(RoleViewpoint3dFactoryTable);
         }
         set
         {
            this.SetMemberValue(RoleViewpoint3dFactoryTable, value);
         }
      }
}
}
