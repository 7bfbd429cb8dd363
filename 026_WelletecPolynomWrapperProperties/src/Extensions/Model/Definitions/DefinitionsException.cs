/*
 * Exception for definitions errors that hands its message and format arguments on to
 * WrappersException.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions
{
    public class DefinitionsException : WrappersException
    {
        public DefinitionsException(string message, params object[] args)
            : base(message, args)
        {
        }
    }
}
