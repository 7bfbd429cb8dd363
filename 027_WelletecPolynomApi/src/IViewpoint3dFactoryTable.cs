namespace Welletec.Polynom.Api
{
    public interface IViewpoint3dFactoryTable : IViewpointFactoryTable
    {
    }
}
