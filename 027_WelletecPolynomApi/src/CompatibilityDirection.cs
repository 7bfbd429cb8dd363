namespace Welletec.Polynom.Api
{
    public enum CompatibilityDirection : uint
    {
        None = 0,
        Forward = 1,
        Backward = 2
    }
}
