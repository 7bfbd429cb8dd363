namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  /// <summary>
  /// A runtime interface; the classes realizing it are its Implementors (IRunTimeClassifier).
  /// </summary>
  public interface IRunTimeInterface : IRunTimeClassifier
  {
  }
}
