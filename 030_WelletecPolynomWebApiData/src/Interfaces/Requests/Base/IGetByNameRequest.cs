using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Base.GetByNameRequest))]
public interface IGetByNameRequest : IWebApiRequest
{
    /// <summary>
    /// Search text. With UseStrictMatchSearch set, every word must appear in the name; otherwise
    /// any one word is enough.
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// признак того должны ли в свойстве "Наименование" запрошенных сущностей присутствовать все указанные в запросе слова (true)
    /// или только одно (false)
    /// </summary>
    bool UseStrictMatchSearch { get; set; }
}
