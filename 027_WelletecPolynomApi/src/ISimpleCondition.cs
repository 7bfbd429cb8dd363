namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Простое условие поиска
	/// </summary>
	public interface ISimpleCondition
		: ICondition, IDeleteableApiObject, ISinglePropertyValueOwner
	{
		/// <summary>
		/// Целевой элемент
		/// </summary>
		IContract Contract { get; }

		/// <summary>
		/// Определение
		/// </summary>
		IPropertyDefinition Definition { get; }

		/// <summary>
		/// Конечная точка варианта связи
		/// </summary>
		ILinkDefinitionEnd LinkDefinitionEnd { get; }

		/// <summary>
		/// Целевой квалификатор условия поиска
		/// </summary>
		ISearchConditionTargetQualifier SearchConditionTargetQualifier { get; }

		/// <summary>
		/// Операция
		/// </summary>
		int Operation { get; set; }

		/// <summary>
		/// Опции
		/// </summary>
		int Options { get; set; }

		/// <summary>
		/// Значение свойства
		/// </summary>
		IPropertyValue Value { get; set; }
	}
}
