namespace Welletec.Polynom.Api
{
    public interface IViewpoint2dFactoryTable : IViewpointFactoryTable
    {
    }
}
