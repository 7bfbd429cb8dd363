using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Exceptions
{
    /// <summary>
    /// Исключение, конструированное в момент обнаружения циклической связанной структуры источников характеристик.
    /// </summary>
    public class DiscoveredCyclicLinkedPropertySourceStructureException : WrappersException
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">Сообщение, ассоциированное с исключением.</param>
        public DiscoveredCyclicLinkedPropertySourceStructureException(string message) : base(message)
        {
        }
    }
}
