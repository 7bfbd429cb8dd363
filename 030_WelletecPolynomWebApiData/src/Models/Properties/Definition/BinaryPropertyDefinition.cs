using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;

/// <inheritdoc cref="IBinaryPropertyDefinition" />
public class BinaryPropertyDefinition : PropertyDefinition, IBinaryPropertyDefinition
{
}
