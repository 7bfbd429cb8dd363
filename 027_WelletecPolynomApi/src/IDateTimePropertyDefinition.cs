using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Определение свойства, содержащего информацию о дате и времени
    /// </summary>
    public interface IDateTimePropertyDefinition : IPropertyDefinition, IBaseGroupMember, IPropertyQualifier
    {
        /// <summary>
        /// Назначить значение даты и времени свойству
        /// </summary>
        /// <param name="owner">Владелец свойства</param>
        /// <param name="contract">Содержимое, которым может быть:
        /// <para>- определенное для владельца свойства;</para>
        /// <para>- определенное для связанного объекта;</para>
        /// <para>- <see langword="null"/>.</para>
        /// </param>
        /// <param name="value">Значение даты и времени</param>
        /// <param name="useTime">Нужно ли сохранять время. Если значение равно <see langword="false"/>, то полученное значение свойства будет иметь указанную дату и время, равные 00:00:00</param>
        /// <returns>Свойство с данными даты и времени</returns>
        IDateTimePropertyValue AssignDateTimePropertyValue(IPropertyValueOwner owner, IContract contract, DateTime value, bool useTime = false);

        /// <summary>
        /// Назначить значение даты и времени свойству
        /// </summary>
        /// <param name="wideOperation">Операционный контекст</param>
        /// <param name="owner">Владелец свойства</param>
        /// <param name="contract">Содержимое, которым может быть:
        /// <para>- определенное для владельца свойства;</para>
        /// <para>- определенное для связанного объекта;</para>
        /// <para>- <see langword="null"/>.</para>
        /// </param>
        /// <param name="value">Значение даты и времени</param>
        /// <param name="useTime">Нужно ли сохранять время. Если значение равно <see langword="false"/>, то полученное значение свойства будет иметь указанную дату и время, равные 00:00:00</param>
        void AssignDateTimePropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, DateTime value, bool useTime = false);

        /// <summary>
        /// Назначить значение свойства, содержащего данные вида дата-время
        /// </summary>
        /// <param name="owner">Владелец свойства</param>
        /// <param name="contract">Содержимое, которым может быть:
        /// <para>- определенное для владельца свойства;</para>
        /// <para>- определенное для связанного объекта;</para>
        /// <para>- <see langword="null"/>.</para>
        /// </param>
        /// <param name="data">Данные даты и времени</param>
        /// <returns>Свойство с данными даты и времени</returns>
        IDateTimePropertyValue AssignDateTimePropertyValue(IPropertyValueOwner owner, IContract contract, IDateTimePropertyValueData data);

        /// <summary>
        /// Создать объект данных для даты и времени
        /// </summary>
        /// <param name="value">Значение даты и времени</param>
        /// <param name="useTime">Нужно ли сохранять время. Если значение равно <see langword="false"/>, то полученное значение свойства будет иметь указанную дату и время, равные 00:00:00</param>
        /// <returns>Данные даты и времени</returns>
        IDateTimePropertyValueData CreateDateTimePropertyValueData(DateTime value, bool useTime = false);
    }
}
