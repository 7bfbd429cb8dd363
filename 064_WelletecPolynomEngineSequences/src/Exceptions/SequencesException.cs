/*
 * Base type for errors raised by the sequence code; it derives from the ORM exception, and its
 * protected constructor means only subclasses supply the message.
 */
using Welletec.Polynom.Engine.Orm.Exceptions;

namespace Welletec.Polynom.Engine.Sequences.Exceptions
{
    /// <summary>
    /// Ошибка работы с последовательностями.
    /// </summary>
    public class SequencesException : OrmException
    {
        protected SequencesException(string message) : base(message)
        {
        }
    }
}
