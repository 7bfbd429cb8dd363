using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.StorageService;

namespace Welletec.Polynom.Engine.Core.Tests;

public class StorageTests
{
    [Fact]
    public void Storage_is_created_opened_and_dropped()
    {
        using var storage = new Storage();
        Assert.Equal(Welletec.Polynom.Common.Environment.StorageVersion, ObjectSpaceFactory.GetStorageInfo(storage.Driver).Version);
        using (var space = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), storage.ModelManager, new ObjectIdGenerator()))
        {
            Assert.Equal(Welletec.Polynom.Common.Environment.StorageVersion, space.StorageInfo.Version);
        }

        ObjectSpaceFactory.DropStorage(storage.Driver, true);
        Assert.True(DatabaseServiceFactory.CreateDatabaseTools(storage.Configuration).IsEmpty);
    }
}
