using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Measure.Statistic
{
	/// <summary>
	/// Статистика для классов <see cref="IMeasureUnit" />.
	/// </summary>
	/// <seealso cref="CustomStatistic" />
	public class MeasureUnitStatistic : CustomStatistic
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="measureUnit">Единица измерения, для которой необходимо произвести расчёт.</param>
		/// <param name="options">Дополнительные параметры статистики.</param>
		/// <param name="objectIdGenerator"><see cref="IObjectIdGenerator" />.</param>
		/// <param name="commonModelRegistry">Таблица зарегистрированных типов данных.</param>
		public MeasureUnitStatistic(
			IMeasureUnit measureUnit,
			StatisticOptions options,
			IObjectIdGenerator objectIdGenerator,
			ICommonModelRegistry commonModelRegistry) : base(measureUnit, options, objectIdGenerator, commonModelRegistry)
		{
		}

		#region Properties

		/// <summary>
		/// Получает результат выполнения логики данного класса статистики для заданного элемента <see cref="MeasureUnitStatisticItem" />.
		/// </summary>
		/// <param name="item">Элемент перечисления <see cref="MeasureUnitStatisticItem" />.</param>
		/// <returns>Экземпляр интерфейса <see cref="IStatisticItem" />.</returns>
		public new IStatisticItem this[MeasureUnitStatisticItem item] => base[(int)item];
		#endregion

		#region Public methods
		/// <inheritdoc cref="CustomStatistic.DefineItems()" />
		public override void DefineItems()
		{
			this.AddItem((int)MeasureUnitStatisticItem.All, StringResources.MeasureUnitDefineItems);
		}
		#endregion
	}

	/// <summary>
	/// Расширения для <see cref="IMeasureUnit" />.
	/// </summary>
	public static class MeasureUnitStatisticExtensions
	{
		/// <summary>
		/// Получает результат выполнения логики данного класса статистики для элемента с типом <see cref="IMeasureUnit" />.
		/// </summary>
		/// <param name="measureUnit">Единица измерения, для которой необходимо произвести расчёт.</param>
		/// <param name="registry"><see cref="IPropertiesModelRegistry" />.</param>
		/// <param name="options">Дополнительные параметры статистики.</param>
		/// <param name="objectIdGenerator"><see cref="IObjectIdGenerator" />.</param>
		/// <returns>Коллекция <see cref="IStatisticItem" />.</returns>
		public static IReadOnlyList<IStatisticItem> GetStatistic(this IMeasureUnit measureUnit, IPropertiesModelRegistry registry, StatisticOptions options, IObjectIdGenerator objectIdGenerator)
		{
			var statistic = new MeasureUnitStatistic(measureUnit, options, objectIdGenerator, registry.CommonModelRegistry);
			// The same steps as the measured-quantity statistic, but matching the exact unit
			// rather than any unit of its quantity.
			var result = registry.ContractsPackageRegistry.GetPropertyOwnersUsingMeasureUnit(measureUnit);

			// Получим все типы свойств, для которых возможно использование переданной единицы измерения
			List<IDoublePropertyDefinition> propertyDefinitions = registry.PropertyDefinitionsPackageRegistry.AllDoublePropertyDefinitions
				.Where(x => x.MeasureEntity.Equals(measureUnit.MeasureEntity)).ToList();

			// Проверка, является ли единица измерения значением по умолчанию для контракта и установлено ли свойство - default if empty
			// и проход по владельцам этого контракта
			foreach (var definitionItem in propertyDefinitions)
			{
				foreach (var contractPropertySourcesIsDefaultIfEmptyItem in registry.ContractsPackageRegistry
							 .GetContractPropertySources(definitionItem)
							 .Where(x => x.IsDefaultIfEmpty && object.Equals(x.DefaultMeasureUnit, measureUnit)))
				{
					// Вычисляем владельцев у которых свойство имеет тип, принимаемый контрактом
					foreach (var item in contractPropertySourcesIsDefaultIfEmptyItem.GetPropertyValueOwners(ContractPropertySourceProperties.DefaultValues | ContractPropertySourceProperties.ExplicitValues))
					{
						// An owner counts only if it really takes its value from this contract
						// source as a default-if-empty property.
						if (item.GetProperties(OwnerPropertiesOptions.DefaultIfEmpty)
							.Any(x => x.ContractPropertySource
								      .Equals(contractPropertySourcesIsDefaultIfEmptyItem)))
						{
							result.Add(item);
						}
					}
				}
			}

			// Проход по владельцам свойств
			foreach (var directPropItem in registry.PropertyDefinitionsPackageRegistry.GetDoubleDirectPropValues(propertyDefinitions))
			{
				// A direct value counts only when it was assigned in exactly this unit; values
				// whose owner is not an IPropertyOwner are skipped.
				if (object.Equals(((IAssignedPropValue)directPropItem).MeasureUnit, measureUnit) && directPropItem.DirectOwner is IPropertyOwner propertyOwner)
				{
					result.Add(propertyOwner);
				}
			}

			// All owners go into the single All item, the only item DefineItems declares.
			statistic[MeasureUnitStatisticItem.All].AddRange(result);
			return statistic.Items;
		}
	}
}
