/*
 * FileData is a typed wrapper over a runtime-model object. Every attribute and role is reached
 * through CoreObject's untyped GetMemberValue, SetMemberValue, EnsureByRole and GetByRole calls,
 * and each result is cast to the expected interface. Each static Attribute or Role accessor looks
 * up this class's runtime classifier again and picks a member by its fixed position in AllMembers,
 * so those positions must match the member order in the runtime model. Single-valued members have
 * a getter and a setter, and many-valued roles expose read-only collections. Roles reached through
 * a link object also get Ensure, Get and Remove methods, and these work on the link, not on the
 * target.
 */
#region Using

using System;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Security;


#endregion
namespace Welletec.Polynom.Wrapper.Properties
{
#pragma warning disable CS1591
	public class FileData : CoreObject, IFileData, ILocationableObjectData
	{
		// Model member names, for rules set by member name.
		public const string ContractRealizationDataRTEName = "ContractRealizationData";
		public const string HashRTEName = "Hash";

		#region Constructor

		/// <summary>
		/// Protected, so outside code cannot construct this type with new. A new object defaults to
		/// the Persistent storage type and the Original state.
		/// </summary>
		protected FileData(ICoreObjectManager objectManager,
			IRunTimeClass cls,
			CoreObjectIdentifier identifier,
			CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
			ObjectState state = ObjectState.Original)
			: base (objectManager, cls, identifier, storageType, state)
		{
		}

		#endregion

		#region Delete

		/// <summary>
		/// Public entry point to the base class's PrivateDelete. The Remove methods below call
		/// PrivateDelete directly on link objects instead of going through a Delete method.
		/// </summary>
		public void Delete()
		{
			this.PrivateDelete();
		}

		#endregion

		#region RunTimeClass

		/// <summary>
		/// Looks up the classifier for typeof(FileData) on every call, with no caching here. The
		/// cast assumes the classifier is a runtime class, and every static member accessor below
		/// goes through this call.
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(FileData));
		}

		#endregion

		#region RTA_Id

		public static IRunTimeAttribute AttributeId
		{
			get
			{
				// Takes position 0 in AllMembers. Positions do not follow the order of the members
				// in this file (Hash is 4, FilesOwner is 14), so a change in the model's member
				// order binds these accessors to the wrong members or makes their casts fail.
				return (IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
		}

		public System.Guid Id
		{
			get
			{
				// This is an unboxing cast, so it throws if the stored value is null or is not a
				// boxed Guid.
				return (System.Guid)this.GetMemberValue(AttributeId);
			}
			set
			{
				this.SetMemberValue(AttributeId, value);
			}
		}

		#endregion

		#region RTA_Name

		public static IRunTimeAttribute AttributeName
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[1];
			}
		}

		public String Name
		{
			get
			{
				// This is a reference cast, so a null stored name comes back as null instead of
				// throwing.
				return (String)this.GetMemberValue(AttributeName);
			}
			set
			{
				this.SetMemberValue(AttributeName, value);
			}
		}

		#endregion

		#region RTA_Hash

		public static IRunTimeAttribute AttributeHash
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[4];
			}
		}

		public Int32 Hash
		{
			get
			{
				// Same unboxing rule as Id: a null or non-Int32 stored value throws instead of
				// yielding 0.
				return (Int32)this.GetMemberValue(AttributeHash);
			}
			set
			{
				this.SetMemberValue(AttributeHash, value);
			}
		}

		#endregion

		#region RTR_CompatibilityConditions

		public static IRunTimeRole RoleCompatibilityConditions
		{
			get
			{
				// Position 7. This role exposes only a read-only collection, with no Ensure, Get
				// or Remove methods.
				return (IRunTimeRole)RunTimeClass().AllMembers[7];
			}
		}


		public ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData> CompatibilityConditions
		{
			get
			{
				return (ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData>) this.GetMemberValue(RoleCompatibilityConditions);
			}
		}

		#endregion
		#region RTR_ContractPropertySource

		public static IRunTimeRole RoleContractPropertySource
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[8];
			}
		}

		/// <summary>
		/// Returns the link object that EnsureByRole yields between this file and obj, typed as
		/// IContractPropValueData, the element type of the ContractPropValueData collection. It
		/// does not return obj itself.
		/// </summary>
		public IContractPropValueData EnsureRoleContractPropertySource(IContractPropertySourceData obj)
		{
			return (IContractPropValueData)this.EnsureByRole(RoleContractPropertySource, obj);
		}

		public IContractPropValueData GetRoleContractPropertySource(IContractPropertySourceData obj)
		{
			return (IContractPropValueData)this.GetByRole(RoleContractPropertySource, obj);
		}

		public Boolean RemoveRoleContractPropertySource(IContractPropertySourceData obj)
		{
			// Looks up an existing link for obj without creating one. A null result means there is
			// no link, so false is returned and nothing changes.
			IContractPropValueData link = (IContractPropValueData)this.GetByRole(RoleContractPropertySource, obj);

			if(link == null)
				return false;

			// Only the link object is deleted and obj is left in place. True reports that a link
			// existed and was removed.
			link.PrivateDelete();
			return true;
		}

		public ICoreObjectWrapperCollection<IContractPropertySourceData> ContractPropertySource
		{
			get
			{
				return (ICoreObjectWrapperCollection<IContractPropertySourceData>) this.GetMemberValue(RoleContractPropertySource);
			}
		}

		#endregion
		#region RTR_ContractPropValueData

		public static IRunTimeRole RoleContractPropValueData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[9];
			}
		}


		public ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValueData
		{
			get
			{
				return (ICoreObjectWrapperCollection<IContractPropValueData>) this.GetMemberValue(RoleContractPropValueData);
			}
		}

		#endregion
		#region RTR_ContractRealizationData

		public static IRunTimeRole RoleContractRealizationData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[6];
			}
		}


		public ICoreObjectWrapperCollection<IContractRealizationData> ContractRealizationData
		{
			get
			{
				return (ICoreObjectWrapperCollection<IContractRealizationData>) this.GetMemberValue(RoleContractRealizationData);
			}
		}

		#endregion
		#region RTR_DirectFormulaSource

		public static IRunTimeRole RoleDirectFormulaSource
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[12];
			}
		}

		/// <summary>
		/// Takes the same target type as the ContractPropertySource role but uses a different role
		/// (position 12), so the link comes back as IOwnerFormulaData, the element type of
		/// OwnerFormulaData at position 13.
		/// </summary>
		public IOwnerFormulaData EnsureRoleDirectFormulaSource(IContractPropertySourceData obj)
		{
			return (IOwnerFormulaData)this.EnsureByRole(RoleDirectFormulaSource, obj);
		}

		public IOwnerFormulaData GetRoleDirectFormulaSource(IContractPropertySourceData obj)
		{
			return (IOwnerFormulaData)this.GetByRole(RoleDirectFormulaSource, obj);
		}

		public Boolean RemoveRoleDirectFormulaSource(IContractPropertySourceData obj)
		{
			IOwnerFormulaData link = (IOwnerFormulaData)this.GetByRole(RoleDirectFormulaSource, obj);

			if(link == null)
				return false;

			link.PrivateDelete();
			return true;
		}

		public ICoreObjectWrapperCollection<IContractPropertySourceData> DirectFormulaSource
		{
			get
			{
				return (ICoreObjectWrapperCollection<IContractPropertySourceData>) this.GetMemberValue(RoleDirectFormulaSource);
			}
		}

		#endregion
		#region RTR_DirectPropValueData

		public static IRunTimeRole RoleDirectPropValueData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[3];
			}
		}


		public ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValueData
		{
			get
			{
				return (ICoreObjectWrapperCollection<IDirectPropValueData>) this.GetMemberValue(RoleDirectPropValueData);
			}
		}

		#endregion
		#region RTR_FilesOwner

		public static IRunTimeRole RoleFilesOwner
		{
			get
			{
				// Position 14. FilesOwner and InnerFile (position 15) are single-valued roles,
				// read and written directly with no link object.
				return (IRunTimeRole)RunTimeClass().AllMembers[14];
			}
		}

		public IFilesOwnerData FilesOwner
		{
			get
			{
				return (IFilesOwnerData)this.GetMemberValue(RoleFilesOwner);
			}
			set
			{
				this.SetMemberValue(RoleFilesOwner, value);
			}
		}

		#endregion
		#region RTR_InnerFile

		public static IRunTimeRole RoleInnerFile
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[15];
			}
		}

		public IInnerFileData InnerFile
		{
			get
			{
				return (IInnerFileData)this.GetMemberValue(RoleInnerFile);
			}
			set
			{
				this.SetMemberValue(RoleInnerFile, value);
			}
		}

		#endregion
		#region RTR_OwnerFormulaData

		public static IRunTimeRole RoleOwnerFormulaData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[13];
			}
		}


		public ICoreObjectWrapperCollection<IOwnerFormulaData> OwnerFormulaData
		{
			get
			{
				return (ICoreObjectWrapperCollection<IOwnerFormulaData>) this.GetMemberValue(RoleOwnerFormulaData);
			}
		}

		#endregion
		#region RTR_PropDef

		public static IRunTimeRole RolePropDef
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[2];
			}
		}

		/// <summary>
		/// Links this file to a property definition. The link is an IDirectPropValueData, the
		/// element type of the DirectPropValueData role at position 3.
		/// </summary>
		public IDirectPropValueData EnsureRolePropDef(IPropertyDefinitionData obj)
		{
			return (IDirectPropValueData)this.EnsureByRole(RolePropDef, obj);
		}

		public IDirectPropValueData GetRolePropDef(IPropertyDefinitionData obj)
		{
			return (IDirectPropValueData)this.GetByRole(RolePropDef, obj);
		}

		public Boolean RemoveRolePropDef(IPropertyDefinitionData obj)
		{
			// Same pattern as RemoveRoleContractPropertySource: it returns false when no link
			// exists, and otherwise deletes the link and keeps the definition.
			IDirectPropValueData link = (IDirectPropValueData)this.GetByRole(RolePropDef, obj);

			if(link == null)
				return false;

			link.PrivateDelete();
			return true;
		}

		public ICoreObjectWrapperCollection<IPropertyDefinitionData> PropDef
		{
			get
			{
				return (ICoreObjectWrapperCollection<IPropertyDefinitionData>) this.GetMemberValue(RolePropDef);
			}
		}

		#endregion
		#region RTR_PropertyImplementationData

		public static IRunTimeRole RolePropertyImplementationData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[11];
			}
		}


		public ICoreObjectWrapperCollection<IPropertyImplementationData> PropertyImplementationData
		{
			get
			{
				return (ICoreObjectWrapperCollection<IPropertyImplementationData>) this.GetMemberValue(RolePropertyImplementationData);
			}
		}

		#endregion
		#region RTR_PropertyQualifier

		public static IRunTimeRole RolePropertyQualifier
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[10];
			}
		}

		/// <summary>
		/// The link to a qualifier is typed IPropertyImplementationData, matching the element type
		/// of the PropertyImplementationData collection at position 11.
		/// </summary>
		public IPropertyImplementationData EnsureRolePropertyQualifier(IPropertyQualifierData obj)
		{
			return (IPropertyImplementationData)this.EnsureByRole(RolePropertyQualifier, obj);
		}

		public IPropertyImplementationData GetRolePropertyQualifier(IPropertyQualifierData obj)
		{
			return (IPropertyImplementationData)this.GetByRole(RolePropertyQualifier, obj);
		}

		public Boolean RemoveRolePropertyQualifier(IPropertyQualifierData obj)
		{
			IPropertyImplementationData link = (IPropertyImplementationData)this.GetByRole(RolePropertyQualifier, obj);

			if(link == null)
				return false;

			link.PrivateDelete();
			return true;
		}

		public ICoreObjectWrapperCollection<IPropertyQualifierData> PropertyQualifier
		{
			get
			{
				return (ICoreObjectWrapperCollection<IPropertyQualifierData>) this.GetMemberValue(RolePropertyQualifier);
			}
		}

		#endregion
		#region RTR_RealizedContract

		public static IRunTimeRole RoleRealizedContract
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[5];
			}
		}

		/// <summary>
		/// Realizing a contract yields an IContractRealizationData link, the element type of the
		/// ContractRealizationData role at position 6, whose name matches
		/// ContractRealizationDataRTEName.
		/// </summary>
		public IContractRealizationData EnsureRoleRealizedContract(IContractData obj)
		{
			return (IContractRealizationData)this.EnsureByRole(RoleRealizedContract, obj);
		}

		public IContractRealizationData GetRoleRealizedContract(IContractData obj)
		{
			return (IContractRealizationData)this.GetByRole(RoleRealizedContract, obj);
		}

		public Boolean RemoveRoleRealizedContract(IContractData obj)
		{
			IContractRealizationData link = (IContractRealizationData)this.GetByRole(RoleRealizedContract, obj);

			if(link == null)
				return false;

			link.PrivateDelete();
			return true;
		}

		public ICoreObjectWrapperCollection<IContractData> RealizedContract
		{
			get
			{
				// Elements are typed IContractData, the link targets, while
				// ContractRealizationData holds the link objects themselves.
				return (ICoreObjectWrapperCollection<IContractData>) this.GetMemberValue(RoleRealizedContract);
			}
		}

		#endregion

	}
#pragma warning restore CS1591
}
