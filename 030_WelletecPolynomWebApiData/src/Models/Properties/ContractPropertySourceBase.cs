using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties;

/// <inheritdoc cref="IContractPropertySourceBase"/>
public class ContractPropertySourceBase : NamedObject, IContractPropertySourceBase
{
    /// <inheritdoc cref="IContractPropertySourceBase.Id"/>
    public new string Id { get; set; } = string.Empty;
    
    /// <inheritdoc cref="IContractPropertySourceBase.AbsoluteCode"/>
    public string? AbsoluteCode { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsMandatory"/>
    public bool IsMandatory { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsMandatoryEnabled"/>
    public bool IsMandatoryEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsHidden"/>
    public bool IsHidden { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsHiddenEnabled"/>
    public bool IsHiddenEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsSpecial"/>
    public bool IsSpecial { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsSpecialEnabled"/>
    public bool IsSpecialEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsUnique"/>
    public bool IsUnique { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsUniqueEnabled"/>
    public bool IsUniqueEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsIndexable"/>
    public bool IsIndexable { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsIndexableEnabled"/>
    public bool IsIndexableEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsDynamic"/>
    public bool IsDynamic { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsDynamicEnabled"/>
    public bool IsDynamicEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsDisplayedForSelection"/>
    public bool IsDisplayedForSelection { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsDisplayedForSelectionEnabled"/>
    public bool IsDisplayedForSelectionEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsSetBeforeApplying"/>
    public bool IsSetBeforeApplying { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsSetBeforeApplyingEnabled"/>
    public bool IsSetBeforeApplyingEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsUsedInModelFamiliesDefault"/>
    public bool IsUsedInModelFamiliesDefault { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsUsedInModelFamiliesDefaultEnabled"/>
    public bool IsUsedInModelFamiliesDefaultEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsReadOnly"/>
    public bool IsReadOnly { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsReadOnlyEnabled"/>
    public bool IsReadOnlyEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.Position"/>
    public int Position { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsDefaultIfEmpty"/>
    public bool IsDefaultIfEmpty { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsDefaultIfEmptyEnabled"/>
    public bool IsDefaultIfEmptyEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsDefaultEnabled"/>
    public bool IsDefaultEnabled { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsNameManuallySet"/>
    public bool IsNameManuallySet { get; set; }

    /// <inheritdoc cref="IContractPropertySourceBase.IsLinked"/>
    public bool IsLinked { get; set; }
    
    /// <inheritdoc cref="IContractPropertySourceBase.WriteAccess"/>
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }
}
