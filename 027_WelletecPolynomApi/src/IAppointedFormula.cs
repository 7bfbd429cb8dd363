namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Назначенная формула
    /// </summary>
    public interface IAppointedFormula : IDeleteableApiObject
    {
        /// <summary>
        /// Формула
        /// </summary>
        IFormula Formula { get; set; }

        /// <summary>
        /// Назначитель формулы
        /// </summary>
        IFormulaAppointer FormulaAppointer { get; }

        /// <summary>
        /// Получатель формулы
        /// </summary>
        IFormulaTargetQualifier FormulaTargetQualifier { get; }
    }
}
