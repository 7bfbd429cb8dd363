namespace Welletec.Polynom.Api
{
    public interface IFinishEvent : IBusinessProcessItem
    {
    }
}
