using System.Reflection;

namespace Welletec.Polynom.Engine.Core.RunTimeInfo
{
    /// <summary>
    /// Reads a text resource embedded in an assembly, found by the end of its manifest name.
    /// </summary>
    internal static class ResourceExtractor
    {
        public static string GetTextResource(Assembly assembly, string resourceName)
        {
            var name = assembly.GetManifestResourceNames()
                .FirstOrDefault(n => n.Equals(resourceName, StringComparison.OrdinalIgnoreCase)
                                     || n.EndsWith("." + resourceName, StringComparison.OrdinalIgnoreCase));
            if (name == null)
            {
                return null;
            }
            using var stream = assembly.GetManifestResourceStream(name);
            using var reader = new StreamReader(stream!);
            return reader.ReadToEnd();
        }
    }
}
