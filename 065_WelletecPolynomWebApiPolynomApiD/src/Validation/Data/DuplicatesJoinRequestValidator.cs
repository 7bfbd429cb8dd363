/*
 * Checks that a JoinDuplicatesRequest supplies all six collections. NotNull rejects only missing
 * ones, so empty collections pass, and their contents are not checked here.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Requests.Data;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Data;

public class DuplicatesJoinRequestValidator : AbstractValidator<JoinDuplicatesRequest>
{
    public DuplicatesJoinRequestValidator()
    {
        RuleFor(x => x.Documents).NotNull();
        RuleFor(x => x.Elements).NotNull();
        RuleFor(x => x.Links).NotNull();
        RuleFor(x => x.Properties).NotNull();
        RuleFor(x => x.Values).NotNull();

        RuleFor(x => x.ViewPoints).NotNull();
    }
}
