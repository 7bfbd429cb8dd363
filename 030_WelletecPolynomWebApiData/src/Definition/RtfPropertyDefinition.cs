namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение свойства типа данных Rtf.
    /// </summary>
    public class RtfPropertyDefinition: PropertyDefinition
    {
    }
}
