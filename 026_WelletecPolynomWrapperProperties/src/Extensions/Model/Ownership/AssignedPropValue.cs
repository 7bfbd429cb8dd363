/*
 * Holds one protection-check callback alongside the concept and direct property values and a
 * per-owner map of qualifier-keyed assigned values.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

public struct AssignedPropValue
{
    /// <summary>
    /// Starts all three collections empty; a default-initialized struct skips this constructor and
    /// leaves them null.
    /// </summary>
    public AssignedPropValue(ICheckProtectionCallback callback)
    {
        Callback = callback;
        ConceptPropValues = [];
        DirectPropValues = [];
        AssignedPropValuesDictionary = [];
    }

    public ICheckProtectionCallback Callback { get; }
    public List<IContractPropValue> ConceptPropValues { get; }
    public List<IDirectPropValue> DirectPropValues { get; }

    public Dictionary<IPropertyValueOwnerData, Tuple<IPropertyOwner, Dictionary<IPropertyQualifier, IAssignedPropValue>>> AssignedPropValuesDictionary
    { get; }
}
