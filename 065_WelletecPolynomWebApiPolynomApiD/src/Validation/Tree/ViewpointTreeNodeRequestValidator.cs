/*
 * Checks a request for a node of the viewpoint tree. NodeObject must be present, with a positive
 * ObjectId and a defined TypeId.
 */
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Валидатор, используемый при получении узла дерева точки зрения
    /// </summary>
    public class ViewpointTreeNodeRequestValidator : AbstractValidator<ViewpointTreeNodeRequest>
    {
        /// <summary>
        /// Создает экземпляр <see cref="ViewpointTreeNodeRequestValidator"/>
        /// </summary>
        public ViewpointTreeNodeRequestValidator()
        {
            RuleFor(x => x.NodeObject)
                .NotEmpty();

            // The When condition limits the id and type checks to requests that include a
            // NodeObject. A null NodeObject is therefore reported only by the rule above.
            RuleFor(x => x.NodeObject.ObjectId)
                .NotEmpty()
                .GreaterThan(0)
                .When(x => x.NodeObject != null);

            RuleFor(x => x.NodeObject.TypeId)
                .NotNull()
                .IsInEnum()
                .When(x => x.NodeObject != null);

            // FilterString, PageNumber and PageSize are declared without validators, so any value,
            // including null or zero, passes.
            RuleFor(x => x.FilterString);

            RuleFor(x => x.PageNumber);

            RuleFor(x => x.PageSize);
        }
    }
}
