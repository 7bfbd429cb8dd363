namespace Welletec.Polynom.Api
{
    public interface IGroupRight : IStructureRight
    {
    }
}
