/*
 * Passes a Viewpoint to the LocationableObjectInfo base as all ten constructor arguments. Every
 * role the base asks for is then served by the same viewpoint instance.
 */
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

public class ViewpointLocationableObjectInfo : LocationableObjectInfo
{
  /// <summary>
  /// Viewpoint.LocationableObjectInfo creates a new instance on every read. This class declares no
  /// fields of its own.
  /// </summary>
  public ViewpointLocationableObjectInfo(Viewpoint viewpoint) 
    : base(viewpoint, viewpoint, viewpoint, viewpoint, viewpoint, viewpoint, viewpoint, viewpoint, viewpoint, viewpoint)
  {
  }
}
