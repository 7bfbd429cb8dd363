/*
 * Static proxy classes locate runtime-model interfaces by fixed Guid and give typed access to
 * their attributes and roles. Each class parses its Guid on every call to RunTimeInterface and
 * asks RunTimeModelManagerFactory.GetRunTimeInterface for the matching interface. Each member
 * property calls RunTimeInterface again, casts the result to IRunTimeClassifier, takes a fixed
 * position in AllMembers and casts that entry to IRunTimeRole or IRunTimeAttribute. Nothing is
 * cached and the classes share no state, so the proxies are only correct while each interface's
 * AllMembers order matches the indices written here.
 */
using System;

using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// Exposes only positions 1 and 2 of its interface's AllMembers. Position 0 is never read
	/// through this class.
	/// </summary>
	public static class IScopeDataProxy
	{
		/// <summary>
		/// The Guid string is parsed into a new Guid on each call, and the factory is queried each
		/// time. The result is whatever the factory returns for that key.
		/// </summary>
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("4ea2c9aa-8023-45ac-aa93-f1c819c12ffc"));
		}
		public static IRunTimeRole RoleLinkDefinitionEnds
		{
			// The cast to IRunTimeClassifier is required because AllMembers is reached through
			// that type rather than through IRunTimeInterface. If the entry at position 1 is not a
			// role, the explicit cast throws instead of returning a wrong member.
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; }
		}
		public static IRunTimeRole RoleLinkDefinitionEndScopeData
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2]; }
		}
	}
	/// <summary>
	/// Holds a single role accessor at position 0 of its interface.
	/// </summary>
	public static class IOwnerScopeDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("b1f932af-bd2c-4fb1-aef2-f396ed0d72f5"));
		}
		public static IRunTimeRole RoleScopeStoredCondition
		{
			// Like every accessor here, this re-fetches the interface on each read. A caller that
			// reads several members repeats the factory lookup once per property.
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0]; }
		}
	}
	/// <summary>
	/// Wraps a separate interface with one role, read at position 0.
	/// </summary>
	public static class ISearchConditionTargetQualifierDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("c9d164ff-df42-4154-a780-62be71e177ba"));
		}
		public static IRunTimeRole RoleInPropertyConditions
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0]; }
		}
	}
	/// <summary>
	/// Attribute and role positions share one member list. Here the attribute sits at 2, with roles
	/// at 3 and 4, so positions 0 and 1 are not exposed.
	/// </summary>
	public static class ICustomConditionDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("7f80083a-875a-10e4-1b97-96d20014fb56"));
		}
		public static IRunTimeAttribute AttributeEnabled
		{
			// Cast to IRunTimeAttribute, not IRunTimeRole. Moving this index to a role position
			// would make the cast fail.
			get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2]; }
		}
		public static IRunTimeRole RoleComplexCondition
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[3]; }
		}
		public static IRunTimeRole RoleStoredCondition
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4]; }
		}
	}
	/// <summary>
	/// Indices start at 5. Its attribute at 5 comes before its roles at 6 and 7.
	/// </summary>
	public static class IComplexConditionDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("a25e9d2d-2b9d-b816-6dfa-da763189abe3"));
		}
		public static IRunTimeAttribute AttributeIntersection
		{
			// Reading AttributeIntersection resolves the interface, takes AllMembers[5] and casts
			// it to an attribute.
			get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[5]; }
		}
		public static IRunTimeRole RoleConditions
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[6]; }
		}
		public static IRunTimeRole RoleLinkDefinitionEnd
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[7]; }
		}
	}
	/// <summary>
	/// Has the widest range in this set of classes, positions 4 through 11. Attributes are at 4–6
	/// and roles at 7–11, so inserting a member anywhere below 11 would shift every later index.
	/// </summary>
	public static class IPropertySourceDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("6762381e-1422-540b-5b47-f1d0b4bfbfd9"));
		}
		public static IRunTimeAttribute AttributeBigHash
		{
			// Hash and BigHash also appear in IStoredConditionDataProxy but at positions 3 and 4
			// there. Indices belong to each interface and cannot be copied between proxies.
			get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4]; }
		}
		public static IRunTimeAttribute AttributeHash
		{
			get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[5]; }
		}
		public static IRunTimeAttribute AttributePropertyState
		{
			get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[6]; }
		}
		/// <summary>
		/// The role indices continue straight after the last attribute (6) with no gap.
		/// </summary>
		public static IRunTimeRole RoleContractPropertySources
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[7]; }
		}
		public static IRunTimeRole RoleOwnerContract
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[8]; }
		}
		public static IRunTimeRole RolePropertyDefinition
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[9]; }
		}
		public static IRunTimeRole RoleLinkDefinitionEnd
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[10]; }
		}
		public static IRunTimeRole RoleLinkedConceptPropertySource
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[11]; }
		}
	}
	/// <summary>
	/// Reads attributes at 7 and 8 and roles at 9 through 11.
	/// </summary>
	public static class ISimpleConditionDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("17300b6c-70db-f283-d2b1-bd15766f787e"));
		}
		public static IRunTimeAttribute AttributeOperation
		{
			// AttributeOperation has the same name in IComparingConditionDefinitionDataProxy but
			// sits at 2 there, because it belongs to a different Guid.
			get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[7]; }
		}
		public static IRunTimeAttribute AttributeOptions
		{
			get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[8]; }
		}
		public static IRunTimeRole RoleSearchConditionTarget
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[9]; }
		}
		public static IRunTimeRole RolePropertyDefinition
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[10]; }
		}
		public static IRunTimeRole RoleContract
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[11]; }
		}
	}
	/// <summary>
	/// Attributes at 3 and 4, then roles at 5 and 6.
	/// </summary>
	public static class IStoredConditionDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("44eed0a7-47ef-7ff6-192a-42ec197d233f"));
		}
		/// <summary>
		/// Here Hash comes before BigHash, the opposite of their order in IPropertySourceDataProxy.
		/// </summary>
		public static IRunTimeAttribute AttributeHash
		{
			get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[3]; }
		}
		public static IRunTimeAttribute AttributeBigHash
		{
			get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4]; }
		}
		public static IRunTimeRole RoleCustomCondition
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[5]; }
		}
		public static IRunTimeRole RoleOwnerScope
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[6]; }
		}
	}
	/// <summary>
	/// Three attributes at 2–4 and four roles at 5–8.
	/// </summary>
	public static class IComparingConditionDefinitionDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("36103db6-ea3b-bb5f-2c41-6816b7359294"));
		}
		public static IRunTimeAttribute AttributeOperation
		{
			get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2]; }
		}
		public static IRunTimeAttribute AttributeOptions
		{
			get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[3]; }
		}
		public static IRunTimeAttribute AttributeIsMandatory
		{
			get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[4]; }
		}
		public static IRunTimeRole RoleLinkDefinition
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[5]; }
		}
		public static IRunTimeRole RoleSource
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[6]; }
		}
		public static IRunTimeRole RoleDestination
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[7]; }
		}
		public static IRunTimeRole RoleComparingCondition
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[8]; }
		}
	}
	/// <summary>
	/// Both roles sit at the head of the member list, at positions 0 and 1.
	/// </summary>
	public static class IComparingConditionDefinitionPropertyQualifierProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("7a082335-d71b-32f4-84fd-f709444f04da"));
		}
		public static IRunTimeRole RolePropertyQualifier
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0]; }
		}
		public static IRunTimeRole RoleComparingConditionDefinitionEnd
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; }
		}
	}
	/// <summary>
	/// Also begins RolePropertyQualifier at position 0, but it looks up a different Guid, so the
	/// two proxies refer to separate interfaces.
	/// </summary>
	public static class IComparingConditionDefinitionEndDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("c339135b-7722-3110-42f1-23e80701a1fc"));
		}
		public static IRunTimeRole RolePropertyQualifier
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0]; }
		}
		public static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; }
		}
		public static IRunTimeRole RoleComparingConditionDefinitionSource
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2]; }
		}
		public static IRunTimeRole RoleComparingConditionDefinitionDestination
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[3]; }
		}
	}
	/// <summary>
	/// Only positions 5 and 6 are exposed, and both are roles.
	/// </summary>
	public static class ICompatibilityConditionDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("df3b2ca0-3744-567f-5b94-7ced6acf958d"));
		}
		public static IRunTimeRole RoleLinkDefinitionEnd
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[5]; }
		}
		public static IRunTimeRole RoleComparingCondition
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[6]; }
		}
	}
	/// <summary>
	/// Only resolves the interface. It defines no member accessors, so callers needing members must
	/// index AllMembers themselves.
	/// </summary>
	public static class ICompatibilityConditionForPropValueDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("68436c8b-5f34-43d6-6f78-4432a583b430"));
		}
	}
	/// <summary>
	/// Exposes one role, at position 7.
	/// </summary>
	public static class ICompatibilityConditionForPropertyOwnerDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("558a05a8-ad11-e531-d56c-72e38e50e5e5"));
		}
		public static IRunTimeRole RolePropValueOwner
		{
			// The lookup does no bounds check in this code. If the interface has fewer than eight
			// members, the AllMembers indexer fails.
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[7]; }
		}
	}
	/// <summary>
	/// Its attribute is at position 0 and its roles are at 1 and 2.
	/// </summary>
	public static class IComparingConditionDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("fcdceca6-ae82-a8f4-458f-0e7fee43c4ce"));
		}
		public static IRunTimeAttribute AttributeIsEnabled
		{
			// IsEnabled is read as an attribute at index 0. This differs from
			// ICustomConditionDataProxy's AttributeEnabled at index 2.
			get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeInterface()).AllMembers[0]; }
		}
		public static IRunTimeRole RoleCompatibilityCondition
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]; }
		}
		public static IRunTimeRole RoleComparingConditionDefinition
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeInterface()).AllMembers[2]; }
		}
	}
	/// <summary>
	/// Like the other accessor-less proxies, this only maps its Guid to an interface.
	/// </summary>
	public static class IComparingConditionForPropertyOwnerDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("55901f8b-457d-30c1-f367-c7a789815898"));
		}
	}
	/// <summary>
	/// Returns the interface for its Guid and nothing else.
	/// </summary>
	public static class IComparingConditionForPropValueDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("ca1d5b8b-74df-d12a-9104-4f9d4aeb6889"));
		}
	}
}
