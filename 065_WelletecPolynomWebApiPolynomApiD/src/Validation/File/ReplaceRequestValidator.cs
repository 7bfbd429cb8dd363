/*
 * Validates a file replace request by requiring a positive FileId; the request's TemporaryFileName
 * is accepted as sent.
 */
using Welletec.Polynom.Web.Api.Models.File;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.File;

public class ReplaceRequestValidator : AbstractValidator<ReplaceRequest>
{
  public string TemporaryFileName { get; set; } = string.Empty;

  public ReplaceRequestValidator()
  {
    RuleFor(x => x.FileId).NotEmpty().GreaterThan(default(int));
    RuleFor(x => x.TemporaryFileName);
  }
}
