namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Определение свойства, содержащего двоичную информацию
    /// </summary>
    public interface IBinaryPropertyDefinition : IPropertyDefinition, IBaseGroupMember, IPropertyQualifier
    {
        /// <summary>
        /// Назначить двоичное значение свойства
        /// </summary>
        /// <param name="owner">Владелец свойства</param>
        /// <param name="contract">Содержимое, которым может быть:
        /// <para>- определенное для владельца свойства;</para>
        /// <para>- определенное для связанного объекта;</para>
        /// <para>- <see langword="null"/>.</para>
        /// </param>
        /// <param name="value">Значение в байтовом массиве</param>
        /// <returns>Свойство, содержащее двоичные данные</returns>
        IBinaryPropertyValue AssignBinaryPropertyValue(IPropertyValueOwner owner, IContract contract, byte[] value);

        /// <summary>
        /// Назначить двоичное значение свойства
        /// </summary>
        /// <param name="wideOperation">Операционный контекст</param>
        /// <param name="owner">Владелец свойства</param>
        /// <param name="contract">Содержимое, которым может быть:
        /// <para>- определенное для владельца свойства;</para>
        /// <para>- определенное для связанного объекта;</para>
        /// <para>- <see langword="null"/>.</para>
        /// </param>
        /// <param name="value">Значение в байтовом массиве</param>
        void AssignBinaryPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract, byte[] value);

        /// <summary>
        /// Назначить значение свойства, содержащего двоичные данные
        /// </summary>
        /// <param name="owner">Владелец свойства</param>
        /// <param name="contract">Содержимое, которым может быть:
        /// <para>- определенное для владельца свойства;</para>
        /// <para>- определенное для связанного объекта;</para>
        /// <para>- <see langword="null"/>.</para>
        /// </param>
        /// <param name="data">Двоичные данные</param>
        /// <returns>Свойство, содержащее двоичные данные</returns>
        IBinaryPropertyValue AssignBinaryPropertyValue(IPropertyValueOwner owner, IContract contract, IBinaryPropertyValueData data);

        /// <summary>
        /// Создать объект данных для двоичного значения свойства
        /// </summary>
        /// <param name="value">Значение в байтовом массиве</param>
        /// <returns>Объект двоичных данных</returns>
        IBinaryPropertyValueData CreateBinaryPropertyValueData(byte[] value);
    }
}
