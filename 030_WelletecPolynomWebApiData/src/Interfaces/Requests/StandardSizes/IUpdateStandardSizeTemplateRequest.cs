using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Requests.StandardSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.StandardSizes;

/// <summary>
/// Deserialises as UpdateStandardSizeTemplateRequest. Its shape matches
/// ICreateStandardsizeTemplateRequest, so keep the two in step; an empty template list falls back
/// to the behaviour described in the template comment.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(UpdateStandardSizeTemplateRequest))]
public interface IUpdateStandardSizeTemplateRequest : IWebApiRequest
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
