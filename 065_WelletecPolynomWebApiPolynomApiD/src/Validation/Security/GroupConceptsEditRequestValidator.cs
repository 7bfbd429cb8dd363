/*
 * Requires a group identifier with a positive ObjectId and a defined enum TypeId, and a positive
 * ConceptId.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Security;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Security;

public class GroupConceptsEditRequestValidator : AbstractValidator<GroupConceptsEditRequest>
{
    public GroupConceptsEditRequestValidator()
    {
        // A missing identifier stops the checks before its members are read.
        ClassLevelCascadeMode = CascadeMode.Stop;
        RuleFor(x => x.GroupIdentifier).NotEmpty();
        RuleFor(x => x.GroupIdentifier.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.GroupIdentifier.TypeId).NotNull().IsInEnum();
        // Because ConceptId comes last under the stop mode, it is checked only once every group
        // rule has passed.
        RuleFor(x => x.ConceptId).NotEmpty().GreaterThan(0);
    }
}
