using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.StandardSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.StandardSizes;

/// <summary>
/// Описывает модель запроса обновления шаблона обозначения типоразмера
/// </summary>
public class UpdateStandardSizeTemplateRequest : WebApiRequest, IUpdateStandardSizeTemplateRequest
{
    /// <summary>
    /// Идентификатор ассортимента
    /// </summary>
    public IIdentifiableObject Assortment { get; set; }

    /// <summary>
    /// Шаблон обозначения типоразмера
    /// </summary>
    public List<IStandardsizeTemplateProperties> StandardsizeDesignationTemplate { get; set; } = new ();

    /// <summary>
    /// Удалять лидирующий префикс, если текущий префикс не является префиксом шаблона
    /// </summary>
    public bool RemoveLeadingPrefix { get; set; }
}
