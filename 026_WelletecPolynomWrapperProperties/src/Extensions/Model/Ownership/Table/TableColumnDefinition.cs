/*
 * Wraps a stored table column definition, exposing its width, its property qualifier, the table
 * settings that own it and a measure unit. The measure unit is a calculated member:
 * DeriveMeasureUnit computes it from the stored InnerMeasureUnit and the qualifier's double
 * property definition, and SubscribeMeasureUnit lists the members whose changes should recompute
 * it. Writes to MeasureUnit go through ReverseDeriveMeasureUnit, which validates and stores the
 * inner unit and then calls the owning settings' OnTableSettingsChanged hook. CompleteCreate seeds
 * a default unit for contract property sources, PrepareDelete notifies the owning settings, and
 * Delete removes the underlying data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties.Exceptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table.Exceptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table
{
	public class TableColumnDefinition : ModelObject, ITableColumnDefinition
	{
		private readonly IPropertiesModelRegistry _registry;
		/// <summary>
		/// Lazily created by MeasureUnitMember on first use and then reused for the lifetime of
		/// this wrapper.
		/// </summary>
		private ICalculatedMember<IMeasureUnit> _measureUnitMember;

		private IMembersFactory MembersFactory
		{
			get { return _registry.CommonModelRegistry.MembersFactory; }
		}

		public TableColumnDefinition(ITableColumnDefinitionData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
			: base(data, subscriptionsManager, registry)
		{
			_registry = registry;
		}

		public ITableColumnDefinitionData Data
		{
			get { return (ITableColumnDefinitionData)base.Data; }
		}

		public int Width
		{
			get
			{
				return Data.Width;
			}
			set
			{
				// Zero is accepted; a negative width throws ArgumentException and leaves the
				// stored width unchanged.
				if (value < 0)
				{
					throw new ArgumentException();
				}
				Data.Width = value;
			}
		}

		public IMeasureUnit InnerMeasureUnit
		{
			// Builds a fresh measure unit wrapper from the stored data on every read.
			get { return _registry.MeasurementsModelRegistry.ModelObjectsFactory.CreateMeasureUnit(Data.InnerMeasureUnit); }
			// Stores null when BeforeSetValueInnerMeasureUnit returns null, that is for a null
			// value or for the measure entity's basic unit, so the basic unit is never stored
			// explicitly.
			set { Data.InnerMeasureUnit = BeforeSetValueInnerMeasureUnit(value)?.Data; }
		}

		private ICalculatedMember<IMeasureUnit> MeasureUnitMember
		{
			// Wires the derive, subscribe and reverse-derive callbacks into one calculated member
			// named "MeasureUnit", created once and cached.
			get { return _measureUnitMember ?? (_measureUnitMember = MembersFactory.CreateCalculatedMemberWeakModelObject<IMeasureUnit>(this, DeriveMeasureUnit, SubscribeMeasureUnit, "MeasureUnit", ReverseDeriveMeasureUnit)); }
		}

		public IMeasureUnit MeasureUnit
		{
			get { return MeasureUnitMember.Value; }
			// Assignment is routed by the calculated member to ReverseDeriveMeasureUnit rather
			// than written directly.
			set { MeasureUnitMember.Value = value; }
		}

		public IPropertyQualifier PropertyQualifier
		{
			get { return (IPropertyQualifier)_registry.ModelObjectsFactory.Create(Data.PropertyQualifier); }
			set { Data.PropertyQualifier = value != null ? value.Data : null; }
		}

		public ITableSettings StructureItemTableSettings
		{
			get { return (ITableSettings)_registry.ModelObjectsFactory.Create(Data.StructureItemTableSettings); }
			set { Data.StructureItemTableSettings = value != null ? value.Data : null; }
		}

		/// <summary>
		/// Acts only when the qualifier is a contract property source and no inner unit is stored
		/// yet; assigning through MeasureUnit applies the same validation as any other write and
		/// notifies the owning settings.
		/// </summary>
		public void CompleteCreate()
		{
			var contractPropertySource = PropertyQualifier as IContractPropertySource;
			if (contractPropertySource != null)
			{
				var innerPropertiesDefaultMeasureUnit = contractPropertySource.DefaultMeasureUnit;
				if (InnerMeasureUnit == null)
				{
					MeasureUnit = innerPropertiesDefaultMeasureUnit;
				}
			}
		}

		public void Delete()
		{
			Data.PrivateDelete();
		}

		/// <summary>
		/// Validation order: null clears the unit; a qualifier without a double definition throws;
		/// a unit from a different measure entity throws; the entity's basic unit maps to null; any
		/// other unit is returned for storage.
		/// </summary>
		private IMeasureUnit BeforeSetValueInnerMeasureUnit(IMeasureUnit value)
		{
			if (value == null)
			{
				return null;
			}
			var doublePropertyDefinition = PropertyQualifier.GetPropDef() as IDoublePropertyDefinition;
			if (doublePropertyDefinition == null)
			{
				throw new CannotSetMeasureUnitForNotDoubleTableColumnDefinitionException(StringResources.OwnerCannotSetMeasureUnitForNotDoubleTableColumnDefinitionException);
			}
			var measureEntity = doublePropertyDefinition.MeasureEntity;
			if (measureEntity != value.MeasureEntity)
			{
				throw new CannotSetMeasureUnitInvalidMeasureEntityException(StringResources.CannotSetMeasureUnitInvalidMeasureEntityException);
			}
			var basicMeasureUnit = measureEntity.BasicUnit;
			if (Equals(value, basicMeasureUnit))
			{
				return null;
			}
			return value;
		}

		/// <summary>
		/// Example: the definition's measure entity has basic unit B and also unit U. An inner unit
		/// of U yields U, no inner unit yields B, and an inner unit not in the entity's Units
		/// yields B. A missing qualifier or a non-double definition yields null.
		/// </summary>
		private IMeasureUnit DeriveMeasureUnit()
		{
			var doublePropertyDefinition = PropertyQualifier?.GetPropDef() as IDoublePropertyDefinition;
			if (doublePropertyDefinition == null)
			{
				return null;
			}
			var measureEntity = doublePropertyDefinition.MeasureEntity;
			if (InnerMeasureUnit != null && measureEntity.Units.Contains(InnerMeasureUnit))
			{
				return InnerMeasureUnit;
			}
			return measureEntity.BasicUnit;
		}

		/// <summary>
		/// Stores the validated inner unit, then notifies the owning settings; it always reports
		/// success, and any validation exception propagates before the notification.
		/// </summary>
		private bool ReverseDeriveMeasureUnit(IMeasureUnit value)
		{
			InnerMeasureUnit = value;
			StructureItemTableSettings.OnTableSettingsChanged();
			return true;
		}

		/// <summary>
		/// The publisher list is built from the qualifier as it is at call time: the inner unit and
		/// the qualifier always, the last property source's Definition for contract sources, and
		/// the MeasureEntity of a double definition.
		/// </summary>
		private IList<IPublisher> SubscribeMeasureUnit()
		{
			var res = new List<IPublisher>
			{
				new MemberProxy(this, "InnerMeasureUnit"),
				new MemberProxy(this, "PropertyQualifier"),
			};
			var contractPropertySource = PropertyQualifier as IContractPropertySource;
			if (contractPropertySource != null)
			{
				var propertySource = contractPropertySource.PropertySource.GetLastPropertySource();
				res.Add(new MemberProxy(propertySource, "Definition"));
			}
			var doublePropertyDefinition = PropertyQualifier?.GetPropDef() as IDoublePropertyDefinition;
			if (doublePropertyDefinition != null)
			{
				res.Add(new MemberProxy(doublePropertyDefinition, "MeasureEntity"));
			}

			return res;
		}

		public override void SignAllDerived()
		{
			base.SignAllDerived();
			// Subscribes the measure unit member to its publishers after the base has signed its
			// own derived members.
			MeasureUnitMember.SubscribeValue();
		}

		/// <summary>
		/// Turns raw data member change events for the four stored members into matching property
		/// change notifications; other names are handled only by the base.
		/// </summary>
		protected override void ProcessMemberChangedEvent(string memberName)
		{
			base.ProcessMemberChangedEvent(memberName);
			switch (memberName)
			{
				case "Width":
					OnPropertyChanged("Width");
					break;
				case "InnerMeasureUnit":
					OnPropertyChanged("InnerMeasureUnit");
					break;
				case "PropertyQualifier":
					OnPropertyChanged("PropertyQualifier");
					break;
				case "StructureItemTableSettings":
					OnPropertyChanged("StructureItemTableSettings");
					break;
			}
		}

		public Guid Id
		{
			// Reads the identifier assigned by TableSettings.EnsureRolePropertyQualifier when the
			// definition was created.
			get { return ((IAbleToHaveIdData) Data).Id; }
		}

		public void PrepareDelete()
		{
			// Only notifies the owning settings; removing the data is left to Delete.
			StructureItemTableSettings.OnTableSettingsChanged();
		}
	}
}
