/*
 * Declares a disposable factory that builds a nested property source wrapper and a contract
 * realization from their data records, and a contract behavior from an IContractInner.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

public interface IContractsPackageFactory : IModelObjectsFactory, IDisposable
{
    INestedContractPropertySourceWrapper CreateNestedContractPropertySourceWrapper(INestedContractPropertySourceWrapperData data);

    IContractRealization CreateContractRealization(IContractRealizationData data);

    IContractBehavior CreateContractBehavior(IContractInner contract);
}
