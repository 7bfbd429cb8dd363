namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение свойства типа данных GUID.
    /// </summary>
    public class GuidPropertyDefinition: PropertyDefinition
    {
    }
}
