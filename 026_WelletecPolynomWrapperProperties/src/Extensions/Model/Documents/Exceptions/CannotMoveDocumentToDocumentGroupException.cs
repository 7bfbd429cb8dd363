/*
 * Exception type carrying only a message, derived from WrappersException so callers catching that
 * base type also receive it.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.Exceptions
{
    public class CannotMoveDocumentToDocumentGroupException : WrappersException
    {
        public CannotMoveDocumentToDocumentGroupException(string message) : base(message)
        {
        }
    }
}
