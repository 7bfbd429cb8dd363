namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение свойства типа данных картинка.
    /// </summary>
    public class ImagePropertyDefinition: PropertyDefinition
    {
    }
}
