using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Table;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Data;

/// <summary>
/// Both identifiers must be present with a positive id; their type ids must be defined enum
/// members.
/// </summary>
public class CreateTableColumnDefinitionRequestValidator : AbstractValidator<CreateTableColumnDefinitionRequest>
{
    public CreateTableColumnDefinitionRequestValidator()
    {
        RuleFor(x => x.StructureItemIdentifier).NotEmpty();

        RuleFor(x => x.StructureItemIdentifier.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.StructureItemIdentifier.TypeId).IsInEnum();

        RuleFor(x => x.PropertyQualifierIdentifier).NotEmpty();

        RuleFor(x => x.PropertyQualifierIdentifier.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.PropertyQualifierIdentifier.TypeId).IsInEnum();
    }
}
