/*
 * Shared named colour constants, each stored as a six-digit hexadecimal integer.
 */
namespace Welletec.Polynom.Web.Api.Data.Icons;

public static class IconColors
{
    public const int RedColor = 0xF44336;
    public const int OrangeColor = 0xFFC57F;
    public const int GreenColor = 0x388E3C;
    public const int GreyColor = 0xBDBDBD;
}
