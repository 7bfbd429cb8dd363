/*
 * Validates an event log node request, which has no Options rule: the parent node object must
 * exist with a positive id and a defined type, and FilterOptions must be a defined enum value.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    public class EventLogNodeRequestValidator : AbstractValidator<Welletec.Polynom.Web.Api.Models.Tree.EventLogNodeRequest>
    {
        public EventLogNodeRequestValidator()
        {
            RuleFor(x => x.ParentNodeObject).NotEmpty();
            // The When guard means a null parent node object yields only the NotEmpty error above,
            // and its id is not read.
            RuleFor(x => x.ParentNodeObject.ObjectId).NotEmpty().GreaterThan(0).When(x => x.ParentNodeObject != null);
            RuleFor(x => x.ParentNodeObject.TypeId).NotNull().IsInEnum().When(x => x.ParentNodeObject != null);

            RuleFor(x => x.FilterString);
            RuleFor(x => x.FilterOptions).NotNull().IsInEnum();

            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }
    }
}
