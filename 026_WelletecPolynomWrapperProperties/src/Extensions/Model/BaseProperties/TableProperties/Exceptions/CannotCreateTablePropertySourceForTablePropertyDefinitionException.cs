/*
 * Exception derived from WrappersException whose single constructor forwards a message to the base
 * and which adds no state or behaviour.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.Exceptions
{
  /// <summary>
  /// Ошибка, возникающая при попытке создания TablePropertySource
  /// </summary>
  public class CannotCreateTablePropertySourceForTablePropertyDefinitionException : WrappersException
  {
    public CannotCreateTablePropertySourceForTablePropertyDefinitionException(string message) : base(message) { }
  }
}
