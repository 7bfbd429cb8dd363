namespace Welletec.Polynom.Web.Api.Data.Models.Properties;

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

/// <inheritdoc cref="IAppointedConcept"/>
public class AppointedConcept : IdentifiableObject, IAppointedConcept
{
    /// <inheritdoc />
    public int Position { get; set; }

    /// <inheritdoc />
    public bool? IsMandatory { get; set; }

    /// <inheritdoc />
    public bool? IsInheritable { get; set; }

    /// <inheritdoc />
    public bool? IsDisabled { get; set; }

    /// <inheritdoc />
    public bool? IsPredefined { get; set; }

    /// <inheritdoc />
    public bool IsInherited { get; set; }

    /// <inheritdoc />
    public bool IsSystemObject { get; set; }

    /// <inheritdoc />
    public INamedObject? Concept { get; set; }

    /// <inheritdoc />
    public INamedObject? ConceptAppointer { get; set; }

    /// <inheritdoc />
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }
}
