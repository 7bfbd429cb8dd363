using Welletec.Polynom.Common.Internator;

namespace Welletec.Polynom.Engine.Core.Entity.Tools
{
    /// <summary>
    /// Вспомогательные методы обработки строк.
    /// </summary>
    public static class StringTools
    {
        /// <summary>
        /// Создает ссылку на строку в <see cref="StringInternator"/>.
        /// </summary>
        /// <param name="value">Строка.</param>
        /// <returns><b>null</b> или ссылка на строку.</returns>
        public static string Intern(object value)
        {
            // Non-string values, including null, give null instead of being converted to text.
            if (!(value is string str))
            {
                return null;
            }

            // Equal strings come back as one shared instance held by the internator.
            return StringInternator.Instance.Add(str);
        }

    }
}
