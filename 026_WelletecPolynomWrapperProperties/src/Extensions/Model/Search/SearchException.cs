/*
 * Search-package exception that passes a message and format arguments straight to
 * WrappersException.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    public class SearchException : WrappersException
    {
        public SearchException(string message, params object[] args)
            : base(message, args)
        {
        }
    }
}
