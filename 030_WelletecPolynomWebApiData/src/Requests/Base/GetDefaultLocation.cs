using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Base;

public class GetDefaultLocation : IdentifiableObject, IGetDefaultLocation
{
}
