/*
 * Gives typed access to a string property value: static accessors return entries of this runtime
 * class's AllMembers by position, and Value reads and writes the member at position 4 through the
 * inherited member get and set calls.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties
{
	public class StringPropertyValueData : PropValueData, IStringPropertyValueData
	{
		protected StringPropertyValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.osValid) : base(objectManager, cls, identifier, storageType, state)
		{
		}

		public new static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(StringPropertyValueData));
		}

		public new static IRunTimeAttribute AttributeHash
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
		}

		public new static IRunTimeRole RolePropDef
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[1];
			}
		}

		public new static IRunTimeRole RoleDirectPropValues
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[2];
			}
		}

		public new static IRunTimeRole RoleContractPropValues
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[3];
			}
		}

		/// <summary>
		/// Not marked new, unlike the accessors above; position 4 is the member Value reads and
		/// writes, so in the model it has to hold a string.
		/// </summary>
		public static IRunTimeAttribute AttributeValue
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[4];
			}
		}

		public string Value
		{
			get
			{
				// Explicit cast: a null member value comes back as null, and a stored object that
				// is not a string throws InvalidCastException.
				return (string)GetMemberValue(AttributeValue);
			}
			set
			{
				SetMemberValue(AttributeValue, value);
			}
		}
	} // StringPropertyValueData
} // namespace Welletec.Polynom.Wrapper.Properties
