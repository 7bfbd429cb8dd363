/*
 * Models how many join points a link has: either a single count or a min/max range, each end of
 * which may be infinite. Everything is stored in three fields of the wrapped data object, IsRange,
 * MinValue and MaxValue, where a negative bound (written as -1) means infinity. Six lazily created
 * calculated members expose the public properties. Each member pairs a Derive method that reads
 * the data, a ReverseDerive method that writes user input back, and a Subscribe list of publishers
 * whose changes trigger re-derivation.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
	using System.Collections.Generic;

	using Welletec.Polynom.Common.Subscriptions;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.Exceptions;

	/// <summary>
	/// In single mode only Data.MinValue carries the count. Data.MaxValue is used only in range
	/// mode.
	/// </summary>
	public class JoinPointsCount : ModelObject, IJoinPointsCount
	{
		private readonly IMembersFactory _membersFactory;
		private ICalculatedMember<int> _valueMember;
		private ICalculatedMember<bool> _isValueInfinityMember;
		private ICalculatedMember<int> _minValueMember;
		private ICalculatedMember<bool> _isMinValueInfinityMember;
		private ICalculatedMember<int> _maxValueMember;
		private ICalculatedMember<bool> _isMaxValueInfinityMember;

		public JoinPointsCount( IJoinPointsCountData data, ISubscriptionsManager subscriptionsManager, IPropertiesModelRegistry registry )
			: base(data, subscriptionsManager, registry)
		{
			_membersFactory = registry.CommonModelRegistry.MembersFactory;
		}

		public new IJoinPointsCountData Data
		{
			get
			{
				return (IJoinPointsCountData)base.Data;
			}
		}

		/// <summary>
		/// IsRange reads and writes the data directly rather than going through a calculated
		/// member. Its change notification is raised in ProcessMemberChangedEvent.
		/// </summary>
		public bool IsRange
		{
			get
			{
				return Data.IsRange;
			}
			// Switching mode zeroes both bounds, so the infinity flags are cleared and the old
			// values are dropped. Each ReverseDerive method therefore switches mode before writing
			// its value, because switching afterwards would wipe what it had just written.
			set
			{
				if (IsRange == value)
					return;

				Data.IsRange = value;
				Data.MinValue = 0;
				Data.MaxValue = 0;
			}
		}

		public int Value
		{
			get
			{
				return ValueMember.Value;
			}
			set
			{
				ValueMember.Value = value;
			}
		}

		private ICalculatedMember<int> ValueMember
		{
			get
			{
				return _valueMember ?? (_valueMember =
					_membersFactory.CreateCalculatedMember( this, DeriveValue, nameof(Value), SubscribeValue, ReverseDeriveValue ));
			}
		}

		/// <summary>
		/// Example: with IsRange false and Data.MinValue 4, this gives 4. With Data.MinValue -1,
		/// IsValueInfinity is true and this gives 0.
		/// </summary>
		private int DeriveValue()
		{
			if (IsRange || IsValueInfinity)
				return 0;

			return Data.MinValue;
		}

		/// <summary>
		/// Returning false tells the member that nothing changed. Clearing IsValueInfinity sets
		/// Data.MinValue to 0, which is then overwritten by the new value.
		/// </summary>
		private bool ReverseDeriveValue(int value)
		{
			if (value == Value)
				return false;

			if (value < 0)
				throw new LinksException(StringResources.LinkNumberConnectionNegativeException);

			if (IsRange)
				IsRange = false;

			if (IsValueInfinity)
				IsValueInfinity = false;

			Data.MinValue = value;

			return true;
		}

		/// <summary>
		/// Value is re-derived whenever IsRange, IsValueInfinity or any data field changes.
		/// </summary>
		private IList<IPublisher> SubscribeValue()
		{
			return new List<IPublisher> { new MemberProxy(this, nameof(IsRange)), new MemberProxy(this, nameof(IsValueInfinity)), Data };
		}

		public bool IsValueInfinity
		{
			get
			{
				return IsValueInfinityMember.Value;
			}
			set
			{
				IsValueInfinityMember.Value = value;
			}
		}

		private ICalculatedMember<bool> IsValueInfinityMember
		{
			get
			{
				return _isValueInfinityMember ?? (_isValueInfinityMember =
					_membersFactory.CreateCalculatedMember(this, DeriveIsValueInfinity, nameof( IsValueInfinity ), SubscribeIsValueInfinity, ReverseDeriveIsValueInfinity ));
			}
		}

		private bool DeriveIsValueInfinity()
		{
			return !IsRange && (Data.MinValue < 0);
		}

		/// <summary>
		/// Setting the flag to false leaves a finite count of 0.
		/// </summary>
		private bool ReverseDeriveIsValueInfinity(bool value)
		{
			if (value == IsValueInfinity)
				return false;

			if (IsRange)
				IsRange = false;

			if (value)
				Data.MinValue = -1;
			else
				Data.MinValue = 0;

			return true;
		}

		private IList<IPublisher> SubscribeIsValueInfinity()
		{
			return new List<IPublisher> { new MemberProxy(this, nameof(IsRange)), Data };
		}

		public int MinValue
		{
			get
			{
				return MinValueMember.Value;
			}
			set
			{
				MinValueMember.Value = value;
			}
		}

		private ICalculatedMember<int> MinValueMember
		{
			get
			{
				return _minValueMember ?? (_minValueMember =
					_membersFactory.CreateCalculatedMember(this, DeriveMinValue, nameof(MinValue), SubscribeMinValue, ReverseDeriveMinValue));
			}
		}

		/// <summary>
		/// A range whose lower bound is infinite shows 0 here and reports the state through
		/// IsMinValueInfinity instead.
		/// </summary>
		private int DeriveMinValue()
		{
			if (IsRange && !IsMinValueInfinity)
				return Data.MinValue;

			return 0;
		}

		private bool ReverseDeriveMinValue(int value)
		{
			if (value == MinValue)
				return false;

			if (value < 0)
				throw new LinksException(StringResources.LinkNumberConnectionNegativeException);

			if (!IsRange)
				IsRange = true;

			// Keeps min at or below max when max is finite. Example: with max 3, setting min 5
			// also sets max to 5. An infinite max (-1) is left alone.
			if (Data.MaxValue >= 0 && Data.MaxValue < value)
				Data.MaxValue = value;

			Data.MinValue = value;

			return true;
		}

		private IList<IPublisher> SubscribeMinValue()
		{
			return new List<IPublisher> { new MemberProxy(this, nameof(IsRange)), new MemberProxy(this, nameof(IsMinValueInfinity)), Data };
		}

		public bool IsMinValueInfinity
		{
			get
			{
				return IsMinValueInfinityMember.Value;
			}
			set
			{
				IsMinValueInfinityMember.Value = value;
			}
		}

		private ICalculatedMember<bool> IsMinValueInfinityMember
		{
			get
			{
				return _isMinValueInfinityMember ?? (_isMinValueInfinityMember =
					_membersFactory.CreateCalculatedMember(this, DeriveIsMinValueInfinity, nameof(IsMinValueInfinity), SubscribeIsMinValueInfinity, ReverseDeriveIsMinValueInfinity));
			}
		}

		private bool DeriveIsMinValueInfinity()
		{
			return IsRange && (Data.MinValue < 0);
		}

		private bool ReverseDeriveIsMinValueInfinity(bool value)
		{
			if (value == IsMinValueInfinity)
				return false;

			if (!IsRange)
				IsRange = true;

			// An infinite lower bound makes the upper bound infinite too. Clearing the flag only
			// resets min to 0 and leaves max as it was.
			if (value)
			{
				Data.MinValue = -1;
				Data.MaxValue = -1;
			}
			else
				Data.MinValue = 0;

			return true;
		}

		private IList<IPublisher> SubscribeIsMinValueInfinity()
		{
			return new List<IPublisher> { new MemberProxy(this, nameof(IsRange)), Data };
		}

		public int MaxValue
		{
			get
			{
				return MaxValueMember.Value;
			}
			set
			{
				MaxValueMember.Value = value;
			}
		}

		private ICalculatedMember<int> MaxValueMember
		{
			get
			{
				return _maxValueMember ?? (_maxValueMember =
					_membersFactory.CreateCalculatedMember(this, DeriveMaxValue, nameof(MaxValue), SubscribeMaxValue, ReverseDeriveMaxValue));
			}
		}

		private int DeriveMaxValue()
		{
			if (IsRange && !IsMaxValueInfinity)
				return Data.MaxValue;

			return 0;
		}

		private bool ReverseDeriveMaxValue(int value)
		{
			if (value == MaxValue)
				return false;

			if (value < 0)
				throw new LinksException(StringResources.LinkNumberConnectionNegativeException);

			if (!IsRange)
				IsRange = true;

			// Keeps min at or below max. Example: with min 5, setting max 2 lowers min to 2. An
			// infinite min (-1) is never greater than a non-negative value, so it stays.
			if (Data.MinValue > value)
				Data.MinValue = value;

			Data.MaxValue = value;

			return true;
		}

		private IList<IPublisher> SubscribeMaxValue()
		{
			return new List<IPublisher> { new MemberProxy(this, nameof(IsRange)), new MemberProxy(this, nameof(IsMaxValueInfinity)), Data };
		}

		public bool IsMaxValueInfinity
		{
			get
			{
				return IsMaxValueInfinityMember.Value;
			}
			set
			{
				IsMaxValueInfinityMember.Value = value;
			}
		}

		private ICalculatedMember<bool> IsMaxValueInfinityMember
		{
			get
			{
				return _isMaxValueInfinityMember ?? (_isMaxValueInfinityMember =
					_membersFactory.CreateCalculatedMember(this, DeriveIsMaxValueInfinity, nameof(IsMaxValueInfinity), SubscribeIsMaxValueInfinity, ReverseDeriveIsMaxValueInfinity));
			}
		}

		private bool DeriveIsMaxValueInfinity()
		{
			return IsRange && (Data.MaxValue < 0);
		}

		private bool ReverseDeriveIsMaxValueInfinity( bool value )
		{
			if (value == IsMaxValueInfinity)
				return false;

			if (!IsRange)
				IsRange = true;

			// Clearing the flag leaves a finite upper bound of 0, which may sit below a finite
			// min.
			if (value)
				Data.MaxValue = -1;
			else
				Data.MaxValue = 0;

			return true;
		}

		private IList<IPublisher> SubscribeIsMaxValueInfinity()
		{
			return new List<IPublisher> { new MemberProxy(this, nameof(IsRange)), Data };
		}

		/// <summary>
		/// Creates all six members if they do not exist yet and asks each to subscribe to its
		/// publishers.
		/// </summary>
		public override void SignAllDerived()
		{
			ValueMember.SubscribeValue();
			IsValueInfinityMember.SubscribeValue();
			MinValueMember.SubscribeValue();
			IsMinValueInfinityMember.SubscribeValue();
			MaxValueMember.SubscribeValue();
			IsMaxValueInfinityMember.SubscribeValue();
		}

		/// <summary>
		/// Because IsRange has no calculated member of its own, a change under its name is passed
		/// on here as a property-changed notification.
		/// </summary>
		protected override void ProcessMemberChangedEvent( string memberName )
		{
			base.ProcessMemberChangedEvent(memberName);

			if (memberName == nameof(IsRange))
				OnPropertyChanged( nameof(IsRange) );
		}
	}
}
