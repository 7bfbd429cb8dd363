namespace Welletec.Polynom.Api
{
    public interface ILinkScope : IApiObject
    {
    }
}
