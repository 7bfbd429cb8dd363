namespace Welletec.Polynom.Api
{
    public interface IDepartmentOwner : IApiObject
    {
    }
}
