/*
 * Describes one property of a contract: its data type, a definition reference, an optional default
 * value, an absolute code, a position and boolean flags. Definition and AbsoluteCode are declared
 * non-nullable but start null, so they must be assigned; DefaultValue may stay null.
 */
#region using

using Welletec.Polynom.Web.Api.Data.Base;

#endregion

namespace Welletec.Polynom.Web.Api.Data.PropertyContainer;

public class ContractPropertyRef : IdentifiableObject
{
    public Definition.PropertyDataType DataType { get; set; }

    public IdentifiableObject Definition { get; set; } = null!;

    public IdentifiableObject? DefaultValue { get; set; }

    public string AbsoluteCode { get; set; } = null!;

    public bool IsMandatory { get; set; }

    public bool IsHidden { get; set; }

    public bool IsSpecial { get; set; }

    public bool IsUnique { get; set; }

    public bool IsIndexable { get; set; }

    public bool IsDynamic { get; set; }

    public bool IsDisplayedForSelection { get; set; }

    public bool IsSetBeforeApplying { get; set; }

    public bool IsReadOnly { get; set; }

    public bool IsDefaultIfEmpty { get; set; }

    public bool IsNameManuallySet { get; set; }

    public int Position { get; set; }
}
