namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Определение свойства, содержащего логическую информацию
    /// </summary>
    public interface IBooleanPropertyDefinition : IPropertyDefinition, IBaseGroupMember, IPropertyQualifier
    {
        /// <summary>
        /// Назначить логическое значение свойству
        /// </summary>
        /// <param name="owner">Владелец свойства</param>
        /// <param name="contract">Содержимое, которым может быть:
        /// <para>- определенное для владельца свойства;</para>
        /// <para>- определенное для связанного объекта;</para>
        /// <para>- <see langword="null"/>.</para>
        /// </param>
        /// <param name="value">Логическое значение</param>
        /// <returns>Свойство с логическими данными</returns>
        IBooleanPropertyValue AssignBooleanPropertyValue(IPropertyValueOwner owner, IContract contract, bool value);

        /// <summary>
        /// Назначить логическое значение свойству
        /// </summary>
        /// <param name="wideOperation">Операционный контекст</param>
        /// <param name="owner">Владелец свойства</param>
        /// <param name="contract">Содержимое, которым может быть:
        /// <para>- определенное для владельца свойства;</para>
        /// <para>- определенное для связанного объекта;</para>
        /// <para>- <see langword="null"/>.</para>
        /// </param>
        /// <param name="value">Логическое значение</param>
        void AssignBooleanPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, bool value);

        /// <summary>
        /// Назначить значение свойства, содержащего логические данные
        /// </summary>
        /// <param name="owner">Владелец свойства</param>
        /// <param name="contract">Содержимое, которым может быть:
        /// <para>- определенное для владельца свойства;</para>
        /// <para>- определенное для связанного объекта;</para>
        /// <para>- <see langword="null"/>.</para>
        /// </param>
        /// <param name="data">Логические данные</param>
        /// <returns>Свойство с логическими данными</returns>
        IBooleanPropertyValue AssignBooleanPropertyValue(IPropertyValueOwner owner, IContract contract, IBooleanPropertyValueData data);

        /// <summary>
        /// Создать объект данных для логического значения свойства
        /// </summary>
        /// <param name="value">Логическое значение</param>
        /// <returns>Объект логических данных</returns>
        IBooleanPropertyValueData CreateBooleanPropertyValueData(bool value);
    }
}
