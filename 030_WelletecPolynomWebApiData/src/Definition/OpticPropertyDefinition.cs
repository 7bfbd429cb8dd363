namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение свойства типа данных.
    /// </summary>
    public class OpticPropertyDefinition: PropertyDefinition
    {
    }
}
