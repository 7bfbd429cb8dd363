namespace Welletec.Polynom.Api
{
    public interface ISetPropertyDefinitionItem : ISimpleRowPropertyDefinitionItem
    {
    }
}
