namespace Welletec.Polynom.Wrapper.Measurements;

using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

/// <summary>Менеджер величин: один на хранилище, держит права на величины.</summary>
[IsSingleton]
public class MeasureManagerData : CoreObject, IMeasureManagerData
{
    protected MeasureManagerData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Unchanged) : base(objectManager, cls, identifier, storageType, state)
    {
    }

    public static IRunTimeClass RunTimeClass() { return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(MeasureManagerData)); }
}
