/*
 * An exception subtype of ComparingConditionDefinitionException that only forwards its message to
 * the base constructor.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.Exceptions
{
    public class CannotCreateConditionObjectHasNoPropertyValueException : ComparingConditionDefinitionException
    {
        public CannotCreateConditionObjectHasNoPropertyValueException(string message)
            : base(message)
        {
        }
    }
}
