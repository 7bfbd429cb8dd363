namespace Welletec.Polynom.Api
{
    public interface IPermissionItem : IApiObject
    {
    }
}
