namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Определение табличного свойства
	/// </summary>
	public interface ITablePropertyDefinition
		: IPropertyDefinition, IContract
	{
		/// <summary>
		/// Столбцы
		/// </summary>
		IApiReadOnlyCollection<ITablePropertyDefinitionColumn> Columns { get; }

		/// <summary>
		/// Назначить значение свойства
		/// </summary>
		/// <param name="owner">Владелец свойства</param>
		/// <param name="contract">Целевой элемент</param>
		/// <param name="data">Данные о назначаемом значении свойства</param>
		/// <returns>Назначенное значение свойства</returns>
		ITablePropertyValue AssignTablePropertyValue(IPropertyValueOwner owner, IContract contract, ITablePropertyValueData data);

		/// <summary>
		/// Создать значение свойства по умолчанию
		/// </summary>
		/// <param name="contract">Целевой элемент</param>
		/// <param name="owner">Владелец свойства</param>
		/// <returns>Значение свойства</returns>
		ITablePropertyValue EnsurePropertyValue(IContract contract, IPropertyValueOwner owner);

		/// <summary>
		/// Сбросить значение свойства
		/// </summary>
		/// <param name="contract">Целевой элемент</param>
		/// <param name="owner">Владелец свойства</param>
		/// <returns>true - сброс выполнен, false - сброс не выполнен</returns>
		bool RemovePropertyValue(IContract contract, IPropertyValueOwner owner);

		/// <summary>
		/// Получить столбец табличного свойства определения
		/// </summary>
		/// <param name="propertySource">Источник свойства</param>
		/// <returns>Столбец табличного свойства определения</returns>
		ITablePropertyDefinitionColumn GetTablePropertyDefinitionColumn(IPropertySource propertySource);

		/// <summary>
		/// Создать данные табличного значения свойства
		/// </summary>
		/// <param name="value">Значения ячеек</param>
		/// <param name="columns">Данные для столбцов</param>
		/// <param name="rowIds">Идентификаторы строк</param>
		/// <returns>Данные табличного значения свойства</returns>
		ITablePropertyValueData CreateTablePropertyValueData(Common.Values.IAbstractValue[][] value, ITablePropertyValueColumnData[] columns, int[] rowIds);

		/// <summary>
		/// Создать данные табличного значения свойства
		/// </summary>
		/// <param name="value">Значения ячеек</param>
		/// <returns>Данные табличного значения свойства</returns>
		ITablePropertyValueData CreateTablePropertyValueData(Common.Values.IAbstractValue[][] value);

		/// <summary>
		/// Создать данные для столбца табличного значения свойства
		/// </summary>
		/// <param name="formula">Формула</param>
		/// <param name="measureUnit">Единица измерения</param>
		/// <param name="width">Ширина</param>
		/// <param name="isFormulaOverriddenByNull">Переопределен ли источник свойств столбца по умолчанию</param>
		/// <returns>Данные для столбца табличного значения свойства</returns>
		ITablePropertyValueColumnData CreateTablePropertyValueColumnData(IFormula formula, IMeasureUnit measureUnit, int width, bool isFormulaOverriddenByNull);

	};
}
