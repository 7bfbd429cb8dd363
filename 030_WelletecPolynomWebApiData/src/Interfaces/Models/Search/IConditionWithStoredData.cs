using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.ConditionWithStoredData))]
public interface IConditionWithStoredData
{
    ISearchCondition SearchCondition { get; set; }
    IPropertyValue StoredValue { get; set; }
    int SelectedOperation { get; set; }
    int SelectedOptions { get; set; }
}
