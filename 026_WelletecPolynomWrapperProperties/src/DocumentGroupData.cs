using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// GetMemberValue and SetMemberValue are not declared here; they come through the
	/// MultiGroupData base chain.
	/// </summary>
	public class DocumentGroupData : MultiGroupData, Welletec.Polynom.Wrapper.Properties.IDocumentGroupData
	{
		/// <summary>
		/// The constructor is protected, so only derived types can call it. Every argument is
		/// forwarded unchanged; storage type defaults to Persistent and state to Original.
		/// </summary>
		protected DocumentGroupData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Original )
			: base(objectManager, cls, identifier, storageType, state)
		{
		}
				
		public static IRunTimeClass RunTimeClass()
		{
			// Lookup is keyed on typeof(DocumentGroupData), not on the instance type, so a derived
			// class reaching this static method still gets this classifier. The cast throws
			// InvalidCastException if the classifier is not an IRunTimeClass.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Welletec.Polynom.Wrapper.Properties.DocumentGroupData));
		}
		
		public static IRunTimeAttribute AttributeDescription
		{
			get
			{
				// Each accessor calls RunTimeClass() again and reads a hard-coded position. If the
				// runtime class lists its members in another order, the accessor returns a
				// different member, or the cast throws InvalidCastException when the kind differs.
				return (IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
		}
		
		public static IRunTimeAttribute AttributeName
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[1];
			}
		}
		
		public static IRunTimeAttribute AttributeId
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[2];
			}
		}
		
		public static IRunTimeRole RoleChildNodes
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[3];
			}
		}
		
		public static IRunTimeRole RoleParentNode
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[4];
			}
		}
		
		public static IRunTimeRole RoleWhereRootNode
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[5];
			}
		}
		
		public static IRunTimeRole RoleAllParentNodes
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[6];
			}
		}
		
		public static IRunTimeRole RoleAllChildNodes
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[7];
			}
		}
		
		public static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllChildNodes
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[8];
			}
		}
		
		public static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllParentNodes
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[9];
			}
		}
		
		public static IRunTimeRole RoleCatalog
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[10];
			}
		}
		
		public static IRunTimeRole RoleSerialNumbers
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[11];
			}
		}
		
		/// <summary>
		/// Position 12 is an attribute between runs of roles, so this cast targets
		/// IRunTimeAttribute, not IRunTimeRole.
		/// </summary>
		public static IRunTimeAttribute AttributeReverseHierarchy
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[12];
			}
		}
		
		public static IRunTimeRole RoleConcept
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[13];
			}
		}
		
		public static IRunTimeRole RoleAppointedConceptData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[14];
			}
		}
		
		public static IRunTimeRole RoleCustomizedAppointedConcept
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[15];
			}
		}
		
		public static IRunTimeRole RoleOverlappedAppointedConceptData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[16];
			}
		}
		
		public static IRunTimeRole RoleFormulaTargetQualifier
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[17];
			}
		}
		
		public static IRunTimeRole RoleAppointedFormulaData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[18];
			}
		}
		
		public static IRunTimeAttribute AttributeIconCode
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[19];
			}
		}
		
		public static IRunTimeRole RoleEntryReference
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[20];
			}
		}
		
		public static IRunTimeRole RoleReferenceEntryItemData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[21];
			}
		}
		
		public static IRunTimeRole RoleSecurity
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[22];
			}
		}
		
		public static IRunTimeRole RoleTableSettings
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[23];
			}
		}
		
		public static IRunTimeRole RoleUser
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[24];
			}
		}
		
		public static IRunTimeRole RoleUserTableSettingsData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[25];
			}
		}
		
		/// <summary>
		/// Position 26 is likewise an attribute among roles.
		/// </summary>
		public static IRunTimeAttribute AttributeClassId
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[26];
			}
		}
		
		public static IRunTimeRole RoleMultiCatalogedElement
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[27];
			}
		}
		
		public static IRunTimeRole RoleMultiCatalogedItemData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[28];
			}
		}
		
		public static IRunTimeRole RoleChildElements
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[29];
			}
		}
		
		public static IRunTimeRole RoleScopeStoredCondition
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[30];
			}
		}
		
		public static IRunTimeRole RoleUsersSource
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[31];
			}
		}
		
		public static IRunTimeRole RoleUsersInfoStorage
		{
			get
			{
				// This is the highest fixed position used, so the runtime class needs at least 33
				// members for every accessor here to resolve.
				return (IRunTimeRole)RunTimeClass().AllMembers[32];
			}
		}
		
		public IStoredConditionData ScopeStoredCondition
		{
			get
			{
				// Reads through the role at position 30. A null stored value passes through the
				// reference cast as null; an object of another type makes the cast throw.
				return (IStoredConditionData)GetMemberValue(RoleScopeStoredCondition);
			}
			set
			{
				// Uses the same role descriptor as the getter, so reads and writes address the
				// same member.
				SetMemberValue(RoleScopeStoredCondition, value);
			}
		}
	}
}
