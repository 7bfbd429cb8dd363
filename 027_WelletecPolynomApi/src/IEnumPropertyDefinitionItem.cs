namespace Welletec.Polynom.Api
{
    public interface IEnumPropertyDefinitionItem : ISimpleRowPropertyDefinitionItem
    {
    }
}
