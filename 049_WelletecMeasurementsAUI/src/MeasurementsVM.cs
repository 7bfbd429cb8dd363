/*
 * Top-level view model that builds nature view models from UnitsDirectory.Instance, keeps flat
 * filtered lists of natures and units, and tracks the selected nature and unit. The constructor
 * wires the visibility filter and then calls Update, which loads the data, applies the filter and
 * picks a first selection. Each filter change runs every top-level nature's ApplyFilter and syncs
 * FilteredNatures and AllFilteredUnits with the result. Expanding or collapsing a nature inserts
 * or removes its filtered sub-natures in the flat list. The two selection setters keep each other
 * consistent: picking a unit of another nature switches the nature, and picking a nature drops a
 * unit it doesn't show.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Threading;
using Welletec.Avalonia;
using Welletec.Collections;
using Welletec.Extensions;

namespace Welletec.Measurements.AUI
{
	public class MeasurementsVM : ObservableObject
	{
		private NatureVM _SelectedNature;
		private UnitVM _SelectedUnit;

		public ICommand SelectCommand { get; }

		private static void SelectObject(Window wnd)
		{
			// The dialog closes with a true result; a null or non-Window parameter is ignored.
			wnd?.Close(true);
		}

		private void Update()
		{
			Load();
			// The handler ignores its arguments, so passing nulls just runs a full filter pass.
			OnVisibilityFilterPropertyChanged(null, null);

			// This covers the case where the filter pass left FilteredNatures empty while Natures
			// still has items.
			if (SelectedNature == null && Natures.Any())
			{
				SelectedNature = Natures.First();
			}
		}

		public SortedObservableCollection<NatureVM> Natures;

		public MeasurementsVM()
		{
			NatureAttributes = new Dictionary<string, AttributeVM>();
			UnitAttributes = new Dictionary<string, AttributeVM>();

			Natures = new SortedObservableCollection<NatureVM>(new NatureVMComparer());
			// Ordered by NatureVMHierarchyComparer, which places each sub-nature after its own
			// parent in the flat list.
			FilteredNatures = new SortedObservableCollection<NatureVM>(new NatureVMHierarchyComparer());
			AllFilteredUnits = new SortedObservableCollection<UnitVM>(new UnitVMComparer(UnitVMComparisionType.ByName));

			VisibilityFilter = new VisibilityFilterVM();
			VisibilityFilter.PropertyChanged += OnVisibilityFilterPropertyChanged;

			SelectCommand = new RelayCommand(param => SelectObject(param as Window));

			Update();
		}

		public SortedObservableCollection<UnitVM> AllFilteredUnits { get; }
		public SortedObservableCollection<NatureVM> FilteredNatures { get; }

		public Dictionary<string, AttributeVM> NatureAttributes { get; }

		public NatureVM SelectedNature
		{
			get => _SelectedNature;
			set
			{
				if (_SelectedNature == value)
				{
					return;
				}

				// The value being converted carries from the old nature to the new one; for
				// example, 5.0 on the old nature becomes the new nature's ValueForConvert, and
				// with no previous selection it becomes 0.0.
				double valueForConvert = _SelectedNature != null ? _SelectedNature.ValueForConvert : 0.0;
				_SelectedNature = value;
				OnPropertyChanged(nameof(SelectedNature));

				if (_SelectedNature == null)
				{
					return;
				}

				_SelectedNature.ValueForConvert = valueForConvert;

				// The unit field is written directly so the SelectedUnit setter's nature switching
				// doesn't run; a single notification is raised after the unit is chosen.
				if (_SelectedUnit == null)
				{
					if (_SelectedNature.FilteredUnits.Any())
					{
						_SelectedUnit = _SelectedNature.FilteredUnits.First();
					}
					else
					{
						_SelectedUnit = null;
					}
				}
				else
				{
					// A sub-nature's FilteredUnits is its parent's list, so a unit survives moving
					// between a parent and its sub-natures.
					if (!_SelectedNature.FilteredUnits.Contains(_SelectedUnit))
					{
						_SelectedUnit = null;
					}
				}

				OnPropertyChanged(nameof(SelectedUnit));
			}
		}

		public UnitVM SelectedUnit
		{
			get => _SelectedUnit;
			set
			{
				if (_SelectedUnit == value)
				{
					return;
				}

				_SelectedUnit = value;
				OnPropertyChanged(nameof(SelectedUnit));

				// Units are built with the top-level nature as their Nature, so a unit of the
				// selected sub-nature's parent needs no switch.
				if (_SelectedUnit == null || _SelectedUnit.Nature == _SelectedNature || _SelectedUnit.Nature == _SelectedNature?.Parent)
				{
					return;
				}

				// The field is written directly, which skips the SelectedNature setter's value
				// carry-over and unit check.
				_SelectedNature = _SelectedUnit.Nature;
				OnPropertyChanged(nameof(SelectedNature));
			}
		}

		public Dictionary<string, AttributeVM> UnitAttributes { get; }
		public VisibilityFilterVM VisibilityFilter { get; }

		private void Load()
		{
			NatureAttributes.Clear();
			UnitAttributes.Clear();

			Natures.Clear();
			FilteredNatures.Clear();
			AllFilteredUnits.Clear();

			// The name caches are emptied so that uniqueness checks during the reload only see
			// names added by this load.
			Caches.NaturesNames.Clear();
			Caches.UnitsNames.Clear();
			Caches.UnitsDesignations.Clear();

			try
			{
				ParseFromUnitsDirectory(UnitsDirectory.Instance);
			}
			catch (Exception)
			{
			}
		}

		private void OnNaturePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NatureVM nature = sender as NatureVM;
			if (nature == null)
			{
				return;
			}

			// Only expansion changes matter here; other nature property changes are ignored.
			if (e.PropertyName != nameof(NatureVM.IsExpanded))
			{
				return;
			}

			if (nature.IsExpanded)
			{
				foreach (NatureVM item in nature.FilteredNatures)
				{
					FilteredNatures.Add(item); // assume that item will be added between item equals to nature
				}
			}
			else
			{
				foreach (NatureVM item in nature.FilteredNatures)
				{
					// When a collapse hides the selected sub-nature, selection moves to its parent
					// before the item leaves the list.
					if (ReferenceEquals(_SelectedNature, item))
					{
						SelectedNature = nature;
					}
					FilteredNatures.Remove(item);
				}
			}
		}

		private void OnVisibilityFilterPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NatureVM oldSelected = _SelectedNature;
			// Selection is cleared during the pass and restored below if the old nature is still
			// listed; the null assignment leaves _SelectedUnit untouched.
			SelectedNature = null;

			foreach (var item in Natures)
			{
				// ApplyFilter rebuilds the nature's own filtered unit and sub-nature lists, which
				// the loops below read.
				if (item.ApplyFilter(VisibilityFilter))
				{
					if (!FilteredNatures.Contains(item))
					{
						FilteredNatures.Add(item);
					}

					foreach (var unit in item.Units)
					{
						if (item.FilteredUnits.Contains(unit))
						{
							if (!AllFilteredUnits.Contains(unit))
							{
								AllFilteredUnits.Add(unit);
							}
						}
						else
						{
							AllFilteredUnits.Remove(unit);
						}
					}

					// Sub-natures appear in the flat list only while their parent is expanded.
					if (item.IsExpanded)
					{
						foreach (NatureVM subNature in item.Natures)
						{
							if (item.FilteredNatures.Contains(subNature))
							{
								if (!FilteredNatures.Contains(subNature))
								{
									FilteredNatures.Add(subNature);
								}
							}
							else
							{
								FilteredNatures.Remove(subNature);
							}
						}
					}
				}
				else
				{
					FilteredNatures.Remove(item);

					foreach (var unit in item.Units)
					{
						AllFilteredUnits.Remove(unit);
					}
					
					if (item.IsExpanded)
					{
						foreach (var subNature in item.Natures)
						{
							FilteredNatures.Remove(subNature);
						}
					}
				}
			}

			// Otherwise the first listed nature is selected; if the list is empty, the selection
			// stays null.
			if (oldSelected != null && FilteredNatures.Contains(oldSelected))
			{
				SelectedNature = oldSelected;
			}
			else
			{
				if (FilteredNatures.Any())
				{
					SelectedNature = FilteredNatures.First();
				}
			}

			OnPropertyChanged(nameof(FilteredNatures));
		}

		private void ParseFromUnitsDirectory(UnitsDirectory directory)
		{
			foreach (var nature in directory.Natures)
			{
				// A null parent marks the nature as top-level, giving it its own unit and
				// sub-nature collections.
				NatureVM natureVM = new NatureVM(nature, null, this);
				if (!string.IsNullOrEmpty(natureVM.Id))
				{
					// The nature is added before its basic unit is checked and removed again if
					// that unit has no Id.
					Natures.Add(natureVM);

					var basicUnit = nature.BasicUnit;
					UnitVM basicUnitVM = new UnitVM(basicUnit, natureVM);
					if (string.IsNullOrEmpty(basicUnitVM.Id))
					{
						Natures.Remove(natureVM);
						continue;
					}

					natureVM.BasicUnit = basicUnitVM;
					natureVM.Units.Add(basicUnitVM);
					natureVM.UnitForConvert = basicUnitVM;

					// Names are cached only after the view models are built, so each one's name
					// validation during construction doesn't match itself.
					Caches.NaturesNames.Add(natureVM.Name);
					Caches.UnitsNames.Add(basicUnitVM.Name);
					Caches.UnitsDesignations.Add(basicUnitVM.Designation);

					foreach (var unit in nature.Units)
					{
						// The basic unit is skipped by reference because it was already added
						// above.
						if (ReferenceEquals(unit, basicUnit))
						{
							continue;
						}

						UnitVM unitVM = new UnitVM(unit, natureVM);
						if (string.IsNullOrEmpty(unitVM.Id))
						{
							continue;
						}

						// A unit is kept only if it is basic or has a conversion: a non-zero
						// factor or either formula.
						if (unitVM.IsBasic || !unitVM.FromBasicFactor.AlmostEquals(0.0) || !string.IsNullOrEmpty(unitVM.FromBasicFormula) || !string.IsNullOrEmpty(unitVM.ToBasicFormula))
						{
							natureVM.Units.Add(unitVM);

							Caches.UnitsNames.Add(unitVM.Name);
							Caches.UnitsDesignations.Add(unitVM.Designation);
						}
					}

					natureVM.PropertyChanged += OnNaturePropertyChanged;
					// The filter runs before sub-natures are attached, so this nature's
					// FilteredNatures stays empty until Update's filter pass reapplies it.
					natureVM.ApplyFilter(VisibilityFilter);

					// The query is lazy, so each sub-nature view model is built once, while the
					// foreach below enumerates it.
					var subnatures = nature.Natures
						.Select(item => new NatureVM(item, natureVM, this))
						.Where(subNature => !string.IsNullOrEmpty(subNature.Id));
					foreach (var subNatureVM in subnatures)
					{
						natureVM.Natures.Add(subNatureVM);

						Caches.NaturesNames.Add(subNatureVM.Name);
					}
				}
			}
		}
	}
}
