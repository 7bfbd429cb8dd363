using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Base;

// The request models of the base request interfaces.

public class AblePropertyValuesRequest : WebApiRequest, IAblePropertyValuesRequest
{
    public Optional<List<IDoublePropertyValueRequest>> DoubleProperties { get; set; }
    public Optional<List<IStringPropertyValueRequest>> StringProperties { get; set; }
    public Optional<List<IBooleanPropertyValueRequest>> BooleanProperties { get; set; }
    public Optional<List<IColorPropertyValueRequest>> ColorProperties { get; set; }
    public Optional<List<IOpticPropertyValueRequest>> OpticProperties { get; set; }
    public Optional<List<IDateTimePropertyValueRequest>> DateTimeProperties { get; set; }
    public Optional<List<IImagePropertyValueRequest>> ImageProperties { get; set; }
    public Optional<List<IRtfPropertyValueRequest>> RtfProperties { get; set; }
    public Optional<List<IEnumPropertyValueRequest>> EnumProperties { get; set; }
    public Optional<List<ISetPropertyValueRequest>> SetProperties { get; set; }
    public Optional<List<IIntegerPropertyValueRequest>> IntegerProperties { get; set; }
    public Optional<List<IBinaryPropertyValueRequest>> BinaryProperties { get; set; }
    public Optional<List<IGuidPropertyValueRequest>> GuidProperties { get; set; }
    public Optional<List<IEnumBoolPropertyValueRequest>> EnumBoolProperties { get; set; }
    public Optional<List<IEnumDoublePropertyValueRequest>> EnumDoubleProperties { get; set; }
    public Optional<List<IEnumIntPropertyValueRequest>> EnumIntProperties { get; set; }
    public Optional<List<IEnumStringPropertyValueRequest>> EnumStringProperties { get; set; }
    public Optional<List<ITablePropertyValueRequest>> TableProperties { get; set; }
}

public class AddManyToRequest : WebApiRequest, IAddManyToRequest
{
    public IIdentifiableObject Owner { get; set; }
    public List<IIdentifiableObject> Items { get; set; } = new();
}

public class AddToRequest : WebApiRequest, IAddToRequest
{
    public IIdentifiableObject Owner { get; set; }
    public IIdentifiableObject Item { get; set; }
}

public class DeleteManyRequest : WebApiRequest, IDeleteManyRequest
{
    public List<IIdentifiableObject> Identifiers { get; set; } = new();
}

public class GetByAbsoluteCodeRequest : WebApiRequest, IGetByAbsoluteCodeRequest
{
    public string AbsoluteCode { get; set; }
}

public class GetByCodeRequest : WebApiRequest, IGetByCodeRequest
{
    public string Code { get; set; }
}

public class GetByNameRequest : WebApiRequest, IGetByNameRequest
{
    public string Name { get; set; }
    public bool UseStrictMatchSearch { get; set; }
}

public class GetByUidRequest : WebApiRequest, IGetByUidRequest
{
    public string Id { get; set; }
}

public class RemoveManyRequest : WebApiRequest, IRemoveManyRequest
{
    public List<IIdentifiableObject> Identifiers { get; set; } = new();
}

public class MoveToRequest : WebApiRequest, IMoveToRequest
{
    public IIdentifiableObject Owner { get; set; }
    public IIdentifiableObject Item { get; set; }
}

public class PaginatedRequest : WebApiRequest, IPaginatedRequest
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
