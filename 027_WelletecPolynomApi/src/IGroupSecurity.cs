namespace Welletec.Polynom.Api
{
    public interface IGroupSecurity : IStructureSecurity
    {
    }
}
