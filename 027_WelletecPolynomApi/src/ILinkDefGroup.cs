namespace Welletec.Polynom.Api
{
    public interface ILinkDefGroup : IBaseGroup, IDeleteableApiObject, ILinkDefGroupOwner, IBaseGroupOwner
    {
    }
}
