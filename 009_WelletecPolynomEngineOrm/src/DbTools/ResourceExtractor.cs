using System.Reflection;

namespace Welletec.Polynom.Engine.Orm.DbTools
{
    /// <summary>
    /// Reads a text file embedded in an assembly, named by its path ("DbTools\PostgreSql\Scripts\X.sql").
    /// (Welletec.Polynom.Tools (072) holds no ResourceExtractor yet; this one serves the ORM's scripts.)
    /// </summary>
    internal static class ResourceExtractor
    {
        public static string GetTextResource<T>(string resourceName) => GetTextResource(typeof(T).Assembly, resourceName);

        public static string GetTextResource(Assembly assembly, string resourceName)
        {
            var suffix = "." + resourceName.Replace('\\', '.').Replace('/', '.');
            var name = assembly.GetManifestResourceNames()
                .FirstOrDefault(n => n.EndsWith(suffix, StringComparison.OrdinalIgnoreCase) || n.Equals(suffix[1..], StringComparison.OrdinalIgnoreCase));
            if (name == null)
                return null;
            using var stream = assembly.GetManifestResourceStream(name);
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }
    }
}
