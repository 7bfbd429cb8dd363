namespace Welletec.Polynom.Api
{
    public enum CanDoEnum : byte
    {
        Yes = 0,
        No = 1,
        AskUser = 2
    }
}
