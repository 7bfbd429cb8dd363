/*
 * Describes a Guid-typed property definition in the runtime model through nineteen static
 * accessors, each resolving an attribute or role descriptor by its fixed position in the class's
 * member list. Unlike the value classes, it declares no typed instance properties, so code that
 * needs a member works with these descriptors directly. Every accessor calls RunTimeClass again
 * rather than keeping the descriptor, so the class holds no static state of its own.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
namespace Welletec.Polynom.Wrapper.Properties
{
	public class GuidPropertyDefinitionData: PropertyDefinitionData, IGuidPropertyDefinitionData
	{
		/// <summary>
		/// Protected, so instances come from the object engine. Without explicit arguments a new
		/// object uses Persistent storage and starts in the Changed state.
		/// </summary>
		protected GuidPropertyDefinitionData(
			ICoreObjectManager objectManager, 
			IRunTimeClass cls, 
			CoreObjectIdentifier identifier, 
			CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, 
			ObjectState state = ObjectState.Changed
		) :
			base(
				objectManager, 
				cls, 
				identifier, 
				storageType, 
				state
			)
		{}
		public static IRunTimeClass RunTimeClass()
		{
			// The lookup uses this exact type, so a subclass calling this static method still gets
			// GuidPropertyDefinitionData's description, not its own.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(GuidPropertyDefinitionData));
		}
		#region Members
		public static IRunTimeAttribute AttributeId
		{
			get
			{
				// Index 0 is the first entry of AllMembers. Every accessor here assumes the list
				// keeps the order written below, from 0 up to 18. If a position holds a role where
				// an attribute is expected, or the reverse, the cast to the interface throws.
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
		/// <summary>
		/// Attributes and roles interleave in the list: positions 0, 1, 4 and 13 are cast as
		/// attributes, and all the others as roles. An insertion anywhere before an entry moves its
		/// index.
		/// </summary>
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
				return (IRunTimeRole)RunTimeClass().AllMembers[18];
			}
		}
		#endregion
	}
}
