using System.Drawing;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Определение свойства, содержащего цветовую информацию
    /// </summary>
    public interface IColorPropertyDefinition : IPropertyDefinition, IBaseGroupMember, IPropertyQualifier
    {
        /// <summary>
        /// Назначить цветовое значение свойству
        /// </summary>
        /// <param name="owner">Владелец свойства</param>
        /// <param name="contract">Содержимое, которым может быть:
        /// <para>- определенное для владельца свойства;</para>
        /// <para>- определенное для связанного объекта;</para>
        /// <para>- <see langword="null"/>.</para>
        /// </param>
        /// <param name="value">Цвет</param>
        IColorPropertyValue AssignColorPropertyValue(IPropertyValueOwner owner, IContract contract, Color value);

        /// <summary>
        /// Назначить цветовое значение свойства
        /// </summary>
        /// <param name="wideOperation">Операционный контекст</param>
        /// <param name="owner">Владелец свойства</param>
        /// <param name="contract">Содержимое, которым может быть:
        /// <para>- определенное для владельца свойства;</para>
        /// <para>- определенное для связанного объекта;</para>
        /// <para>- <see langword="null"/>.</para>
        /// </param>
        /// <param name="value">Цвет</param>
        void AssignColorPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, Color value);

        /// <summary>
        /// Назначить значение свойства, содержащего цветовые данные
        /// </summary>
        /// <param name="owner">Владелец свойства</param>
        /// <param name="contract">Содержимое, которым может быть:
        /// <para>- определенное для владельца свойства;</para>
        /// <para>- определенное для связанного объекта;</para>
        /// <para>- <see langword="null"/>.</para>
        /// </param>
        /// <param name="data">Цветовые данные</param>
        /// <returns>Свойство с цветовыми данными</returns>
        IColorPropertyValue AssignColorPropertyValue(IPropertyValueOwner owner, IContract contract, IColorPropertyValueData data);

        /// <summary>
        /// Создать объект данных для цветового значения свойства
        /// </summary>
        /// <param name="value">Цвет</param>
        /// <returns>Объект цветовых данных</returns>
        IColorPropertyValueData CreateColorPropertyValueData(Color value);
    }
}
