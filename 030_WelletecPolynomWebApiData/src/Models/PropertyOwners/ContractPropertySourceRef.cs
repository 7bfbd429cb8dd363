namespace Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

/// <inheritdoc cref="Interfaces.Models.PropertyOwners.IContractPropertySourceRef"/>
public class ContractPropertySourceRef : NamedObject, IContractPropertySourceRef
{
    /// <inheritdoc />
    public string Id { get; set; }

    /// <inheritdoc />
    public string AbsoluteCode { get; set; }

    /// <inheritdoc />
    public bool IsMandatory { get; set; }

    /// <inheritdoc />
    public bool IsMandatoryEnabled { get; set; }

    /// <inheritdoc />
    public bool IsHidden { get; set; }

    /// <inheritdoc />
    public bool IsHiddenEnabled { get; set; }

    /// <inheritdoc />
    public bool IsSpecial { get; set; }

    /// <inheritdoc />
    public bool IsSpecialEnabled { get; set; }

    /// <inheritdoc />
    public bool IsUnique { get; set; }

    /// <inheritdoc />
    public bool IsUniqueEnabled { get; set; }

    /// <inheritdoc />
    public bool IsIndexable { get; set; }

    /// <inheritdoc />
    public bool IsIndexableEnabled { get; set; }

    /// <inheritdoc />
    public bool IsDynamic { get; set; }

    /// <inheritdoc />
    public bool IsDynamicEnabled { get; set; }

    /// <inheritdoc />
    public bool IsDisplayedForSelection { get; set; }

    /// <inheritdoc />
    public bool IsDisplayedForSelectionEnabled { get; set; }

    /// <inheritdoc />
    public bool IsSetBeforeApplying { get; set; }

    /// <inheritdoc />
    public bool IsSetBeforeApplyingEnabled { get; set; }

    /// <inheritdoc />
    public bool IsUsedInModelFamiliesDefault { get; set; }

    /// <inheritdoc />
    public bool IsUsedInModelFamiliesDefaultEnabled { get; set; }

    /// <inheritdoc />
    public bool IsReadOnly { get; set; }

    /// <inheritdoc />
    public bool IsReadOnlyEnabled { get; set; }

    /// <inheritdoc />
    public int Position { get; set; }

    /// <inheritdoc />
    public bool IsDefaultIfEmpty { get; set; }

    /// <inheritdoc />
    public bool IsDefaultIfEmptyEnabled { get; set; }

    /// <inheritdoc />
    public bool IsDefaultEnabled { get; set; }

    /// <inheritdoc />
    public bool IsNameManuallySet { get; set; }

    /// <inheritdoc />
    public IPropertySourceRef? PropertySource { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? DefaultMeasureUnit { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? DefaultPropertyValue { get; set; }

    /// <inheritdoc />
    public INamedObject? AppointedFormula { get; set; }

    /// <inheritdoc />
    public INamedObject? OwnerContract { get; set; }

    /// <inheritdoc />
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }
}
