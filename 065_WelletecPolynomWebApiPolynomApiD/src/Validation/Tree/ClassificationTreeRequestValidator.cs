/*
 * Validates a classification tree request: Options and FilterOptions must be defined values of
 * their enums, while FilterString is declared without checks and accepts any value.
 */
using Welletec.Polynom.Web.Api.Models.Tree;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree;

public class ClassificationTreeRequestValidator : AbstractValidator<ClassificationTreeRequest>
{
    public ClassificationTreeRequestValidator()
    {
        RuleFor(x => x.Options).NotNull().IsInEnum();
       
        RuleFor(x => x.FilterString);
        RuleFor(x => x.FilterOptions).NotNull().IsInEnum();
    }
}
