/*
 * Wraps a stored Guid property value. RunTimeClass finds this type's runtime description, the
 * static accessors pick its five members by position, and Value reads and writes the member at
 * index 4.
 */
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
namespace Welletec.Polynom.Wrapper.Properties
{
	public class GuidPropertyValueData: PropValueData, IGuidPropertyValueData
	{
		/// <summary>
		/// Unless other values are passed, a new instance is Persistent and in the Changed state.
		/// </summary>
		protected GuidPropertyValueData(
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
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(GuidPropertyValueData));
		}
		#region Members
		public static IRunTimeAttribute AttributeHash
		{
			get
			{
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
				// Positions 0 to 4 match the date-time value class. Here, Value is the last
				// member, with no UseTime entry after it.
				return (IRunTimeAttribute)RunTimeClass().AllMembers[4];
			}
		}
		#endregion
		#region Attributes
		public System.Guid Value
		{
			get
			{
				// This unboxing cast throws on a stored null or a value of another type rather
				// than giving Guid.Empty.
				return (System.Guid)GetMemberValue(AttributeValue);
			}
			set
			{
				SetMemberValue(AttributeValue, value);
			}
		}
		#endregion
	}
}
