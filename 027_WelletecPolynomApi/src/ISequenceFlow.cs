namespace Welletec.Polynom.Api
{
    public interface ISequenceFlow : IBusinessProcessItem
    {
    }
}
