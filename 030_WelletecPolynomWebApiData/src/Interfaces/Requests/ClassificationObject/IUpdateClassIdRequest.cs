using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ClassificationObject;

/// <summary>
/// Sets a new classification id on the object being updated. ChangeIdsForExistingObjects also
/// overwrites the Ids of existing objects whose Uid matches.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.ClassificationObject.UpdateClassIdRequest))]
public interface IUpdateClassIdRequest : IUpdateRequest
{
    /// <summary>
    /// Новый классификационный идентификатор.
    /// </summary>
    string ClassId { get; set; }

    /// <summary>
    /// Перезаписать Id существующих в Polynom объектов с совпадающими Uid.
    /// </summary>
    bool ChangeIdsForExistingObjects { get; set; }
}
