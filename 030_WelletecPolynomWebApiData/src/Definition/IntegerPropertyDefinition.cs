namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение свойства типа данных интеджер.
    /// </summary>
    public class IntegerPropertyDefinition: PropertyDefinition
    {
    }
}
