/*
 * Data-layer entity: holds the basic unit's data and a collection of all its units' data.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Measurements
{
  public interface IMeasureEntityData : IMeasureElementData
  {
    IMeasureUnitData BasicUnit { get; set; }

    ICoreObjectWrapperCollection<IMeasureUnitData> AllUnits { get; }
  }
}
