/*
 * An IProperty reached through a contract, adding its owner, its contract property value and calls
 * that set or reset uniqueness.
 */
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

public interface IContractProperty : IProperty
{
    IPropertyOwner PropertyOwner { get; }

    IContractPropValue ContractPropValue { get; }

    void ResetUniqueValue();

    void SetUniqueValue();
}
