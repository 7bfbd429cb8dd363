namespace Welletec.Polynom.Api
{
    public interface IStartEvent : IBusinessProcessItem
    {
    }
}
