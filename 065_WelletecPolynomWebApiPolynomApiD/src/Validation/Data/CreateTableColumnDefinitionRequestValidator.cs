/*
 * Requires a StructureItem and a TableColumnDefinition to be present. Each must have a positive
 * ObjectId and a TypeId that IsInEnum accepts as a defined member.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Table;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Data;

public class CreateTableColumnDefinitionRequestValidator : AbstractValidator<CreateTableColumnDefinitionRequest>
{
    public CreateTableColumnDefinitionRequestValidator()
    {
        RuleFor(x => x.StructureItem).NotEmpty();

        // The When guard means a null StructureItem is reported only by NotEmpty above, instead of
        // failing inside the property selector.
        RuleFor(x => x.StructureItem.ObjectId).NotEmpty().GreaterThan(0).When(x => x.StructureItem != null);
        RuleFor(x => x.StructureItem.TypeId).IsInEnum().When(x => x.StructureItem != null);

        RuleFor(x => x.TableColumnDefinition).NotEmpty();

        RuleFor(x => x.TableColumnDefinition.ObjectId).NotEmpty().GreaterThan(0).When(x => x.TableColumnDefinition != null);
        RuleFor(x => x.TableColumnDefinition.TypeId).IsInEnum().When(x => x.TableColumnDefinition != null);
    }
}
