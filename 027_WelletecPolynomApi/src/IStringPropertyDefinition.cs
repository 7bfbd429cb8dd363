namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Определение строкового свойства
	/// </summary>
	public interface IStringPropertyDefinition
		: IPropertyDefinition
	{
		/// <summary>
		/// Создать данные
		/// </summary>
		/// <param name="value">Значение</param>
		/// <returns>Данные</returns>
		IStringPropertyValueData CreateStringPropertyValueData(string value);

		/// <summary>
		/// Назначить значение свойству
		/// </summary>
		/// <param name="owner">Владелец свойства</param>
		/// <param name="contract">Целевой элемент</param>
		/// <param name="value">Значение</param>
		/// <returns>Назначенное значение свойства</returns>
		IStringPropertyValue AssignStringPropertyValue(IPropertyValueOwner owner, IContract contract, string value);

		/// <summary>
		/// Назначить значение свойству пакетной операцией
		/// </summary>
		/// <param name="wideOperation">Пакетная операция</param>
		/// <param name="owner">Владелец свойства</param>
		/// <param name="contract">Целевой элемент</param>
		/// <param name="value">Значение</param>
		void AssignStringPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, string value);

		/// <summary>
		/// Назначить значение свойству
		/// </summary>
		/// <param name="owner">Владелец свойства</param>
		/// <param name="contract">Целевой элемент</param>
		/// <param name="data">Данные о назначаемом значении свойства</param>
		/// <returns>Назначенное значение свойства</returns>
		IStringPropertyValue AssignStringPropertyValue(IPropertyValueOwner owner, IContract contract, IStringPropertyValueData data);
	}
}
