/*
 * Both IPropDefCatalog and IPropDefGroup extend this, so catalogs and groups each expose child
 * property definition groups.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions
{
  public interface IPropDefGroupOwner : IBaseGroupOwner
  {
    Common.Extensions.Model.IModelCollection<IPropDefGroup> PropDefGroups { get; }
  }
}
