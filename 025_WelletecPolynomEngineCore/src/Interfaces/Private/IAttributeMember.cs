/*
 * Member holding one untyped attribute value that can be read and written.
 */
namespace Welletec.Polynom.Engine.Core.Interfaces.Private
{
  public interface IAttributeMember : ICoreObjectMember
  {
    object Value { get; set; }
  }
}
