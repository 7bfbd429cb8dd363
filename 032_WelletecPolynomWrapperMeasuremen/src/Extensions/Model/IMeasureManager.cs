/*
 * Model object whose Data is narrowed to measure manager data.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model
{
  public interface IMeasureManager : IModelObject
  {
    new IMeasureManagerData Data { get; }
  }
}
