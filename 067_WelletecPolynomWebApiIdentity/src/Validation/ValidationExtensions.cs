using FluentValidation;

namespace Welletec.Polynom.Web.Api.Identity.Validation;

public static class ValidationExtensions
{
    /// <summary>
    /// Validates the instance; when it fails, throws <see cref="ArgumentException"/> with the
    /// validator's messages.
    /// </summary>
    public static void ValidateAndThrowArgumentException<T>(this IValidator<T> validator, T instance)
    {
        var result = validator.Validate(instance);
        if (!result.IsValid)
        {
            throw new ArgumentException(string.Join(Environment.NewLine, result.Errors.Select(e => e.ErrorMessage)));
        }
    }
}
