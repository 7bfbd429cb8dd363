using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Classification;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Classification.StandardsizeDesignationTemplate))]
public interface IStandardsizeDesignationTemplate : IClassifiableObject
{
    List<IStandardsizeTemplateProperties> Properties { get; set; }
}
