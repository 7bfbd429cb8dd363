using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Exceptions
{
    /// <summary>
    /// Исключение, выбрасываемое при попытке создания мультикаталогизированного документа.
    /// </summary>
    public class CannotCreateMultiCatalogItemException : WrappersException
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        public CannotCreateMultiCatalogItemException(string message) : base(message)
        {
        }
    }
}
