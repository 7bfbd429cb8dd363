using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrappers.Tests;

/// <summary> The common registry over an object space of the storage, joined as the tickets registry joins it. </summary>
internal sealed class Registries
{
    public Registries(Storage storage)
    {
        Space = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), Storage.Models, new ObjectIdGenerator(), true);
        Cache = new ObjectCache<CoreObjectIdentifier, IModelObject>(TimeSpan.FromMinutes(1));
        Members = new MembersFactory(Space.SubscriptionsManager);
        var factory = new CommonModelFactory(Cache, Space.SubscriptionsManager);
        Common = new CommonModelRegistry(factory, Members, Space.CoreObjectManager, new ObjectIdGenerator());
        factory.Init(Common);
    }

    public IObjectSpace Space { get; }

    public ObjectCache<CoreObjectIdentifier, IModelObject> Cache { get; }

    public MembersFactory Members { get; }

    public CommonModelRegistry Common { get; }
}
