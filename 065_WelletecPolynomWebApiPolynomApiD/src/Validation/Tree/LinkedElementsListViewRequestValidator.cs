/*
 * Accepts a linked-elements list view request only when ElementId is 1 or more. Filter text and
 * paging values carry no conditions, so zero or negative page numbers pass.
 */
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    public class LinkedElementsListViewRequestValidator : AbstractValidator<LinkedElementsListViewRequest>
    {
        public LinkedElementsListViewRequestValidator()
        {
            RuleFor(x => x.ElementId).NotEmpty().GreaterThan(0);
            RuleFor(x => x.FilterString);
            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }
    }
}
