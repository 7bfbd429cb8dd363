/*
 * Tags PropertyDefinition as a double-valued definition and adds an optional link to a measure
 * entity.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;

public class DoublePropertyDefinition : PropertyDefinition, IDoublePropertyDefinition
{
    /// <summary>
    /// Nullable, so a double definition may have no measure entity attached.
    /// </summary>
    public IIdentifiableObject? MeasureEntity { get; set; }
}
