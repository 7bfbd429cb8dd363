namespace Welletec.Polynom.Api
{
    public enum CanDoEnum : uint
    {
        Yes = 0,
        No = 1,
        AskUser = 2
    }
}
