/*
 * Adds to an attribute a reference to a run-time classifier, exposed as Classifier.
 */
namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public interface IRunTimeClassifierAttribute : IRunTimeAttribute
  {
    IRunTimeClassifier Classifier { get; }
  }
}
