using System.Reflection;

namespace Welletec.Polynom.Tools
{
    /// <summary>
    /// Reads a text resource embedded in an assembly, found by its manifest name or the end of it.
    /// Returns null when the assembly holds no such resource.
    /// </summary>
    public static class ResourceExtractor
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
