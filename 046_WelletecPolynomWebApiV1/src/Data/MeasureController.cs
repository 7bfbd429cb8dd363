/*
 * Returns the units of measure as one string to any caller, anonymous ones included, by opening an
 * anonymous API for the storage named in the request and reading its measure repository.
 */
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Common;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Measure;

namespace Welletec.Polynom.Web.Api.V1.Data;

[Authorize]
[ApiVersion("1")]
public class MeasureController : WebApiControllerBase
{
  public MeasureController(IPolynomAuthorizationService polynomAuthorizationService, IServiceProvider services)
    :base(polynomAuthorizationService, services)
  {
  }

  /// <summary>
  /// Получить все ед. измерения.
  /// </summary>
  [HttpPost(nameof(GetAll))]
  [AllowAnonymous]
  public async Task<ActionResult<string>> GetAll(IGetAllMeasureRequest request, CancellationToken cancellationToken = default)
  {
    // AllowAnonymous lifts the class-level Authorize, so there may be no signed-in user; the API
    // is therefore opened through the authorization service's anonymous path, keyed by
    // StorageName, instead of base.GetApi.
    var api = await PolynomAuthorizationService.GetAnonymousApi(request.StorageName, cancellationToken);
    string units = await api.GetMeasureRepository().GetAllAsync(cancellationToken);
    // Content writes the string unchanged as the body rather than serializing it again.
    return Content(units);
  }
}
