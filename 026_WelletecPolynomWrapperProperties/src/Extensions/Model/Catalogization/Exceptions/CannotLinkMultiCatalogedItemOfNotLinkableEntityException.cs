using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Exceptions
{
    /// <summary>
    /// Исключение, выбрасываемое при попытке связывания мультикаталогизированного документа с документом,
    /// который не может быть связан.
    /// </summary>
    public class CannotLinkMultiCatalogedItemOfNotLinkableEntityException : WrappersException
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        public CannotLinkMultiCatalogedItemOfNotLinkableEntityException(string message) : base(message)
        {
        }
    }
}
