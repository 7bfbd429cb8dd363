/*
 * Fills the registry's similar-character table with a fixed set of pairs. Deploy reads
 * StorageOptions and discards the value, then switches the table on and adds each pair through
 * AddSimilarCharacters.
 */
using Welletec.Polynom.Wrapper.Storage.Extensions.Model.SimilarCharacters;

namespace Welletec.Polynom.Wrapper.Storage.Extensions.Model.Deployment
{
    public class StorageModelDeployer
    {
        public static void Deploy(IStorageModelRegistry registry)
        {
            var _ = registry.StorageOptions;

            CreateSimilarCharactersTable(registry);
        }

        private static void CreateSimilarCharactersTable(IStorageModelRegistry registry)
        {
            ISimilarCharactersTable similarCharactersTable = registry.SimilarCharactersTable;
            similarCharactersTable.UseTable = true;

            // Each call passes through the table's checks, so on an already filled table it throws
            // at this first pair. On an empty table all pairs pass, because no similar here is
            // also used as a source.
            similarCharactersTable.AddSimilarCharacters('a', 'а');
            similarCharactersTable.AddSimilarCharacters('b', 'в');
            similarCharactersTable.AddSimilarCharacters('c', 'с');
            similarCharactersTable.AddSimilarCharacters('e', 'е');
            similarCharactersTable.AddSimilarCharacters('h', 'н');
            similarCharactersTable.AddSimilarCharacters('k', 'к');
            similarCharactersTable.AddSimilarCharacters('m', 'м');
            similarCharactersTable.AddSimilarCharacters('o', 'о');
            similarCharactersTable.AddSimilarCharacters('p', 'р');
            similarCharactersTable.AddSimilarCharacters('t', 'т');
            similarCharactersTable.AddSimilarCharacters('u', 'и');
            similarCharactersTable.AddSimilarCharacters('x', 'х');
            similarCharactersTable.AddSimilarCharacters('y', 'у');
            similarCharactersTable.AddSimilarCharacters('—', '-');
        }
    }
}
