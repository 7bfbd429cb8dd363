namespace Welletec.Polynom.Api
{
    public enum ColorHighlight : uint
    {
        Blue = 0,
        Green = 1,
        Pink = 2
    }
}
