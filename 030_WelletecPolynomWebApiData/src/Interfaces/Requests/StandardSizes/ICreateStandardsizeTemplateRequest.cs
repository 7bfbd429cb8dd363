using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Requests.StandardSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.StandardSizes;

/// <summary>
/// Deserialises as CreateStandardsizeTemplateRequest. Its shape matches
/// IUpdateStandardSizeTemplateRequest, so a field changed here likely needs the same change there.
/// An empty template list is a meaningful value, as the template comment describes.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(CreateStandardsizeTemplateRequest))]
public interface ICreateStandardsizeTemplateRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор сортамента
    /// </summary>
    IIdentifiableObject? Assortment { get; set; }

    /// <summary>
    /// Шаблон формирования обозначения сортамента.
    /// Если пуст, то действуют указания по формированию из классификации,
    /// либо - если таковые остутствуют - полная длина идентифицирующих свойств.
    /// </summary>
    List<IStandardsizeTemplateProperties> StandardsizeDesignationTemplate { get; set; }

    /// <summary>
    /// Признак необходимости удаления "ведущих" префиксов - предполагается,
    /// что они указываются в шаблоне по отдельности.
    /// </summary>
    bool RemoveLeadingPrefix { get; set; }
}
