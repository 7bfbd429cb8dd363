namespace Welletec.Polynom.Web.Api.Data.Models.Properties;

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

/// <inheritdoc cref="IConceptPropertySource"/>
public class ConceptPropertySource : ContractPropertySource, IConceptPropertySource
{
    /// <inheritdoc />
    public bool IsInherited { get; set; }

    /// <inheritdoc />
    public INamedObject? Concept { get; set; }
}
