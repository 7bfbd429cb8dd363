using System.Collections.Generic;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Множественное определение свойства
	/// </summary>
	public interface ISetPropertyDefinition
		: ISimpleRowPropertyDefinition
	{
		/// <summary>
		/// Возможные значения
		/// </summary>
		IApiReadOnlyCollection<ISetPropertyDefinitionItem> Items { get; }

		/// <summary>
		/// Добавить возможное значение
		/// </summary>
		/// <param name="item">Возможное значение</param>
		/// <returns>Добавленное возможное значение</returns>
		ISetPropertyDefinitionItem AddItem(string item);

		/// <summary>
		/// Назначить значение свойству
		/// </summary>
		/// <param name="owner">Владелец свойства</param>
		/// <param name="contract">Целевой элемент</param>
		/// <param name="value">Значение</param>
		/// <returns>Назначенное значение свойства</returns>
		ISetPropertyValue AssignSetPropertyValue(IPropertyValueOwner owner, IContract contract, ISet<string> value);

		/// <summary>
		/// Назначить значение свойству пакетной операцией
		/// </summary>
		/// <param name="wideOperation">Пакетная операция</param>
		/// <param name="owner">Владелец свойства</param>
		/// <param name="contract">Целевой элемент</param>
		/// <param name="value">Значение</param>
		void AssignSetPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, ISet<string> value);

		/// <summary>
		/// Назначить значение свойству
		/// </summary>
		/// <param name="owner">Владелец свойства</param>
		/// <param name="contract">Целевой элемент</param>
		/// <param name="data">Данные о назначаемом значении свойства</param>
		/// <returns>Назначенное значение свойства</returns>
		ISetPropertyValue AssignSetPropertyValue(IPropertyValueOwner owner, IContract contract, ISetPropertyValueData data);

		/// <summary>
		/// Создать данные
		/// </summary>
		/// <param name="value">Значение</param>
		/// <returns>Данные</returns>
		ISetPropertyValueData CreateSetPropertyValueData(ISet<string> value);
	}
}
