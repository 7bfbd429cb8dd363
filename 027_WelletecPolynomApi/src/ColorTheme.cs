namespace Welletec.Polynom.Api
{
    public enum ColorTheme : uint
    {
        Light = 0,
        Gray = 1,
        Dark = 3
    }
}
