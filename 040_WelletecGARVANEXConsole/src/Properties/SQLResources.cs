// Strongly named holder of the SQL schema scripts embedded from SQLResources.resx (069's sql/ folder).
namespace Welletec.GARVANEX.Console.Properties
{
    internal class SQLResources
    {
    }
}
