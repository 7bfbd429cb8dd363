/*
 * Settings shared by contract property sources: name, id, absolute code, access control and a set
 * of boolean flags, most of them paired with an Enabled companion. ContractPropertySourceBase is
 * the registered subtype.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ContractPropertySourceBase))]
public interface IContractPropertySourceBase : IHaveName, IHaveId, IHaveAbsoluteCode, IAccessControlObject
{
    /// <summary>
    /// From here through IsReadOnlyEnabled, each setting is followed by its Enabled flag, ten pairs
    /// in all. The interface does not link the two members of a pair, so any rule between them
    /// lives in implementations.
    /// </summary>
    bool IsMandatory { get; set; }
    bool IsMandatoryEnabled { get; set; }
    bool IsHidden { get; set; }
    bool IsHiddenEnabled { get; set; }
    bool IsSpecial { get; set; }
    bool IsSpecialEnabled { get; set; }
    bool IsUnique { get; set; }
    bool IsUniqueEnabled { get; set; }
    bool IsIndexable { get; set; }
    bool IsIndexableEnabled { get; set; }
    bool IsDynamic { get; set; }
    bool IsDynamicEnabled { get; set; }
    bool IsDisplayedForSelection { get; set; }
    bool IsDisplayedForSelectionEnabled { get; set; }
    bool IsSetBeforeApplying { get; set; }
    bool IsSetBeforeApplyingEnabled { get; set; }
    bool IsUsedInModelFamiliesDefault { get; set; }
    bool IsUsedInModelFamiliesDefaultEnabled { get; set; }
    bool IsReadOnly { get; set; }
    bool IsReadOnlyEnabled { get; set; }
    /// <summary>
    /// A plain int with no Enabled companion; the pairing resumes with IsDefaultIfEmpty.
    /// </summary>
    int Position { get; set; }
    bool IsDefaultIfEmpty { get; set; }
    bool IsDefaultIfEmptyEnabled { get; set; }
    /// <summary>
    /// IsDefaultEnabled has no plain IsDefault partner here, and IsNameManuallySet has no companion
    /// either.
    /// </summary>
    bool IsDefaultEnabled { get; set; }
    bool IsNameManuallySet { get; set; }
}
