namespace Welletec.Polynom.Api
{
    public interface IHierarchicalTableSettings : ITableSettings
    {
    }
}
