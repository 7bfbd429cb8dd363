using Welletec.Polynom.Web.Api.Models.RestrictedLists;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.RestrictedLists;

public class RestrictedListUpdateRequestValidator : AbstractValidator<RestrictedListUpdateRequest>
{
    public RestrictedListUpdateRequestValidator()
    {
        RuleFor(x => x.ObjectId).NotEmpty().GreaterThan(0);
        // Name, Description, Code and IsMandatory have no validators and accept any value.
        RuleFor(x => x.Name);
        RuleFor(x => x.Description);
        RuleFor(x => x.Code);
        RuleFor(x => x.IsMandatory);
    }
}
