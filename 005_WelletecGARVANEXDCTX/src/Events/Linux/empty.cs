/*
 * Declares an internal class with no members in the Linux events namespace.
 */
namespace Welletec.GARVANEX.DCTX.Events.Linux
{
    internal class empty
    {
    }
}
