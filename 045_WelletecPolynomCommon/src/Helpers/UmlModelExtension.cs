/*
 * Returns the given name unchanged, whatever modelName is.
 */
namespace Welletec.Polynom.Common.Helpers;

public static class UmlModelExtension
{
    public static string EndNameTrim(string name, string modelName)
    {
        return name;
    }
}
