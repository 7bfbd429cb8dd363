using System;
using System.ComponentModel;
using System.Globalization;


namespace Welletec.Data
{
    /// <summary>
    /// Представляет класс преобразования типов <see cref="RepositoryLocation"/>.
    /// </summary>
    public class RepositoryLocationConverter : TypeConverter
    {
        /// <summary>
        /// Получает значение, указывающее, можно ли выполнить преобразование данного 
        /// типа в тип <see cref="RepositoryLocation"/>, используя заданный контекст.
        /// </summary>
        /// <param name="context">Интерфейс <see cref="ITypeDescriptorContext"/>, 
        /// предоставляющий контекст форматирования.</param>
        /// <param name="sourceType">Тип, из которого выполняется преобразование.</param>
        /// <returns>
        /// true, если этот конвертер может выполнять преобразование; в противном 
        /// случае — false.
        /// </returns>
        public override bool CanConvertFrom(
            ITypeDescriptorContext context, 
            Type sourceType)
        {
            // Strings and builders can be converted to a location. Other source types go to the
            // base converter.
            if (sourceType == typeof(string) || 
                sourceType == typeof(RepositoryLocationBuilder))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Преобразует данный объект в объект типа <see cref="RepositoryLocation"/>, 
        /// используя заданный контекст.
        /// </summary>
        /// <param name="context">Интерфейс <see cref="ITypeDescriptorContext"/>,
        /// предоставляющий контекст форматирования.</param>
        /// <param name="culture">Экземпляр класса <see cref="CultureInfo"/>.</param>
        /// <param name="value">Объект, который необходимо преобразовать.</param>
        /// <returns>Объект <see cref="RepositoryLocation"/>, представляющий 
        /// преобразованное значение.</returns>
        public override object ConvertFrom(
            ITypeDescriptorContext context, 
            CultureInfo culture, 
            object value)
        {
            // A string is parsed with the same rules as the string constructor.
            var stringVal = value as string;
            if (stringVal != null)
                return new RepositoryLocation(stringVal);
            
            var builderVal = value as RepositoryLocationBuilder;
            if (builderVal != null)
                return builderVal.ToRepositoryLocation();

            // Values of other types go to the base converter.
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Получает значение, указывающее, можно ли выполнить преобразование объекта 
        /// типа <see cref="RepositoryLocation"/> в другой тип, используя заданный 
        /// контекст.
        /// </summary>
        /// <param name="context">Интерфейс <see cref="ITypeDescriptorContext"/>, 
        /// предоставляющий контекст форматирования.</param>
        /// <param name="destinationType">Тип, в который выполняется преобразование.</param>
        /// <returns>true, если этот конвертер может выполнить преобразование; 
        /// в противном случае — false.</returns>
        public override bool CanConvertTo(
            ITypeDescriptorContext context, 
            Type destinationType)
        {
            // A location can be converted to a string or to a builder. Other target types go to
            // the base converter.
            if (destinationType == typeof(string) ||
                destinationType == typeof(RepositoryLocationBuilder))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Преобразует заданное значение в указанный тип, используя заданный 
        /// контекст и сведения о языке и региональных параметрах.
        /// </summary>
        /// <param name="context">Интерфейс <see cref="ITypeDescriptorContext"/>, 
        /// предоставляющий контекст форматирования.</param>
        /// <param name="culture">Интерфейс <see cref="CultureInfo" />, 
        /// предоставляющий сведения о языке и региональных параметрах.</param>
        /// <param name="value">Объект <see cref="RepositoryLocation"/>, 
        /// преобразуемый в целевой тип.</param>
        /// <param name="destinationType">Тип, в который необходимо выполнить
        /// преобразование.</param>
        /// <returns>Объект destinationType, представляющий преобразованное 
        /// значение.</returns>
        public override object ConvertTo(
            ITypeDescriptorContext context, 
            CultureInfo culture, 
            object value, 
            Type destinationType)
        {
            // value must be a RepositoryLocation or null. A null value still gives an empty string
            // or an empty builder.
            var val = (RepositoryLocation) value;
            if (destinationType == typeof(string))
            {
                if (val == null)
                    return string.Empty;
                else
                    return val.ToString();
            }
            else if (destinationType == typeof(RepositoryLocationBuilder))
            {
                if (val == null)
                    return new RepositoryLocationBuilder();
                else
                    return new RepositoryLocationBuilder(val);
            }
            // Other target types go to the base converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
