using Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AllPartSizes;

/// <summary>
/// Запрос на создание QS-элемента завода.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.AllPartSizes.CreateFactoryElementRequest))]
public interface ICreateFactoryElementRequest
{
    /// <summary>
    /// Идентификатор группы элементов.
    /// </summary>
    IIdentifiableObject ElementGroup { get; set; }

    /// <summary>
    /// Ряды.
    /// </summary>
    List<IElementFactorySelectedRow> Rows { get; set; }
}
