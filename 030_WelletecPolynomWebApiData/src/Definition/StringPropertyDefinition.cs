namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение свойства типа данных стринг.
    /// </summary>
    public class StringPropertyDefinition: PropertyDefinition
    {
    }
}
