using Welletec.Polynom.Web.Api.Data.Requests.Security;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Security;

/// <summary>
/// Rejects security edits unless both the access subject and the structure item have a positive id
/// and a defined type.
/// </summary>
public class SecurityEditRequestValidator : AbstractValidator<AddRightRequest>
{
    public SecurityEditRequestValidator()
    {
        // A missing identifier stops the checks before its members are read.
        ClassLevelCascadeMode = CascadeMode.Stop;
        RuleFor(x => x.AccessSubject).NotEmpty();
        RuleFor(x => x.AccessSubject.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.AccessSubject.TypeId).NotNull().IsInEnum();
        RuleFor(x => x.StructureItem).NotEmpty();
        RuleFor(x => x.StructureItem.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.StructureItem.TypeId).NotNull().IsInEnum();
    }
}

/// <summary>
/// The same rules for a right's removal, which 030 asks with a request class of its own.
/// </summary>
public class RemoveRightRequestValidator : AbstractValidator<RemoveRightRequest>
{
    public RemoveRightRequestValidator()
    {
        ClassLevelCascadeMode = CascadeMode.Stop;
        RuleFor(x => x.AccessSubject).NotEmpty();
        RuleFor(x => x.AccessSubject.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.AccessSubject.TypeId).NotNull().IsInEnum();
        RuleFor(x => x.StructureItem).NotEmpty();
        RuleFor(x => x.StructureItem.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.StructureItem.TypeId).NotNull().IsInEnum();
    }
}
