/*
 * Represents one column of the owners table, tied to a property qualifier and holding per-column
 * view state: sort order, filter value and display measure unit. Each setter raises
 * property-changed events through the table's subscriptions manager only when the stored value
 * actually changes. Changing the unit rebuilds the filter value in the new unit. The column also
 * keeps a collection of unique cell values, refreshed from table events through
 * UpdateUniqueProperties. It reaches its table, data and subscriptions manager through the owning
 * column collection.
 */
using System.Collections.Generic;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable
{
	public class TableColumn : ITableColumn, IPublisher, ISubscriptionMember, IStoreable, IIdentificable
	{
		private readonly IPropertiesModelRegistry _registry;

		private readonly ITableUniqueColumnValues _values;

		private ITableCellValue _filterCellValue;

		private OrderType _orderType;

		private IMeasureUnit _measureUnit;

		public bool CanEmit { get; set; } = true;

		public IContract Contract
		{
			get
			{
				// Columns backed by a contract property source report that source's contract; all
				// others fall back to the registry's own concept.
				if (PropertyQualifier is IContractPropertySource contractPropertySource)
				{
					return ((IFormulaTargetQualifier)contractPropertySource).Contract;
				}
				return _registry.ConceptsPackageRegistry.OwnConcept;
			}
		}

		public IPropertyDefinition Definition { get; }

		public IPropertyQualifier PropertyQualifier { get; }

		public string Name { get; }

		public string DisplayName => Name;

		public ILinkDefinitionEnd LinkDefinitionEnd { get; }

		public int ColumnIndex { get; set; }

		public OrderType OrderType
		{
			get
			{
				return _orderType;
			}
			set
			{
				if (_orderType != value)
				{
					_orderType = value;
					EmitEvent(new PropertyChangedEvent("OrderType"));
				}
			}
		}

		public ITableCellValue FilterCellValue
		{
			get
			{
				return _filterCellValue;
			}
			set
			{
				// The check compares references, so assigning a new TableCellValue with equal
				// contents still counts as a change and raises events.
				if (_filterCellValue != value)
				{
					// IsFiltered is read before the assignment, so the IsFiltered event fires only
					// when the column switches between filtered and unfiltered, such as from null
					// to a value. It does not fire when one filter value replaces another.
					bool isFiltered = IsFiltered;
					_filterCellValue = value;
					EmitEvent(new PropertyChangedEvent("FilterCellValue"));
					if (isFiltered != IsFiltered)
					{
						EmitEvent(new PropertyChangedEvent("IsFiltered"));
					}
				}
			}
		}

		public void ClearFilter()
		{
			FilterCellValue = null;
		}

		public List<ITableCellValue> UniqueCellValues => _values.UniqueCellValues;

		public ITableData TableData => TableColumns.TableData;

		public ITable Table => TableColumns.TableData.Table;

		public bool IsComparable => Definition?.Meta.IsComparable ?? false;

		/// <summary>
		/// True for every constructed column, since the constructor always assigns _values.
		/// </summary>
		public bool HasUniqueProperties => _values != null;

		public ITableColumns TableColumns { get; }

		public IMeasureUnit MeasureUnit
		{
			get
			{
				return _measureUnit;
			}
			set
			{
				if (_measureUnit != value)
				{
					_measureUnit = value;
					// The filter value carries its own unit, so it is recreated with the same
					// property value and definition but the new unit. Assigning it through
					// FilterCellValue then raises the filter-changed event.
					if (FilterCellValue != null)
					{
						ITableCellValue filterCellValue = FilterCellValue;
						TableCellValue newFilterCellValue = new TableCellValue(filterCellValue.PropertyValue, filterCellValue.PropertyDefinition, _measureUnit, _registry);
						FilterCellValue = newFilterCellValue;
					}
				}
			}
		}

		public bool ReadAccess => true;

		public bool WriteAccess => true;

		public bool IsValid => true;

		/// <summary>
		/// Any non-null filter value counts as filtering, including one that holds a null property
		/// value.
		/// </summary>
		public bool IsFiltered => FilterCellValue != null;

		public int ObjectId { get; }

		public short TypeId { get; }

		/// <summary>
		/// Events go through the table's subscriptions manager, so TableColumns.TableData.Table
		/// must be reachable before any setter that emits an event runs.
		/// </summary>
		public ISubscriptionsManager SubscriptionsManager => ((ISubscriptionMember)Table).SubscriptionsManager;

		public IEnumerable<ISubscriber> Subscribers { get; set; }

		public TableColumn(ITableColumns tableColumns, string name, IPropertyQualifier propertyQualifier, IPropertiesModelRegistry registry)
		{
			_registry = registry;
			TableColumns = tableColumns;
			_values = new TableUniqueColumnValues(this);
			SimpleIdentifier simpleIdentifier = _registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId("TableColumn");
			TypeId = simpleIdentifier.TypeId;
			ObjectId = simpleIdentifier.Id;
			Name = name;
			// Null for plain property definitions, which have no property source and so no link
			// end.
			LinkDefinitionEnd = (propertyQualifier as IContractPropertySource)?.PropertySource.LinkDefinitionEnd;
			PropertyQualifier = propertyQualifier;
			Definition = propertyQualifier.GetPropDef();
		}

		public void EmitEvent(Event anEvent)
		{
			SubscriptionsManager.EmitEvent(this, anEvent);
		}

		public void UpdateUniqueProperties(TableUniqueValuesEvent tableEvent)
		{
			_values.UpdateUniqueValues(tableEvent);
		}

		public CoreObjectStorageType StorageType => CoreObjectStorageType.Permanent;
	}
}
