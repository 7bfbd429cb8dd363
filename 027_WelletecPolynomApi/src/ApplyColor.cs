namespace Welletec.Polynom.Api
{
    public enum ApplyColor : uint
    {
        Always = 0,
        Never = 1,
        OnRequest = 2
    }
}
