/*
 * Exposes the runtime-model metadata of StringPropertyDefinitionData through static accessors.
 * Each accessor looks up this type's runtime class again, takes one AllMembers entry by fixed
 * position and casts it to an attribute or a role; nothing is cached. Every accessor hides a
 * same-named static of TextBasedPropertyDefinitionData at the same position, so the result depends
 * on the class named at the call site.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties
{
	public class StringPropertyDefinitionData : TextBasedPropertyDefinitionData, IStringPropertyDefinitionData
	{
		/// <summary>
		/// Protected, so only this class and derived classes can call it directly; storage type and
		/// object state default to Persistent and osValid and pass unchanged to the base.
		/// </summary>
		protected StringPropertyDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.osValid) : base(objectManager, cls, identifier, storageType, state)
		{
		}

		/// <summary>
		/// Hides the base RunTimeClass so the accessors below resolve metadata for
		/// StringPropertyDefinitionData rather than for the abstract base class.
		/// </summary>
		public new static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(StringPropertyDefinitionData));
		}

		/// <summary>
		/// Positions 0 to 18 must match the member order in this runtime class's AllMembers; if the
		/// model order changes, an accessor returns another member or its cast throws
		/// InvalidCastException.
		/// </summary>
		public new static IRunTimeAttribute AttributeId
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
		}

		public new static IRunTimeAttribute AttributeAbsoluteCode
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[1];
			}
		}

		public new static IRunTimeRole RolePersistentSubscribers
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[2];
			}
		}

		public new static IRunTimeRole RolePersistentSubscriptionData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[3];
			}
		}

		public new static IRunTimeAttribute AttributeDescription
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[4];
			}
		}

		public new static IRunTimeRole RoleStringAttributes
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[5];
			}
		}

		public new static IRunTimeRole RoleOwnerNode
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[6];
			}
		}

		public new static IRunTimeRole RoleComparingConditionDefinitionEnd
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[7];
			}
		}

		public new static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[8];
			}
		}

		public new static IRunTimeRole RolePropValueOwnerImpl
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[9];
			}
		}

		public new static IRunTimeRole RolePropertyImplementationData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[10];
			}
		}

		public new static IRunTimeRole RoleStructureItemTableSettings
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[11];
			}
		}

		public new static IRunTimeRole RoleTableColumnDefinitionData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[12];
			}
		}

		/// <summary>
		/// Example: StringPropertyDefinitionData.AttributeName fetches this type's classifier,
		/// takes AllMembers[13] and casts it to IRunTimeAttribute; the base class's AttributeName
		/// reads position 13 of the base list instead.
		/// </summary>
		public new static IRunTimeAttribute AttributeName
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[13];
			}
		}

		public new static IRunTimeRole RolePropValues
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[14];
			}
		}

		public new static IRunTimeRole RoleInPropertySources
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[15];
			}
		}

		public new static IRunTimeRole RoleInSearchConditions
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[16];
			}
		}

		public new static IRunTimeRole RoleDirectOwner
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[17];
			}
		}

		public new static IRunTimeRole RoleDirectPropValueData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[18];
			}
		}
	} // StringPropertyDefinitionData
} // namespace Welletec.Polynom.Wrapper.Properties
