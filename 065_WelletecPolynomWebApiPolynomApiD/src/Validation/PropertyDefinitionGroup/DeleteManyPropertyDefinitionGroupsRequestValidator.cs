/*
 * Validates a bulk delete request: the list of group ids must be present and non-empty, and every
 * id in it must be positive.
 */
using Welletec.Polynom.Web.Api.Models.PropertyDefinitionGroup;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyDefinitionGroup;

/// <summary>
/// Валидатор запроса <see cref="DeleteManyPropertyDefinitionGroupsRequest"/>.
/// </summary>
public class DeleteManyPropertyDefinitionGroupsRequestValidator : AbstractValidator<DeleteManyPropertyDefinitionGroupsRequest>
{
    /// <summary>
    /// Конструктор <see cref="DeleteManyPropertyDefinitionGroupsRequestValidator"/>.
    /// </summary>
    public DeleteManyPropertyDefinitionGroupsRequestValidator()
    {
        RuleFor(x => x.GroupIds)
            .NotEmpty();

        // Each element is checked on its own; for ids [5, 0, -1], 0 fails both rules and -1 fails
        // only GreaterThan.
        RuleForEach(x => x.GroupIds)
            .NotEmpty()
            .GreaterThan(0);
    }
}
