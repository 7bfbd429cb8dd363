/*
 * Wraps a stored date-time property value as a typed object. RunTimeClass finds this type's
 * runtime description, and the static accessors pick its members by fixed position. UseTime and
 * Value then read and write two of those members through the base class's GetMemberValue and
 * SetMemberValue.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
namespace Welletec.Polynom.Wrapper.Properties
{
	public class DateTimePropertyValueData: PropValueData, IDateTimePropertyValueData
	{
		/// <summary>
		/// Callers outside the class hierarchy cannot call this constructor. Unless other values
		/// are passed, a new instance is Persistent and starts in the Changed state.
		/// </summary>
		protected DateTimePropertyValueData(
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
			// The classifier is looked up again on every call, and every member accessor below
			// depends on it.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(DateTimePropertyValueData));
		}
		#region Members
		public static IRunTimeAttribute AttributeHash
		{
			get
			{
				// Each accessor indexes AllMembers by position, so these numbers must follow that
				// list's order; a reordered model would shift every index.
				return (IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
		}
		public static IRunTimeRole RolePropDef
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[1];
			}
		}
		public static IRunTimeRole RoleDirectPropValues
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[2];
			}
		}
		public static IRunTimeRole RoleContractPropValues
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[3];
			}
		}
		public static IRunTimeAttribute AttributeValue
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[4];
			}
		}
		public static IRunTimeAttribute AttributeUseTime
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[5];
			}
		}
		#endregion
		#region Attributes
		public bool UseTime
		{
			get
			{
				// The cast unboxes whatever GetMemberValue returns, so a null or non-bool stored
				// value throws instead of giving false.
				return (bool)GetMemberValue(AttributeUseTime);
			}
			set
			{
				SetMemberValue(AttributeUseTime, value);
			}
		}
		public System.DateTime Value
		{
			get
			{
				return (System.DateTime)GetMemberValue(AttributeValue);
			}
			set
			{
				SetMemberValue(AttributeValue, value);
			}
		}
		#endregion
	}
}
