using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions
{
    /// <summary>
    /// Класс описывает исключение, связанное с определениями свойств
    /// </summary>
    public class PropertyDefinitionsException : WrappersException
    {
        /// <summary>
        /// Создает экземпляр исключения, связанного с определениями свойств
        /// </summary>
        /// <param name="message">Сообщение</param>
        /// <param name="args">Параметры сообщения</param>
        public PropertyDefinitionsException(string message, params object[] args) : base(message, args)
        {
        }
    }
}
