/*
 * A deletable value is tied to one contract property source and carries data, a table property
 * value and contract property values. It stores a settable int Hash and Guid Signature, computes a
 * Guid through GetSelfHash, and registers itself through SelfRegisterInCache.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

public interface IUniqueConceptPropertyValue: IAbleToDie, IDeleteable
{
    IUniqueContractPropertyValueData Data { get; }

    int Hash { get; set; }
    Guid Signature { get; set; }
    void SelfRegisterInCache();
    public IContractPropertySource ConceptPropertySource { get; set; }
    public ITablePropertyValue TablePropertyValue { get; }
    public Guid GetSelfHash();
    IModelCollection<IContractPropValue> ContractPropValues { get; }
}
