using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Measure.Statistic
{
	/// <summary>
	/// Статистика для классов <see cref="IMeasureEntity" />.
	/// </summary>
	/// <seealso cref="CustomStatistic" />
	public class MeasureEntityStatistic : CustomStatistic
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="measureEntity">Единица измерения, для которой необходимо произвести расчёт.</param>
		/// <param name="options">Дополнительные параметры статистики.</param>
		/// <param name="objectIdGenerator"><see cref="IObjectIdGenerator" />.</param>
		/// <param name="commonModelRegistry">Таблица зарегистрированных типов данных.</param>
		public MeasureEntityStatistic(
			IMeasureEntity measureEntity,
			StatisticOptions options,
			IObjectIdGenerator objectIdGenerator,
			ICommonModelRegistry commonModelRegistry) : base(measureEntity, options, objectIdGenerator, commonModelRegistry)
		{
		}

		#region Properties

		/// <summary>
		/// Получает результат выполнения логики данного класса статистики для заданного элемента <see cref="MeasureEntityStatisticItem" />.
		/// </summary>
		/// <param name="item">Элемент перечисления <see cref="MeasureEntityStatisticItem" />.</param>
		/// <returns>Экземпляр интерфейса <see cref="IStatisticItem" />.</returns>
		public new IStatisticItem this[MeasureEntityStatisticItem item] => base[(int)item];
		#endregion

		#region Public methods
		/// <inheritdoc cref="CustomStatistic.DefineItems()" />
		public override void DefineItems()
		{
			this.AddItem((int)MeasureEntityStatisticItem.All, StringResources.MeasureEntityDefineItems);
		}
		#endregion
	}

	/// <summary>
	/// Расширения для <see cref="IMeasureEntity" />.
	/// </summary>
	public static class MeasureEntityStatisticExtensions
	{
		/// <summary>
		/// Получает результат выполнения логики данного класса статистики для элемента с типом <see cref="IMeasureEntity" />.
		/// </summary>
		/// <param name="measureEntity">Единица измерения, для которой необходимо произвести расчёт.</param>
		/// <param name="registry"><see cref="IPropertiesModelRegistry" />.</param>
		/// <param name="options">Дополнительные параметры статистики.</param>
		/// <param name="objectIdGenerator"><see cref="IObjectIdGenerator" />.</param>
		/// <returns>Коллекция <see cref="IStatisticItem" />.</returns>
		public static IReadOnlyList<IStatisticItem> GetStatistic(this IMeasureEntity measureEntity, IPropertiesModelRegistry registry, StatisticOptions options, IObjectIdGenerator objectIdGenerator)
		{
			var statistic = new MeasureEntityStatistic(measureEntity, options, objectIdGenerator, registry.CommonModelRegistry);
			// The owners found through contracts are the starting set; owners from the two passes
			// below are added to this same collection.
			var result = registry.ContractsPackageRegistry.GetPropertyOwnersUsingMeasureEntity(measureEntity);

			// Получим все типы свойств, для которых возможно использование переданной единицы измерения
			List<IDoublePropertyDefinition> propertyDefinitions = registry.PropertyDefinitionsPackageRegistry.AllDoublePropertyDefinitions
				.Where(x => x.MeasureEntity.Equals(measureEntity)).ToList();

			// Проверка, является ли единица измерения значением по умолчанию для контракта и установлено ли свойство - default if empty
			// и проход по владельцам этого контракта
			foreach (var definitionItem in propertyDefinitions)
			{
				// Only contract sources marked default-if-empty whose default unit belongs to this
				// measured quantity count; a source whose default unit is null is skipped.
				foreach (var contractPropertySourcesIsDefaultIfEmptyItem in registry.ContractsPackageRegistry
							 .GetContractPropertySources(definitionItem)
							 .Where(x => x.IsDefaultIfEmpty && object.Equals(x.DefaultMeasureUnit?.MeasureEntity, measureEntity)))
				{
					// Вычисляем владельцев у которых свойство имеет тип, принимаемый контрактом
					foreach (var item in contractPropertySourcesIsDefaultIfEmptyItem.GetPropertyValueOwners(ContractPropertySourceProperties.DefaultValues | ContractPropertySourceProperties.ExplicitValues))
					{
						// An owner counts only if it really takes its value from this contract
						// source as a default-if-empty property, not just because the source lists
						// it.
						if (item.GetProperties(OwnerPropertiesOptions.DefaultIfEmpty)
							.Any(x => x.ContractPropertySource
								      .Equals(contractPropertySourcesIsDefaultIfEmptyItem)))
						{
							// The same owner can be reached through several definitions or
							// sources; whether it is kept once depends on the collection returned
							// by the registry.
							result.Add(item);
						}
					}
				}
			}

			// Проход по владельцам свойств
			foreach (var directPropItem in registry.PropertyDefinitionsPackageRegistry.GetDoubleDirectPropValues(propertyDefinitions))
			{
				// Direct values count when the unit they were assigned in belongs to this
				// quantity, whatever the exact unit; values whose owner is not an IPropertyOwner
				// are skipped.
				if (object.Equals(((IAssignedPropValue)directPropItem).MeasureUnit.MeasureEntity, measureEntity) && directPropItem.DirectOwner is IPropertyOwner propertyOwner)
				{
					result.Add(propertyOwner);
				}
			}

			// All owners go into the single All item, the only item DefineItems declares.
			statistic[MeasureEntityStatisticItem.All].AddRange(result);
			return statistic.Items;
		}
	}
}
