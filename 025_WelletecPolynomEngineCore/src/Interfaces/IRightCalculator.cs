/*
 * Computes a right for one core object; the nullable Right return type allows an implementation to
 * give no value.
 */
using Welletec.Polynom.Engine.Concurrency.Package;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface IRightCalculator
  {
    Right? CalculateRight(ICoreObject coreObject);
  }
}
