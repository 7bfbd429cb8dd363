namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Назначенное понятие
    /// </summary>
    public interface IAppointedConcept : IApiObject
    {
        /// <summary>
        /// Позиция
        /// </summary>
        int Position { get; set; }

        /// <summary>
        /// Обязательное ли понятие
        /// </summary>
        bool IsMandatory { get; set; }

        /// <summary>
        /// Наследуемое ли понятие
        /// </summary>
        bool IsInheritable { get; set; }

        /// <summary>
        /// Отключено ли понятие
        /// </summary>
        bool IsDisabled { get; set; }

        /// <summary>
        /// Является ли предопределенным
        /// </summary>
        bool IsPredefined { get; }

        /// <summary>
        /// Понятие
        /// </summary>
        IConcept Concept { get; }

        /// <summary>
        /// Назначитель понятия
        /// </summary>
        IConceptAppointer ConceptAppointer { get; }

        /// <summary>
        /// Существует ли перекрывающее понятие для указанного с данным назначителем
        /// </summary>
        /// <param name="conceptAppointer">Назначитель понятия, для которого производится проверка</param>
        /// <returns>Перекрывающее понятие</returns>
        IOverlappedAppointedConcept GetOverlappedAppointedConcept(IConceptAppointer conceptAppointer);
    }
}
