namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Возможность, которая может быть выдана субъекту доступа
    /// </summary>
    public interface IApplicableApiObject : IAbleToHaveId, IApiObject
    {
        /// <summary>
        /// Область выдачи возможности
        /// </summary>
        Applicability Applicability { get; set; }
    }
}
