/*
 * One property of one owner, as a publishable, storable, identifiable object. It links owner,
 * qualifier, contract, definition and source, and says whether the property is linked, unique, own
 * or double. It carries the current value, measure unit and snapshot. Writes go through the Assign
 * overloads or DeleteValue.
 */
using System.Diagnostics.CodeAnalysis;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

/// <summary>
/// Предоставляет простой доступ к АПИ управления свойствами.
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "Конвенции наименований для целевых сущностей модели.")]
public interface IProperty : IPublisher, IStoreable, IIdentificable
{
    IPropertyValueOwner PropertyValueOwner { get; }

    IPropertyOwner Owner { get; }
    OwnerPropertyOptions Options { get; }
    IPropertyQualifier Qualifier { get; }
    IContract Contract { get; }
    /// <summary>
    /// Definition is the only settable link; owner, qualifier, contract and source are read-only.
    /// </summary>
    IPropertyDefinition Definition { get; set; }
    IContractPropertySource ContractPropertySource { get; }
    string DisplayName { get; }
    IPropertySnapshot Snapshot { get; }
    bool IsLinked { get; }
    bool IsUnique { get; }
    bool IsOwn { get; }
    IEvaluationPropertyInfo EvaluationPropertyInfo { get; }
    ILinkedPropertyInfo LinkedPropertyInfo { get; }
    bool IsDouble { get; }
    IPropertyValue Value { get; }
    IMeasureUnit MeasureUnit { get; }
    /// <summary>
    /// NeedRefreshCache is write-only: callers can flag the cache but cannot read the flag back.
    /// </summary>
    bool NeedRefreshCache { set; }
    bool IgnoreEvents { get; }

    IMeasureUnit DetectMeasureUnit(IMeasureUnit inMeasureUnit);

    void Evaluate();

    void DeleteValue();

    /// <summary>
    /// The overloads take a full IPropertyValue, a proxy or a common value. Each has an optional
    /// unit that defaults to null, and only the last two take a storage type.
    /// </summary>
    void Assign(IPropertyValue propertyValue, IMeasureUnit measureUnit = null);

    /// <summary>
    /// Storage type defaults to Persistent when it is not given.
    /// </summary>
    void Assign(IPropertyValueProxy proxy, IMeasureUnit measureUnit = null, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent);
    void Assign(IPropertyValueCommon propertyValue, IMeasureUnit measureUnit = null, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent);
    void AddSelfCopyTo(IPropertyOwner dstOwner);

    /// <summary>
    /// Uniqueness is tested on a proxy, the same input as the proxy Assign overload, again with an
    /// optional unit.
    /// </summary>
    bool IsValueValidByUniqueness(IPropertyValueProxy proxy, IMeasureUnit measureUnit = null);
}
