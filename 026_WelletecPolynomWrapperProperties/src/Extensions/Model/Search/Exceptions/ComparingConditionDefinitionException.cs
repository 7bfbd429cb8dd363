/*
 * The base exception for condition-definition errors; it derives from WrappersException and passes
 * the message straight to it.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.Exceptions
{
    public class ComparingConditionDefinitionException : WrappersException
    {
        public ComparingConditionDefinitionException(string message)
            : base(message)
        {
        }
    }
}
