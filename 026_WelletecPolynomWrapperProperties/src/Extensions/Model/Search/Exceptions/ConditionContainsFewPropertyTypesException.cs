/*
 * An exception subtype of ComparingConditionDefinitionException whose constructor just forwards
 * the given message to the base.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.Exceptions
{
    public class ConditionContainsFewPropertyTypesException : ComparingConditionDefinitionException
    {
        public ConditionContainsFewPropertyTypesException(string message)
            : base(message)
        {
        }
    }
}
