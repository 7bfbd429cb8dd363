/*
 * Names the query, scope and paging properties but attaches no validators to them, so any request
 * passes.
 */
using Welletec.Polynom.Web.Api.Models.Search;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Search;

public class QueryRequestValidator : AbstractValidator<QueryRequest>
{
    public QueryRequestValidator()
    {
        RuleFor(x => x.Query);
        RuleFor(x => x.Scopes);
        RuleFor(x => x.PageNumber);
        RuleFor(x => x.PageSize);
    }
}
