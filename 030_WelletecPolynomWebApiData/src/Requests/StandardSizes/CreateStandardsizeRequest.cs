using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.StandardSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.StandardSizes;

/// <summary>
/// Данные для создания типоразмера
/// </summary>
public class CreateStandardsizeRequest : WebApiRequest, ICreateStandardsizeRequest
{
    /// <summary>
    /// Идетификатор ассортимента, идентификатор справочника типоразмеров в котором создается типоразмер
    /// </summary>
    public IIdentifiableObject Assortment { get; set; }
    
    /// <summary>
    /// Значения свойств типоразмера
    /// </summary>
    public ICreateElementWithValuesRequest StandartsizeValue { get; set; }
}
