using Welletec.Polynom.Wrapper.Storage;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model;

namespace Welletec.Polynom.Wrappers.Tests;

public class StorageModelTests
{
    private static StorageModelRegistry Open(Registries registries)
    {
        var factory = new StorageModelFactory(registries.Cache, registries.Space.SubscriptionsManager);
        var registry = new StorageModelRegistry(factory, registries.Members, registries.Space.CoreObjectManager, registries.Common);
        factory.Init(registry);
        registries.Members.Init(registry);
        return registry;
    }

    [Fact]
    public void The_storage_model_deploys_its_settings_and_similar_characters()
    {
        // A new storage runs the deployers of every model (the tickets deployer deploys the storage model).
        using var storage = new Storage();
        var reader = new Registries(storage);
        using (reader.Space)
        {
            var registry = Open(reader);
            Assert.Equal(CanDoEnum.Yes, registry.StorageOptions.CanCreatePropertyDefinitionDuplicate);
            Assert.True(registry.SimilarCharactersTable.UseTable);
            Assert.Equal(14, registry.SimilarCharactersTable.Values.Count);
            Assert.Equal('а', registry.SimilarCharactersTable.Values['a']);
        }
    }
}
