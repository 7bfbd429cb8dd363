using FluentValidation.Results;

namespace Welletec.Polynom.Web.Api.Data.Validation;

/// <summary>
/// A model that validates itself with a FluentValidation validator.
/// </summary>
public interface IBaseValidationModel
{
    ValidationResult Validate(object validator, IBaseValidationModel modelObj);
}
