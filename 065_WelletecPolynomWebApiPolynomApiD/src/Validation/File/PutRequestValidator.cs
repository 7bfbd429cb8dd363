/*
 * Validates a file put request by requiring a positive FileId; FileName is accepted as sent.
 */
using Welletec.Polynom.Web.Api.Models.File;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.File;

public class PutRequestValidator : AbstractValidator<PutRequest>
{
    public PutRequestValidator()
    {
        RuleFor(x => x.FileId).NotEmpty().GreaterThan(default(int));
        RuleFor(x => x.FileName);
    }
}
