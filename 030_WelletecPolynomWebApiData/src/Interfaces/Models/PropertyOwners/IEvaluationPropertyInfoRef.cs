/*
 * Describes how a property is evaluated: an evaluation mode, two formula references from different
 * origins, whether the stored property value is used, and an evaluation error message.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

[JsonDerivedType(typeof(EvaluationPropertyInfoRef))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface IEvaluationPropertyInfoRef : IAccessControlObject
{
    EvaluationMode EvaluationMode { get; set; }
    /// <summary>
    /// Формула взятая из FMLA_property_evaluation_info
    /// </summary>
    INamedObject? Formula { get; set; }
    /// <summary>
    /// Формула назначенная в контракте
    /// </summary>
    INamedObject? AppointedFormula { get; set; }
    bool UsePropertyValue { get; set; }
    /// <summary>
    /// Nullable, so having no error is expressed by null rather than by an empty string.
    /// </summary>
    string? EvaluationErrorMessage { get; set; }
}
