/*
 * Wraps a runtime-model object of the JoinPointsCountData class so its stored members read and
 * write as typed properties. Static descriptors pick each attribute or role by its position in the
 * classifier's AllMembers list. Each instance property passes its descriptor to the inherited
 * GetMemberValue or SetMemberValue and casts the result. Descriptors are fetched again from
 * RunTimeModelManagerFactory on every access; nothing is cached here.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
	using Welletec.Polynom.Engine.Core.Entity;
	using Welletec.Polynom.Engine.Core.Entity.Object;
	using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
	using Welletec.Polynom.Engine.Common.Interfaces;
	using Welletec.Polynom.Engine.Common.Identificable;
	using Welletec.Polynom.Engine.Core.Interfaces;
	using Welletec.Polynom.Engine.Runtimemodel.Classes;

	public class JoinPointsCountData : CoreObject, IJoinPointsCountData
	{
		/// <summary>
		/// Forwards every argument unchanged to CoreObject; omitted arguments default to persistent
		/// storage and an undefined state.
		/// </summary>
		protected JoinPointsCountData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Undefined) : base(objectManager, cls, identifier, storageType, state)
		{
		}

		public void Delete()
		{
			this.PrivateDelete();
		}

		public static IRunTimeClass RunTimeClass()
		{
			return ((IRunTimeClass)(RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(JoinPointsCountData))));
		}

		public static IRunTimeAttribute AttributeMinValue
		{
			get
			{
				// Positions 0 to 3 must follow the order of AllMembers in the runtime classifier;
				// if that order changes, an accessor returns a different member or fails its cast.
				return ((IRunTimeAttribute)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[0]));
			}
		}

		public static IRunTimeAttribute AttributeMaxValue
		{
			get
			{
				return ((IRunTimeAttribute)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[1]));
			}
		}

		public static IRunTimeAttribute AttributeIsRange
		{
			get
			{
				return ((IRunTimeAttribute)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[2]));
			}
		}

		public static IRunTimeRole RoleLinkDefinitionEnd
		{
			get
			{
				return ((IRunTimeRole)(((IRunTimeClassifier)(RunTimeClass())).AllMembers[3]));
			}
		}

		public bool IsRange
		{
			get
			{
				// Unboxes the stored object directly, so a null member value throws rather than
				// reading as false.
				return ((bool)(GetMemberValue(AttributeIsRange)));
			}

			set
			{
				SetMemberValue(AttributeIsRange, value);
			}
		}

		public int MaxValue
		{
			get
			{
				// Same unboxing rule as IsRange: the stored value must be a boxed int, not null or
				// another numeric type.
				return ((int)(GetMemberValue(AttributeMaxValue)));
			}

			set
			{
				SetMemberValue(AttributeMaxValue, value);
			}
		}

		public int MinValue
		{
			get
			{
				return ((int)(GetMemberValue(AttributeMinValue)));
			}

			set
			{
				SetMemberValue(AttributeMinValue, value);
			}
		}

		public ILinkDefinitionEndData LinkDefinitionEnd
		{
			get
			{
				return ((ILinkDefinitionEndData)(GetMemberValue(RoleLinkDefinitionEnd)));
			}

			set
			{
				SetMemberValue(RoleLinkDefinitionEnd, value);
			}
		}
	}
}
