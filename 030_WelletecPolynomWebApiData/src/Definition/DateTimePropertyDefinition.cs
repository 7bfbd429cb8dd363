namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение свойства типа данных датавремя.
    /// </summary>
    public class DateTimePropertyDefinition: PropertyDefinition
    {
    }
}
