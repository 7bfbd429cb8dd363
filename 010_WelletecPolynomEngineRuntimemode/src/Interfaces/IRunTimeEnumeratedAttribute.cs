namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  /// <summary>
  /// A class attribute whose type is an enumeration; its values are carried as int.
  /// </summary>
  public interface IRunTimeEnumeratedAttribute : IRunTimeClassifierAttribute
  {
  }
}
