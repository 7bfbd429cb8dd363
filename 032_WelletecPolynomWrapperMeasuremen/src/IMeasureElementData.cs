/*
 * Data-layer base for measure entities and units: name data plus a code.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Measurements
{
  public interface IMeasureElementData : IAbleToHaveNameData
  {
    string Code { get; set; }
  }
}
