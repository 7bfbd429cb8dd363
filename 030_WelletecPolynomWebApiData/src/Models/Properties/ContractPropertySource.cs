using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties;

/// <inheritdoc cref="IContractPropertySource"/>
public class ContractPropertySource : IdentifiableObject, IContractPropertySource
{
    /// <inheritdoc cref="IContractPropertySource.Id"/>
    public new string Id { get; set; } = string.Empty;

    /// <inheritdoc cref="IContractPropertySource.AbsoluteCode"/>
    public string? AbsoluteCode { get; set; }

    /// <inheritdoc cref="IContractPropertySource.Name"/>
    public string Name { get; set; } = null!;

    /// <inheritdoc cref="IContractPropertySource.IsMandatory"/>
    public bool IsMandatory { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsMandatoryEnabled"/>
    public bool IsMandatoryEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsHidden"/>
    public bool IsHidden { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsHiddenEnabled"/>
    public bool IsHiddenEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsSpecial"/>
    public bool IsSpecial { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsSpecialEnabled"/>
    public bool IsSpecialEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsUnique"/>
    public bool IsUnique { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsUniqueEnabled"/>
    public bool IsUniqueEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsIndexable"/>
    public bool IsIndexable { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsIndexableEnabled"/>
    public bool IsIndexableEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsDynamic"/>
    public bool IsDynamic { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsDynamicEnabled"/>
    public bool IsDynamicEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsDisplayedForSelection"/>
    public bool IsDisplayedForSelection { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsDisplayedForSelectionEnabled"/>
    public bool IsDisplayedForSelectionEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsSetBeforeApplying"/>
    public bool IsSetBeforeApplying { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsSetBeforeApplyingEnabled"/>
    public bool IsSetBeforeApplyingEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsUsedInModelFamiliesDefault"/>
    public bool IsUsedInModelFamiliesDefault { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsUsedInModelFamiliesDefaultEnabled"/>
    public bool IsUsedInModelFamiliesDefaultEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsReadOnly"/>
    public bool IsReadOnly { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsReadOnlyEnabled"/>
    public bool IsReadOnlyEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySource.Position"/>
    public int Position { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsDefaultIfEmpty"/>
    public bool IsDefaultIfEmpty { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsDefaultIfEmptyEnabled"/>
    public bool IsDefaultIfEmptyEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsDefaultEnabled"/>
    public bool IsDefaultEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsNameManuallySet"/>
    public bool IsNameManuallySet { get; set; }

    /// <inheritdoc cref="IContractPropertySource.IsLinked"/>
    public bool IsLinked { get; set; }

    /// <summary>
    /// Свойство.
    /// </summary>
    public IPropertySource? PropertySource { get; set; }

    /// <inheritdoc cref="IContractPropertySource.MeasureEntity"/>
    public IIdentifiableObject? MeasureEntity { get; set; }

    /// <inheritdoc cref="IContractPropertySource.DefaultMeasureUnit"/>
    public IIdentifiableObject? DefaultMeasureUnit { get; set; }

    /// <inheritdoc cref="IContractPropertySource.DefaultPropertyValue"/>
    public IIdentifiableObject? DefaultPropertyValue { get; set; }

    /// <inheritdoc cref="IContractPropertySource.Contract"/>
    public INamedObject? Contract { get; set; }

    /// <inheritdoc cref="IContractPropertySource.Type"/>
    public PropertyType Type { get; set; }
    
    /// <inheritdoc cref="IContractPropertySource.WriteAccess"/>
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }
}
