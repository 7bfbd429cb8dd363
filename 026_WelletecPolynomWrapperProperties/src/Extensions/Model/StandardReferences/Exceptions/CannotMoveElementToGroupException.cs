/*
 * Message-only WrappersException subtype, so a failed move of an element into a group can be
 * caught on its own.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.Exceptions
{
    public class CannotMoveElementToGroupException : WrappersException
    {
        public CannotMoveElementToGroupException(string message) : base(message)
        {
        }
    }
}
