using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;

public class CoreProperty : IdentifiableObject, ICoreProperty
{
    public string AbsoluteCode { get; set; }
    public string Name { get; set; }
}
