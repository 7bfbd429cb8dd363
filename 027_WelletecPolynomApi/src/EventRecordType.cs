namespace Welletec.Polynom.Api
{
    public enum EventRecordType : byte
    {
        Event = 0,
        Error = 1
    }
}
