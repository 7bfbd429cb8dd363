/*
 * Base for entity view models with an Id, Name and Description plus an attribute collection that
 * is exposed as dynamic members by attribute name. Dynamic reads and writes use the first
 * attribute whose Name matches. Unknown names return false, so the dynamic binder reports the
 * member as missing. Setting Name clears its validation errors and then revalidates through the
 * overridable ValidateName.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System.Dynamic;

namespace Welletec.Measurements.AUI
{
	public abstract class EntityVM : ValidatableObservableDynamicObject
	{
		private string _Description;

		private string _Name;

		protected EntityVM()
		{
			Attributes = new ObservableCollection<EntityAttributeVM>();
		}

		public ObservableCollection<EntityAttributeVM> Attributes { get; }

		public string Description
		{
			get => _Description;
			set
			{
				if (_Description == value)
				{
					return;
				}

				// Null is stored as empty, but the equality check above compares the raw value, so
				// assigning null to an empty Description still raises a notification.
				_Description = value ?? string.Empty;
				OnPropertyChanged(nameof(Description));
			}
		}

		public string Id { get; protected set; }

		public string Name
		{
			get => _Name;
			set
			{
				if (_Name == value)
				{
					return;
				}

				// Errors for the old name are cleared first, so after ValidateName only the errors
				// of the current value remain.
				ClearValidationErrors(nameof(Name));

				_Name = value ?? string.Empty;
				ValidateName();

				OnPropertyChanged(nameof(Name));
			}
		}

		public override IEnumerable<string> GetDynamicMemberNames()
		{
			return Attributes.Select(item => item.Name);
		}

		public override bool TryGetMember(GetMemberBinder binder, out object result)
		{
			// With duplicate attribute names, the first one in the collection wins.
			var p = Attributes.FirstOrDefault(item => item.Name == binder.Name);
			if (p != null)
			{
				result = p.Value;
				return true;
			}

			result = null;
			return false;
		}

		public override bool TrySetMember(SetMemberBinder binder, object value)
		{
			var p = Attributes.FirstOrDefault(item => item.Name == binder.Name);
			if (p != null)
			{
				// A non-string value becomes null through the cast, and the set still counts as
				// successful.
				p.Value = value as string;
			}
			else
			{
				return false;
			}
			return true;
		}

		protected virtual bool ValidateName()
		{
			// NatureVM overrides this to add a uniqueness check after this required-value check.
			return ValidateProperty(() => !string.IsNullOrEmpty(_Name), Welletec.Resources.ValueRequired, nameof(Name));
		}
	}
}
