using Welletec.Polynom.Web.Api.Models.Security;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Security;

/// <summary>
/// Rejects security edits unless both the access subject and the structure item have a positive id
/// and a defined type.
/// </summary>
public class SecurityEditRequestValidator : AbstractValidator<SecurityEditRequest>
{
    public SecurityEditRequestValidator()
    {
        RuleFor(x => x.AccessSubject).NotEmpty();
        RuleFor(x => x.AccessSubject.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.AccessSubject.TypeId).NotNull().IsInEnum();
        RuleFor(x => x.StructureItem).NotEmpty();
        RuleFor(x => x.StructureItem.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.StructureItem.TypeId).NotNull().IsInEnum();
    }
}
