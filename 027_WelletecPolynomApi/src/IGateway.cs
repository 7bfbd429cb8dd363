namespace Welletec.Polynom.Api
{
    public interface IGateway : IBusinessProcessItem
    {
    }
}
