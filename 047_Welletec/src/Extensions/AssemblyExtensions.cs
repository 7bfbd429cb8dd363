using System.Reflection;

namespace Welletec.Extensions
{
    /// <summary>
    /// Методы расширения для сборок.
    /// </summary>
    public static class AssemblyExtensions
    {
        /// <summary>
        /// Читает текст встроенного ресурса по его пути в проекте (например, "Scripts\\CreateSchema.sql").
        /// </summary>
        /// <exception cref="FileNotFoundException">Ресурс не найден.</exception>
        public static string GetTextResource(this Assembly assembly, string path)
        {
            var suffix = "." + path.Replace('\\', '.').Replace('/', '.');
            var name = assembly.GetManifestResourceNames()
                .FirstOrDefault(item => item.EndsWith(suffix, StringComparison.OrdinalIgnoreCase) || item.Equals(suffix.Substring(1), StringComparison.OrdinalIgnoreCase));
            if (name == null)
            {
                throw new FileNotFoundException($"Resource '{path}' not found in assembly '{assembly.GetName().Name}'.", path);
            }

            using var stream = assembly.GetManifestResourceStream(name);
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }
    }
}
