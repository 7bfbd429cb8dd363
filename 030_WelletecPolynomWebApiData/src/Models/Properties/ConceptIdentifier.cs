namespace Welletec.Polynom.Web.Api.Data.Models.Properties;

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

/// <inheritdoc cref="IConceptIdentifier" path="summary"/>
public class ConceptIdentifier : IConceptIdentifier
{
    /// <inheritdoc cref="IConceptIdentifier.Identifier"/>
    public Optional<IIdentifiableObject> Identifier { get; set; }

    /// <inheritdoc cref="IConceptIdentifier.AbsoluteCode"/>
    public Optional<string> AbsoluteCode { get; set; }
}
