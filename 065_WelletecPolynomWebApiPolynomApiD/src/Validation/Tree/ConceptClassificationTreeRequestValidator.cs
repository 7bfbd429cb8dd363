/*
 * Validates a concept classification tree request with FluentValidation: Options and FilterOptions
 * must be defined enum values, while FilterString, PageNumber and PageSize are registered with no
 * checks and never cause a failure.
 */
#nullable enable

using Welletec.Polynom.Web.Api.Data.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    public class ConceptClassificationTreeRequestValidator : AbstractValidator<Welletec.Polynom.Web.Api.Models.Tree.ConceptClassificationTreeRequest>
    {
        public ConceptClassificationTreeRequestValidator()
        {
            RuleFor(x => x.Options).NotNull().IsInEnum();
            RuleFor(x => x.FilterString);
            RuleFor(x => x.FilterOptions).NotNull().IsInEnum();

            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }

    }
}
