/*
 * Defines the abstract base for text-based property definitions along with static accessors into
 * its runtime-model metadata. RunTimeClass fetches the classifier for
 * TextBasedPropertyDefinitionData. Each accessor calls it again and casts one AllMembers entry,
 * chosen by a fixed position from 0 to 18, to an attribute or a role. Nothing is cached, so each
 * access repeats the lookup. Derived classes such as StringPropertyDefinitionData hide these
 * statics with same-named ones bound to their own runtime class.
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
	/// <summary>
	/// Abstract, so objects are always of a derived type, yet the statics here still describe this
	/// class's runtime class, because C# picks a static by the type named at the call, not by an
	/// object's type.
	/// </summary>
	public abstract class TextBasedPropertyDefinitionData : PropertyDefinitionData, ITextBasedPropertyDefinitionData
	{
		/// <summary>
		/// Only forwards its arguments, including the Persistent and osValid defaults, to
		/// PropertyDefinitionData.
		/// </summary>
		protected TextBasedPropertyDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.osValid) : base(objectManager, cls, identifier, storageType, state)
		{
		}

		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TextBasedPropertyDefinitionData));
		}

		/// <summary>
		/// Each position must match the member order in this class's AllMembers; a reordered model
		/// makes an accessor return another member or fail its cast with InvalidCastException.
		/// </summary>
		public static IRunTimeAttribute AttributeId
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
		}

		public static IRunTimeAttribute AttributeAbsoluteCode
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[1];
			}
		}

		public static IRunTimeRole RolePersistentSubscribers
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[2];
			}
		}

		public static IRunTimeRole RolePersistentSubscriptionData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[3];
			}
		}

		public static IRunTimeAttribute AttributeDescription
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[4];
			}
		}

		public static IRunTimeRole RoleStringAttributes
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[5];
			}
		}

		public static IRunTimeRole RoleOwnerNode
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[6];
			}
		}

		public static IRunTimeRole RoleComparingConditionDefinitionEnd
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[7];
			}
		}

		public static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[8];
			}
		}

		public static IRunTimeRole RolePropValueOwnerImpl
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[9];
			}
		}

		public static IRunTimeRole RolePropertyImplementationData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[10];
			}
		}

		public static IRunTimeRole RoleStructureItemTableSettings
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[11];
			}
		}

		public static IRunTimeRole RoleTableColumnDefinitionData
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[12];
			}
		}

		public static IRunTimeAttribute AttributeName
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[13];
			}
		}

		public static IRunTimeRole RolePropValues
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[14];
			}
		}

		public static IRunTimeRole RoleInPropertySources
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[15];
			}
		}

		public static IRunTimeRole RoleInSearchConditions
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[16];
			}
		}

		public static IRunTimeRole RoleDirectOwner
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[17];
			}
		}

		public static IRunTimeRole RoleDirectPropValueData
		{
			get
			{
				// Position 18 is the highest read here, the same as in the string definition
				// class.
				return (IRunTimeRole)RunTimeClass().AllMembers[18];
			}
		}
	} // TextBasedPropertyDefinitionData
} // namespace Welletec.Polynom.Wrapper.Properties
