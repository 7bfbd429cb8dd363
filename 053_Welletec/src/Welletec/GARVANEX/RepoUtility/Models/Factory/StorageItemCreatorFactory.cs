using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.Models.Creators;

namespace Welletec.GARVANEX.RepoUtility.Models.Factory
{
    /// <summary>
    /// Picks the descriptor maker for a file extension. The part holds one maker,
    /// StorageItemCreatorBase, which takes every extension ("*.*").
    /// </summary>
    public class StorageItemCreatorFactory
    {
        public static Microsoft.Extensions.Logging.ILogger? Logger { get; set; }

        private static IEnumerable<IStorageItemCreator> Creators() => new IStorageItemCreator[] { new StorageItemCreatorBase() };

        /// <summary>The extensions (".msi", ...) that have a maker of their own.</summary>
        public static List<string> GetExtensionsList =>
            Creators().SelectMany(c => c.AllowedExtensions).Where(e => e != "*.*").Select(e => e.TrimStart('*').ToLower()).Distinct().ToList();

        public static IStorageItemCreator? GetStorageItemCreator(string extension)
        {
            var ext = "*" + extension.ToLower();
            var creator = Creators().FirstOrDefault(c => c.AllowedExtensions.Contains(ext))
                ?? Creators().FirstOrDefault(c => c.AllowedExtensions.Contains("*.*"));
            if (creator != null) creator.Logger = Logger!;
            return creator;
        }
    }
}
