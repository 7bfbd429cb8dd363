/*
 * Validates an element links request: ElementId must be above zero, Options and FilterOptions must
 * be defined enum values, and FilterString, PageNumber and PageSize carry no checks.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    public class ElementLinksRequestValidator : AbstractValidator<Welletec.Polynom.Web.Api.Models.Tree.ElementLinksRequest>
    {
        public ElementLinksRequestValidator()
        {
            RuleFor(x => x.ElementId).NotEmpty().GreaterThan(0);
            RuleFor(x => x.Options).NotNull().IsInEnum();
            RuleFor(x => x.FilterString);
            RuleFor(x => x.FilterOptions).NotNull().IsInEnum();

            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }
    }
}
