/*
 * View model for a nature that is either top-level (Parent null) or a sub-nature. Only top-level
 * natures hold the unit lists, the sub-nature lists and the conversion state. Sub-natures forward
 * BasicUnit, Units, FilteredUnits, UnitForConvert and ValueForConvert to their parent, so a parent
 * and its sub-natures share units and the value being converted. ApplyFilter rebuilds the filtered
 * lists and decides visibility. Changing the conversion unit or value calls ConvertValue on every
 * unit. The constructor accepts two attribute naming schemes, and ToXElement writes the
 * capitalised one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;
using Welletec.Collections;
using Welletec.Extensions;

namespace Welletec.Measurements.AUI
{
	public class NatureVM : EntityVM
	{
		private readonly SortedObservableCollection<UnitVM> _FilteredUnits;
		private readonly SortedObservableCollection<UnitVM> _Units;
		private UnitVM _BasicUnit;
		private bool _IsExpanded;
		private UnitVM _UnitForConvert;
		private double _ValueForConvert;

		public NatureVM(Nature nature, NatureVM parent, MeasurementsVM owner)
		{
			// Owner must be set first because the default branches below look up
			// Owner.NatureAttributes.
			Owner = owner;

			Id = nature.Id;
			// Setting Name through the property runs ValidateName against the current name caches.
			Name = nature.Name;
			Description = nature.Description;
			Parent = parent;

			// Sub-natures leave their own collections null; IsExpandable tests Parent first, so it
			// never reads a null FilteredNatures.
			if (Parent == null)
			{
				Natures = new SortedObservableCollection<NatureVM>(new NatureVMComparer());
				Natures.CollectionChanged += OnNaturesCollectionChanged;
				FilteredNatures = new SortedObservableCollection<NatureVM>(new NatureVMComparer());
				_Units = new SortedObservableCollection<UnitVM>(new UnitVMComparer(UnitVMComparisionType.ByName));
				_FilteredUnits = new SortedObservableCollection<UnitVM>(new UnitVMComparer(UnitVMComparisionType.ByName));
			}

			// These are the element names ToXElement writes, and they select the capitalised
			// attribute names "ID", "Name" and "Description" instead of the lowercase ones.
			if (nature.Name == "MNature" || nature.Name == "MSubNature")
			{
				foreach (var attr in nature.Attributes)
				{
					switch (attr.Name)
					{
						case "ID":
							Id = string.IsNullOrEmpty(attr.Value) ? string.Empty : attr.Value;
							// The Id is upper-cased, so "len" becomes "LEN"; an empty Id stays
							// empty, and MeasurementsVM discards such natures.
							Id = Id.ToUpper();
							break;
						case "Name":
							// An empty name is replaced by "-" so that Name is never empty after
							// this attribute is read.
							Name = string.IsNullOrEmpty(attr.Value) ? "-" : attr.Value;
							break;
						case "Description":
							Description = string.IsNullOrEmpty(attr.Value) ? string.Empty : attr.Value;
							break;
						default:
							{
								// Only attributes registered in Owner.NatureAttributes are kept;
								// an empty XML value falls back to the registered template's
								// value.
								var attrVM = Owner.NatureAttributes.TryGetValue(attr.Name, out var v) ? v : null;
								if (attrVM != null)
								{
									EntityAttributeVM attribute = new EntityAttributeVM(attrVM.Name, this)
									{
										DisplayName = attrVM.DisplayName,
										Value = !string.IsNullOrEmpty(attr.Value) ? attr.Value : attrVM.Value
									};
									Attributes.Add(attribute);
								}

								break;
							}
					}
				}
			}
			else
			{
				foreach (var attr in nature.Attributes)
				{
					switch (attr.Name)
					{
						case "id":
							Id = string.IsNullOrEmpty(attr.Value) ? string.Empty : attr.Value;
							Id = Id.ToUpper();
							break;
						case "name":
							Name = string.IsNullOrEmpty(attr.Value) ? "-" : attr.Value;
							break;
						case "description":
							Description = string.IsNullOrEmpty(attr.Value) ? string.Empty : attr.Value;
							break;
						default:
							{
								if (Globals.IsPredefinedAttrName(attr.Name))
								{
									// Inside the switch, continue moves to the next attribute of
									// the foreach, skipping predefined names.
									continue;
								}

								var attrVM = Owner.NatureAttributes.TryGetValue(attr.Name, out var v) ? v : null;
								if (attrVM != null)
								{
									EntityAttributeVM attribute = new EntityAttributeVM(attrVM.Name, this)
									{
										DisplayName = attrVM.DisplayName,
										Value = !string.IsNullOrEmpty(attr.Value) ? attr.Value : attrVM.Value
									};
									Attributes.Add(attribute);
								}

								break;
							}
					}
				}
			}

			_ValueForConvert = 0.0;
			// For a top-level nature BasicUnit is still null here, so MeasurementsVM assigns
			// UnitForConvert once the basic unit exists.
			_UnitForConvert = BasicUnit;
		}

		public UnitVM BasicUnit
		{
			get
			{
				if (Parent == null)
				{
					return _BasicUnit;
				}

				return Parent.BasicUnit;
			}
			internal set
			{
				// On a sub-nature the write goes to the parent, which holds the only stored basic
				// unit.
				if (Parent != null)
				{
					Parent.BasicUnit = value;
				}
				else
				{
					_BasicUnit = value;
				}
			}
		}

		public SortedObservableCollection<NatureVM> FilteredNatures { get; }

		public SortedObservableCollection<UnitVM> FilteredUnits
		{
			get
			{
				if (Parent == null)
				{
					return _FilteredUnits;
				}

				return Parent.FilteredUnits;
			}
		}

		/// <summary>
		/// Sub-natures are never expandable; a top-level nature is expandable only while it has
		/// filtered sub-natures.
		/// </summary>
		public bool IsExpandable => Parent == null && FilteredNatures.Count != 0;

		public bool IsExpanded
		{
			get => _IsExpanded;
			set => SetField(ref _IsExpanded, value);
		}

		public SortedObservableCollection<NatureVM> Natures { get; }
		public MeasurementsVM Owner { get; }
		public NatureVM Parent { get; }

		public UnitVM UnitForConvert
		{
			get
			{
				if (Parent != null)
				{
					return Parent.UnitForConvert;
				}
				return _UnitForConvert;
			}
			set
			{
				if (Parent != null)
				{
					Parent.UnitForConvert = value;
					return;
				}

				// Assigning the current unit does nothing; otherwise every unit recomputes against
				// the new conversion unit.
				if (_UnitForConvert == value)
				{
					return;
				}

				_UnitForConvert = value;
				OnPropertyChanged(nameof(UnitForConvert));

				foreach (var item in Units)
				{
					item.ConvertValue();
				}
			}
		}

		public SortedObservableCollection<UnitVM> Units
		{
			get
			{
				if (Parent == null)
				{
					return _Units;
				}

				return Parent.Units;
			}
		}

		public double ValueForConvert
		{
			get
			{
				if (Parent == null)
				{
					return _ValueForConvert;
				}
				return Parent.ValueForConvert;
			}
			set
			{
				if (Parent != null)
				{
					Parent.ValueForConvert = value;
					// The sub-nature notifies on every write, even when the parent ignores the
					// value as unchanged.
					OnPropertyChanged(nameof(ValueForConvert));

					return;
				}

				// The AlmostEquals comparison treats values within its tolerance as unchanged, so
				// no recomputation follows.
				if (_ValueForConvert.AlmostEquals(value))
				{
					return;
				}

				_ValueForConvert = value;

				OnPropertyChanged(nameof(ValueForConvert));

				foreach (var item in Units)
				{
					item.ConvertValue();
				}
			}
		}

		public bool ApplyFilter(VisibilityFilterVM filter)
		{
			// This reads the field directly, so on a sub-nature it is the nature's own unused
			// field, not the parent's unit.
			UnitVM oldUnit = _UnitForConvert;

			// Sub-natures rebuild nothing and rely on their parent's filtered lists.
			if (Parent == null)
			{
				_FilteredUnits.Clear();
				FilteredNatures.Clear();

				if (filter.IsEnabled)
				{
					// ToList runs every unit's ApplyFilter before any unit is added.
					foreach (var item in _Units.Where(item => item.ApplyFilter(filter)).ToList())
					{
						_FilteredUnits.Add(item);
					}
					foreach (var item in Natures.Where(item => item.ApplyFilter(filter)).ToList())
					{
						FilteredNatures.Add(item);
					}
				}
				else
				{
					_FilteredUnits.AddRange(_Units);
					FilteredNatures.AddRange(Natures);
				}
			}

			OnPropertyChanged(nameof(IsExpandable));

			// The conversion unit prefers the previous unit if still visible, then the basic unit,
			// then the first visible unit; with no visible units it stays as it was.
			if (oldUnit != null && FilteredUnits.Contains(oldUnit))
			{
				UnitForConvert = oldUnit;
			}
			else
			{
				if (FilteredUnits.Contains(BasicUnit))
				{
					UnitForConvert = BasicUnit;
				}
				else
				{
					if (FilteredUnits.Any())
					{
						UnitForConvert = FilteredUnits.First();
					}
				}
			}

			// With the filter off or its text empty, every nature counts as visible.
			if (!filter.IsEnabled || string.IsNullOrEmpty(filter.Text))
			{
				return true;
			}

			if (Parent == null)
			{
				// In unit mode, a top-level nature is visible exactly when at least one of its
				// units passed.
				if (filter.FilteringObject == FilteringObject.Unit)
				{
					return FilteredUnits.Count != 0;
				}
				else
				{
					switch (filter.FilteringMethod)
					{
						case FilteringMethod.StartsWith:
							// A top-level nature stays visible if its name matches, if it has
							// visible sub-natures, or in nature mode if it has visible units; for
							// example, "len" with StartsWith matches "Length".
							return Name.StartsWith(filter.Text, StringComparison.OrdinalIgnoreCase) ||
								(Parent == null && FilteredNatures.Count != 0) ||
								(filter.FilteringObject == FilteringObject.Nature && FilteredUnits.Count != 0);

						case FilteringMethod.Coincides:
							return Name.Equals(filter.Text, StringComparison.OrdinalIgnoreCase) ||
								(Parent == null && FilteredNatures.Count != 0) ||
								(filter.FilteringObject == FilteringObject.Nature && FilteredUnits.Count != 0);

						default:
							return (Name.IndexOf(filter.Text, StringComparison.OrdinalIgnoreCase) >= 0) ||
								(Parent == null && FilteredNatures.Count != 0) ||
								(filter.FilteringObject == FilteringObject.Nature && FilteredUnits.Count != 0);
					}
				}
			}
			else
			{
				if (filter.FilteringObject == FilteringObject.Unit)
				{
					// In unit mode a sub-nature always passes, leaving the decision to its
					// parent's units.
					return true;
				}

				switch (filter.FilteringMethod)
				{
					case FilteringMethod.StartsWith:
						return Name.StartsWith(filter.Text, StringComparison.OrdinalIgnoreCase);

					case FilteringMethod.Coincides:
						return Name.Equals(filter.Text, StringComparison.OrdinalIgnoreCase);

					default:
						return Name.IndexOf(filter.Text, StringComparison.OrdinalIgnoreCase) >= 0;
				}
			}
		}

		public override string ToString()
		{
			// This requires BasicUnit to be set, which MeasurementsVM does right after
			// construction.
			return string.Format(Resources.NatureShortTemplate, Name, Units.Count, BasicUnit.Name);
		}

		internal void CopyFrom(NatureVM nature)
		{
			// Errors are cleared before the reassignments below, which revalidate Name.
			ClearValidationErrors(string.Empty);

			Id = nature.Id;
			Name = nature.Name;
			Description = nature.Description;

			Attributes.Clear();
			foreach (var item in nature.Attributes)
			{
				// Each copied attribute keeps the source's Owner, because the copy constructor
				// takes the owner from the attribute.
				Attributes.Add(new EntityAttributeVM(item));
			}
		}

		internal XElement ToXElement()
		{
			XElement nature = new XElement(Parent == null ? "MNature" : "MSubNature",
				new XAttribute("ID", Id),
				new XAttribute("Name", Name),
				new XAttribute("Description", Description)
			);

			foreach (var attr in Attributes)
			{
				// Attribute names become XML attribute names, so a name repeating "ID", "Name",
				// "Description" or another attribute would make Add throw.
				nature.Add(new XAttribute(attr.Name, attr.Value));
			}

			// Sub-natures also get an empty MSubNatureCol element.
			XElement children = new XElement("MSubNatureCol");
			if (Parent == null)
			{
				foreach (var item in Natures)
				{
					children.Add(item.ToXElement());
				}
			}

			nature.Add(children);
			return nature;
		}

		protected override bool ValidateName()
		{
			// The && stops early, so the uniqueness check only runs for a non-empty name and
			// compares it against every cached nature name.
			return base.ValidateName() &&
				ValidateProperty(() => !Caches.NaturesNames.Contains(Name), Resources.NatureWithSomeNameAlreadyExist, nameof(Name));
		}

		private void OnNaturesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Removing the last sub-nature collapses an expanded nature before IsExpandable is
			// reported as changed.
			if (IsExpanded && !IsExpandable)
			{
				IsExpanded = false;
			}
			OnPropertyChanged(nameof(IsExpandable));
		}
	}
}
