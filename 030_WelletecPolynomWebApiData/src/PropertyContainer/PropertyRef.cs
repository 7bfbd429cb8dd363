/*
 * One property of an owner: its data type, references to its contract, contract property and
 * definition, an optional value reference, an evaluation mode and a link flag.
 */
#region using

using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Definition;

#endregion

namespace Welletec.Polynom.Web.Api.Data.PropertyContainer;

public class PropertyRef : IdentifiableObject
{
    public PropertyDataType DataType { get; set; }

    public IdentifiableObject Contract { get; set; } = null!;

    public IdentifiableObject ContractProperty { get; set; } = null!;

    /// <summary>
    /// Unlike Contract and ContractProperty, which start null, Definition starts as an empty
    /// IdentifiableObject.
    /// </summary>
    public IdentifiableObject Definition { get; set; } = new();

    public IdentifiableObject? ValueData { get; set; }

    public EvaluationMode EvaluationMode { get; set; }

    public bool IsLinked { get; set; }
}
