/*
 * Declares the registry for the contracts package. It exposes its factory and looks up contract
 * property sources by Guid, by data record or by CoreObjectIdentifier, and lists them in three
 * collections. It also builds async operations that set or reset an is-unique flag through a
 * getter and setter delegate supplied by the caller. It reports which property owners use a given
 * measure unit or measure entity.
 */
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

public interface IContractsPackageRegistry : IModelRegistry, IPublisher, ISubscriptionMember
{
    IContractsPackageFactory ModelObjectsFactory { get; }

    /// <summary>
    /// The flag is read and written only through the two delegates passed in, so the caller decides
    /// where it is stored; the reset operation takes the same pair.
    /// </summary>
    ISetIsUniquePropertyAsyncOperation CreateSetIsUniquePropertyAsyncOperation(IContractPropertySource contractPropertySource, Func<bool> getIsUniqueFunc, Action<bool> setIsUniqueFunc);

    IResetIsUniquePropertyAsyncOperation CreateResetIsUniquePropertyAsyncOperation(IContractPropertySource contractPropertySource, Func<bool> getIsUniqueFunc, Action<bool> setIsUniqueFunc);

    IContractPropertySource GetContractPropertySource(Guid id);

    IContractPropertySource GetContractPropertySource(IContractPropertySourceData data);

    IModelCollection<IContractPropertySource> AllIndexableContractPropertySources { get; }

    IModelCollection<IContractPropertySource> AllPublicContractPropertySources { get; }

    IModelCollection<IContractPropertySource> AllContractPropertySources { get; }

    INestedContractPropertySourceWrapper GetNestedContractPropertySourceWrapper(INestedContractPropertySourceWrapperData data);

    IList<IContractPropertySource> GetContractPropertySources(IPropertyDefinition propertyDefinition);

    ISet<IPropertyOwner> GetPropertyOwnersUsingMeasureUnit(IMeasureUnit measureUnit);

    ISet<IPropertyOwner> GetPropertyOwnersUsingMeasureEntity(IMeasureEntity measureEntity);

    /// <summary>
    /// This third lookup overload is keyed by an engine-level CoreObjectIdentifier rather than by a
    /// Guid or a data record.
    /// </summary>
    IContractPropertySource GetContractPropertySource(Engine.Common.Identificable.CoreObjectIdentifier identifier);
}
