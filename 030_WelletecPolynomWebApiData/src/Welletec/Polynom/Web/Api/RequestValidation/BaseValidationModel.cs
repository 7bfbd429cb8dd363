/*
 * Validate casts validator to FluentValidation's IValidator and runs it on the model in a fresh
 * context; other objects throw InvalidCastException.
 */
using Welletec.Polynom.Web.Api.Data.Validation;
using FluentValidation;
using FluentValidation.Results;

namespace Welletec.Polynom.Web.Api.RequestValidation;

public abstract class BaseValidationModel : IBaseValidationModel
{
    public ValidationResult Validate(object validator, IBaseValidationModel modelObj)
    {
        return ((IValidator)(validator)).Validate(new ValidationContext<object>(modelObj));
    }
}
