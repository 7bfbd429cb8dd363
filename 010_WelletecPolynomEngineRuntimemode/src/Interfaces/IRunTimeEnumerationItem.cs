/*
 * An enumeration item is a named element carrying an integer Value.
 */
namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public interface IRunTimeEnumerationItem : IRunTimeElement
  {
    int Value { get; }
  }
}
