/*
 * An exception whose message is built by string.Format, which fills the name into the template's
 * placeholder.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search.Exceptions
{
    public class IncorrectAddingPropertyTypeException : ComparingConditionDefinitionException
    {
        public IncorrectAddingPropertyTypeException(string message, string name)
            : base(string.Format(message, name))
        {
        }
    }
}
