/*
 * Exposes a concept object of the runtime model as a typed wrapper: each property reads or writes
 * one model member through the base class's GetMemberValue and SetMemberValue. The static
 * Attribute* and Role* accessors resolve those members on every call. They first look up this
 * class's runtime classifier through RunTimeModelManagerFactory and then take an entry of its
 * AllMembers list at a fixed position, so the wrapper depends on that list keeping the order
 * hard-coded here (positions 0 through 28). Scalar attributes get get/set properties,
 * single-valued roles get a settable reference, and multi-valued roles are read-only collections.
 * For six of the roles, Ensure, Get and Remove methods work on the link object that joins this
 * concept to a given partner: they pass the role and the partner to EnsureByRole or GetByRole, and
 * they delete the link with PrivateDelete.
 */
using System;

using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Properties;
namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// Of the members of the naming and code interfaces, only Name (AllMembers[14]) and Code
	/// (looked up by the member name "Code") are declared in this class.
	/// </summary>
	public  class ConceptData : DefinitionData, Welletec.Polynom.Wrapper.Properties.IConceptData, Welletec.Polynom.Wrapper.Common.IAbleToHaveNameData, Welletec.Polynom.Wrapper.Common.IAbleToHaveDescriptionData, Welletec.Polynom.Wrapper.Common.IAbleToHaveCodeData, Welletec.Polynom.Wrapper.Common.IAbleToHaveAbsoluteCodeData
	{
		// Model member names, for rules set by member name.
		public const string ClonedConceptImplsRTEName = "ClonedConceptImpls";
		/// <summary>
		/// Same string as the name of the ConceptAppointing collection property, whose role is read
		/// from AllMembers[24].
		/// </summary>
		public const string ConceptAppointingRTEName = "ConceptAppointing";
		/// <summary>
		/// Same string as the name of the StructureSecurity collection property, whose role is read
		/// from AllMembers[27].
		/// </summary>
		public const string StructureSecurityRTEName = "StructureSecurity";

        /// <summary>Code, read and written by the member name (the class has no positional Code attribute).</summary>
        public string Code { get => (string)GetMemberValue("Code"); set => SetMemberValue("Code", value); }

		/// <summary>
		/// Protected, so only derived types can call it. It only forwards to DefinitionData, and
		/// when storageType and state are omitted it defaults to a persistent object in the normal
		/// state.
		/// </summary>
		protected ConceptData(Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager objectManager, Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass cls, Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier identifier, Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType storageType = Welletec.Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Normal) : base(objectManager, cls, identifier, storageType, state)
		{
		}

		/// <summary>
		/// Static methods cannot be overridden, so new hides DefinitionData.RunTimeClass. The
		/// lookup always names typeof(ConceptData), so a derived wrapper reaching these accessors
		/// still gets this class's classifier. Each static member accessor below calls this again,
		/// once per use.
		/// </summary>
		new public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
		{
			// The factory result is cast to IRunTimeClass, so a classifier of any other kind
			// throws InvalidCastException here rather than returning null.
			return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClass)(Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Welletec.Polynom.Wrapper.Properties.ConceptData)));
		}

		/// <summary>
		/// Every accessor in this series casts RunTimeClass() to IRunTimeClassifier and takes
		/// AllMembers at a fixed position; Id is position 0. If the model adds, removes or reorders
		/// members, these positions point at the wrong member. A cast to IRunTimeAttribute or
		/// IRunTimeRole then throws InvalidCastException when the entry there is of the other kind.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeId 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[0]);
			}
			
		}

		/// <summary>
		/// Positions do not follow the order of the accessors. Description is 4, AbsoluteCode 1,
		/// the two subscription roles 3 and 2, and StringAttributes 5; from ScopeStoredCondition
		/// onward they run 6 to 28 in sequence.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDescription 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[4]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeAbsoluteCode 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[1]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleStringAttributes 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[5]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePersistentSubscriptionData 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[3]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePersistentSubscribers 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[2]);
			}
			
		}

		/// <summary>
		/// Backs the settable ScopeStoredCondition reference further down.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleScopeStoredCondition 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[6]);
			}
			
		}

		/// <summary>
		/// Position 7 holds the partners and position 8 holds the link objects for them. The same
		/// pairing recurs for contract realizer (10 and 11), appointing (24 and 25) and structure
		/// security (27 and 28).
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleLinkDefinitionEnds 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[7]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleLinkDefinitionEndScopeData 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[8]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractPropertySources 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[9]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractRealizer 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[10]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractRealizationData 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[11]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropertySources 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[12]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleInSearchCondition 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[13]);
			}
			
		}

		/// <summary>
		/// Name (14), Options (15) and AbsCodeHash (16) are the three attributes read by the
		/// instance properties below through these accessors.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeName 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[14]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeOptions 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[15]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeAbsCodeHash 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[16]);
			}
			
		}

		/// <summary>
		/// SubConcepts (17) and SuperConcept (18) are different members from AllSubConcepts (20)
		/// and AllSuperConcepts (19). Only the All* pair has Ensure, Get and Remove methods here.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSubConcepts 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[17]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleSuperConcept 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[18]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAllSuperConcepts 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[19]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAllSubConcepts 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[20]);
			}
			
		}

		/// <summary>
		/// The roles at 21 and 22 list the link objects themselves, which have the same type that
		/// EnsureRoleAllSubConcepts and EnsureRoleAllSuperConcepts return.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleConceptToConceptData_AllSubConcepts 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[21]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleConceptToConceptData_AllSuperConcepts 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[22]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleConceptManager 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[23]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleConceptAppointing 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[24]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAppointedConceptData 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[25]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleClonedConceptImpls 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[26]);
			}
			
		}

		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleStructureSecurity 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[27]);
			}
			
		}

		/// <summary>
		/// Position 28 is the highest used, so the classifier must expose at least 29 members, or
		/// this getter fails with an index error.
		/// </summary>
		public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleStructureConceptSecurityData 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)(((Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeClassifier)RunTimeClass()).AllMembers[28]);
			}
			
		}

		/// <summary>
		/// Int32 attribute at AllMembers[16]. The getter unboxes with a plain cast, so the stored
		/// value must be a boxed Int32. A null, or a boxed value of another numeric type, throws
		/// instead of converting.
		/// </summary>
		public System.Int32 AbsCodeHash 
		{
			get 
			{
				return (System.Int32)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.AttributeAbsCodeHash));
			}
			set 
			{
				SetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.AttributeAbsCodeHash, value);
			}
			
		}

		/// <summary>
		/// The model stores this enum as a signed Int32. Both directions pass through UInt32, so
		/// all 32 bits are carried over, including the top one.
		/// </summary>
		public Welletec.Polynom.Wrapper.Properties.ConceptOptions Options 
		{
			get 
			{
				// Read path: unbox to Int32, reinterpret as UInt32, then convert to
				// ConceptOptions. In the default unchecked context, a stored -2147483648 becomes
				// 0x80000000 (2147483648) before the enum cast.
				return (Welletec.Polynom.Wrapper.Properties.ConceptOptions)(System.UInt32)(System.Int32)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.AttributeOptions));
			}
			set 
			{
				// Write path mirrors the read, so an Options value of 0x80000000 is stored as
				// -2147483648. Under a checked context the UInt32-to-Int32 cast would throw
				// OverflowException instead.
				SetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.AttributeOptions, (System.Int32)(System.UInt32)value);
			}
			
		}

		/// <summary>
		/// String attribute at AllMembers[14] that backs the name interface. The setter hands the
		/// value, null included, to SetMemberValue unchanged.
		/// </summary>
		public System.String Name 
		{
			get 
			{
				return (System.String)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.AttributeName));
			}
			set 
			{
				SetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.AttributeName, value);
			}
			
		}

		/// <summary>
		/// Partners at the AllSubConcepts role (position 20). This class offers no setter for the
		/// collection, and for adding or dropping one partner it provides EnsureRoleAllSubConcepts
		/// and RemoveRoleAllSubConcepts.
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IConceptData> AllSubConcepts 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IConceptData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleAllSubConcepts));
			}
			
		}

		/// <summary>
		/// Passes the role and the partner, cast to ICoreObject, to EnsureByRole. It returns the
		/// IConceptToConceptData link object, not the partner. The cast throws InvalidCastException
		/// if obj does not also implement ICoreObject.
		/// </summary>
		public Welletec.Polynom.Wrapper.Properties.IConceptToConceptData EnsureRoleAllSubConcepts(Welletec.Polynom.Wrapper.Properties.IConceptData obj)
		{
			return (Welletec.Polynom.Wrapper.Properties.IConceptToConceptData)(EnsureByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleAllSubConcepts, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
		}

		/// <summary>
		/// Same arguments as the Ensure method, but through GetByRole. RemoveRoleAllSubConcepts
		/// treats a null result from this lookup as meaning that no link exists.
		/// </summary>
		public Welletec.Polynom.Wrapper.Properties.IConceptToConceptData GetRoleAllSubConcepts(Welletec.Polynom.Wrapper.Properties.IConceptData obj)
		{
			return (Welletec.Polynom.Wrapper.Properties.IConceptToConceptData)(GetByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleAllSubConcepts, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
		}

		/// <summary>
		/// Returns false when GetByRole finds no link to obj. Otherwise it deletes that link and
		/// returns true.
		/// </summary>
		public bool RemoveRoleAllSubConcepts(Welletec.Polynom.Wrapper.Properties.IConceptData obj)
		{
			var link = (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)(GetByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleAllSubConcepts, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
			if (link == null)
			{
				return false;
			}
			// PrivateDelete is called on the link object found for obj, so obj itself is not
			// deleted by this call.
			link.PrivateDelete();
			return true;
		}

		/// <summary>
		/// Mirror of AllSubConcepts on position 19. The Ensure, Get and Remove methods below follow
		/// the same pattern and return the same IConceptToConceptData link type.
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IConceptData> AllSuperConcepts 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IConceptData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleAllSuperConcepts));
			}
			
		}

		public Welletec.Polynom.Wrapper.Properties.IConceptToConceptData EnsureRoleAllSuperConcepts(Welletec.Polynom.Wrapper.Properties.IConceptData obj)
		{
			return (Welletec.Polynom.Wrapper.Properties.IConceptToConceptData)(EnsureByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleAllSuperConcepts, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
		}

		public Welletec.Polynom.Wrapper.Properties.IConceptToConceptData GetRoleAllSuperConcepts(Welletec.Polynom.Wrapper.Properties.IConceptData obj)
		{
			return (Welletec.Polynom.Wrapper.Properties.IConceptToConceptData)(GetByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleAllSuperConcepts, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
		}

		public bool RemoveRoleAllSuperConcepts(Welletec.Polynom.Wrapper.Properties.IConceptData obj)
		{
			var link = (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)(GetByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleAllSuperConcepts, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
			if (link == null)
			{
				return false;
			}
			link.PrivateDelete();
			return true;
		}

		/// <summary>
		/// IAppointedConceptData objects at position 25, the link type that
		/// EnsureRoleConceptAppointing returns.
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IAppointedConceptData> AppointedConceptData 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IAppointedConceptData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleAppointedConceptData));
			}
			
		}

		/// <summary>
		/// Collection at position 26, with no Ensure, Get or Remove methods in this class. Its
		/// member name is also held in ClonedConceptImplsRTEName.
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IConceptClonedImplData> ClonedConceptImpls 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IConceptClonedImplData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleClonedConceptImpls));
			}
			
		}

		/// <summary>
		/// IConceptAppointerData partners at position 24. The links that join each of them to this
		/// concept are listed by AppointedConceptData.
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IConceptAppointerData> ConceptAppointing 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IConceptAppointerData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleConceptAppointing));
			}
			
		}

		/// <summary>
		/// Returns the IAppointedConceptData link from EnsureByRole on the ConceptAppointing role,
		/// not the appointer that was passed in.
		/// </summary>
		public Welletec.Polynom.Wrapper.Properties.IAppointedConceptData EnsureRoleConceptAppointing(Welletec.Polynom.Wrapper.Properties.IConceptAppointerData obj)
		{
			return (Welletec.Polynom.Wrapper.Properties.IAppointedConceptData)(EnsureByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleConceptAppointing, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
		}

		public Welletec.Polynom.Wrapper.Properties.IAppointedConceptData GetRoleConceptAppointing(Welletec.Polynom.Wrapper.Properties.IConceptAppointerData obj)
		{
			return (Welletec.Polynom.Wrapper.Properties.IAppointedConceptData)(GetByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleConceptAppointing, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
		}

		/// <summary>
		/// Deletes only the IAppointedConceptData link that GetByRole finds; a false result means
		/// none was found for obj.
		/// </summary>
		public bool RemoveRoleConceptAppointing(Welletec.Polynom.Wrapper.Properties.IConceptAppointerData obj)
		{
			var link = (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)(GetByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleConceptAppointing, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
			if (link == null)
			{
				return false;
			}
			link.PrivateDelete();
			return true;
		}

		/// <summary>
		/// Single-valued role at position 23. The getter casts the stored member to
		/// IConceptManagerData, and the setter hands the value to SetMemberValue as is.
		/// </summary>
		public Welletec.Polynom.Wrapper.Properties.IConceptManagerData  ConceptManager 
		{
			get 
			{
				return (Welletec.Polynom.Wrapper.Properties.IConceptManagerData )(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleConceptManager));
			}
			set 
			{
				SetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleConceptManager, value);
			}
			
		}

		/// <summary>
		/// Link objects at position 21; EnsureRoleAllSubConcepts returns objects of this same type.
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IConceptToConceptData> ConceptToConceptData_AllSubConcepts 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IConceptToConceptData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleConceptToConceptData_AllSubConcepts));
			}
			
		}

		/// <summary>
		/// Link objects at position 22; EnsureRoleAllSuperConcepts returns objects of this same
		/// type.
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IConceptToConceptData> ConceptToConceptData_AllSuperConcepts 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IConceptToConceptData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleConceptToConceptData_AllSuperConcepts));
			}
			
		}

		/// <summary>
		/// Read-only collection at position 9, with no per-partner Ensure or Remove method in this
		/// class.
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData> ContractPropertySources 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IContractPropertySourceData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleContractPropertySources));
			}
			
		}

		/// <summary>
		/// IPropertyValueOwnerData partners at position 10. The IContractRealizationData links that
		/// join them are listed by ContractRealizationData at position 11.
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData> ContractRealizer 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleContractRealizer));
			}
			
		}

		/// <summary>
		/// Returns the IContractRealizationData link for obj, which is of the same type that
		/// ContractRealizationData lists.
		/// </summary>
		public Welletec.Polynom.Wrapper.Properties.IContractRealizationData EnsureRoleContractRealizer(Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData obj)
		{
			return (Welletec.Polynom.Wrapper.Properties.IContractRealizationData)(EnsureByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleContractRealizer, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
		}

		public Welletec.Polynom.Wrapper.Properties.IContractRealizationData GetRoleContractRealizer(Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData obj)
		{
			return (Welletec.Polynom.Wrapper.Properties.IContractRealizationData)(GetByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleContractRealizer, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
		}

		/// <summary>
		/// Deletes the realization link to obj and leaves obj itself in place; returns false if
		/// GetByRole found no link.
		/// </summary>
		public bool RemoveRoleContractRealizer(Welletec.Polynom.Wrapper.Properties.IPropertyValueOwnerData obj)
		{
			var link = (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)(GetByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleContractRealizer, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
			if (link == null)
			{
				return false;
			}
			link.PrivateDelete();
			return true;
		}

		/// <summary>
		/// The link objects for ContractRealizer, read from position 11.
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IContractRealizationData> ContractRealizationData 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IContractRealizationData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleContractRealizationData));
			}
			
		}

		/// <summary>
		/// ISimpleConditionData items at position 13, exposed without a setter.
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ISimpleConditionData> InSearchCondition 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ISimpleConditionData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleInSearchCondition));
			}
			
		}

		/// <summary>
		/// ILinkDefinitionEndData partners at position 7. The ILinkDefinitionEndScopeData links
		/// that join each one to this concept are listed at position 8 by
		/// LinkDefinitionEndScopeData.
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndData> LinkDefinitionEnds 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleLinkDefinitionEnds));
			}
			
		}

		/// <summary>
		/// Returns the ILinkDefinitionEndScopeData link for obj, not the end object itself.
		/// </summary>
		public Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndScopeData EnsureRoleLinkDefinitionEnds(Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndData obj)
		{
			return (Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndScopeData)(EnsureByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleLinkDefinitionEnds, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
		}

		public Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndScopeData GetRoleLinkDefinitionEnds(Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndData obj)
		{
			return (Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndScopeData)(GetByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleLinkDefinitionEnds, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
		}

		/// <summary>
		/// Same remove pattern: a null lookup gives false, and otherwise only the scope link is
		/// deleted.
		/// </summary>
		public bool RemoveRoleLinkDefinitionEnds(Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndData obj)
		{
			var link = (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)(GetByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleLinkDefinitionEnds, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
			if (link == null)
			{
				return false;
			}
			link.PrivateDelete();
			return true;
		}

		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndScopeData> LinkDefinitionEndScopeData 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndScopeData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleLinkDefinitionEndScopeData));
			}
			
		}

		/// <summary>
		/// Collection at position 12, separate from ContractPropertySources at position 9.
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertySourceData> PropertySources 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IPropertySourceData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RolePropertySources));
			}
			
		}

		/// <summary>
		/// Single-valued role at position 6. It is cast to IStoredConditionData on read, and any
		/// value is passed straight to SetMemberValue on write.
		/// </summary>
		public Welletec.Polynom.Wrapper.Properties.IStoredConditionData  ScopeStoredCondition 
		{
			get 
			{
				return (Welletec.Polynom.Wrapper.Properties.IStoredConditionData )(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleScopeStoredCondition));
			}
			set 
			{
				SetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleScopeStoredCondition, value);
			}
			
		}

		/// <summary>
		/// Link objects at position 28, of the same type that EnsureRoleStructureSecurity returns.
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IStructureConceptSecurityData> StructureConceptSecurityData 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IStructureConceptSecurityData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleStructureConceptSecurityData));
			}
			
		}

		/// <summary>
		/// IStructureSecurityData partners at position 27. The member name is also held in
		/// StructureSecurityRTEName.
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IStructureSecurityData> StructureSecurity 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IStructureSecurityData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleStructureSecurity));
			}
			
		}

		/// <summary>
		/// Returns the IStructureConceptSecurityData link that joins this concept to obj.
		/// </summary>
		public Welletec.Polynom.Wrapper.Properties.IStructureConceptSecurityData EnsureRoleStructureSecurity(Welletec.Polynom.Wrapper.Properties.IStructureSecurityData obj)
		{
			return (Welletec.Polynom.Wrapper.Properties.IStructureConceptSecurityData)(EnsureByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleStructureSecurity, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
		}

		public Welletec.Polynom.Wrapper.Properties.IStructureConceptSecurityData GetRoleStructureSecurity(Welletec.Polynom.Wrapper.Properties.IStructureSecurityData obj)
		{
			return (Welletec.Polynom.Wrapper.Properties.IStructureConceptSecurityData)(GetByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleStructureSecurity, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
		}

		/// <summary>
		/// Deletes the security link found for obj and returns true; returns false when there is
		/// none.
		/// </summary>
		public bool RemoveRoleStructureSecurity(Welletec.Polynom.Wrapper.Properties.IStructureSecurityData obj)
		{
			var link = (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)(GetByRole(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleStructureSecurity, (Welletec.Polynom.Engine.Core.Interfaces.ICoreObject)obj));
			if (link == null)
			{
				return false;
			}
			link.PrivateDelete();
			return true;
		}

		/// <summary>
		/// Collection at position 17, a different member from AllSubConcepts at position 20.
		/// </summary>
		public Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IConceptData> SubConcepts 
		{
			get 
			{
				return (Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Properties.IConceptData>)(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleSubConcepts));
			}
			
		}

		/// <summary>
		/// Single reference at position 18, set directly through SetMemberValue. The All* roles, by
		/// contrast, have Ensure and Remove methods here.
		/// </summary>
		public Welletec.Polynom.Wrapper.Properties.IConceptData  SuperConcept 
		{
			get 
			{
				return (Welletec.Polynom.Wrapper.Properties.IConceptData )(GetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleSuperConcept));
			}
			set 
			{
				SetMemberValue(Welletec.Polynom.Wrapper.Properties.ConceptData.RoleSuperConcept, value);
			}
			
		}


	}
}
