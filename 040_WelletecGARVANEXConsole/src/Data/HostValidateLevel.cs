/*
 * Values are numbered in declaration order, Info 0 through Error 2, so numeric comparison follows
 * severity order.
 */
namespace Welletec.GARVANEX.Console.Data
{
    public enum HostValidateLevel
    {
        Info,
        Warning,
        Error
    }
}
