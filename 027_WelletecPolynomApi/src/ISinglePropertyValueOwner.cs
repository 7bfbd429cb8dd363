namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Владелец значения индивидуального свойства
	/// </summary>
	public interface ISinglePropertyValueOwner
		: IPropertyValueOwner
	{
		/// <summary>
		/// Получить определение свойства
		/// </summary>
		/// <returns>Определение свойства</returns>
		IPropertyDefinition GetPropertyDefinition();

		/// <summary>
		/// Назначить значение свойства
		/// </summary>
		/// <param name="data">Данные о назначаемом значении свойства</param>
		/// <returns>Назначенное значение свойства</returns>
		IPropertyValue AssignPropertyValue(IPropertyValueData data);
	}
}
