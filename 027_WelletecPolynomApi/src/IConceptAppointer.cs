namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Назначитель понятия
    /// </summary>
    public interface IConceptAppointer : IAbleToHaveId
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        IAppointedConcept AddConcept(IConcept concept) => throw new NotSupportedException();
        bool RemoveConcept(IConcept concept) => throw new NotSupportedException();
        IAppointedConcept GetRoleConcept(IConcept concept) => throw new NotSupportedException();
        /// <summary>
        /// Назначенные владельцу понятия
        /// </summary>
        IApiReadOnlyCollection<IAppointedConcept> AppointedConcepts { get; }

        /// <summary>
        /// Все назначенные понятия
        /// </summary>
        IApiReadOnlyCollection<IAppointedConcept> AllAppointedConcepts { get; }

        /// <summary>
        /// Коллекция доступных назначенных понятий
        /// </summary>
        IApiReadOnlyCollection<IAppointedConcept> EffectiveAppointedConcepts { get; }

        /// <summary>
        /// Назначенные понятия
        /// </summary>
        IApiReadOnlyCollection<IConcept> Concepts { get; }

        /// <summary>
        /// Суперназначитель
        /// </summary>
        IConceptAppointer SuperAppointer { get; }

        /// <summary>
        /// Аспекты
        /// </summary>
        IApiReadOnlyCollection<IConceptAppointer> SubAppointers { get; }

        /// <summary>
        /// Флаг обратного порядка назначения понятий от текущего назначителя к базовому
        /// </summary>
        bool IsReverseOrder { get; set; }

        /// <summary>
        /// Назначить понятие
        /// </summary>
        /// <param name="concept">Назначаемое понятие</param>
        /// <returns>Назначенное понятие</returns>
        IAppointedConcept AddAppointedConcept(IConcept concept);

        /// <summary>
        /// Убрать назначение понятия
        /// </summary>
        /// <param name="concept">Назначенное понятие</param>
        /// <returns>Метод возвращает значение true, если назначенное понятие было найдено и удалено, иначе возвращается значение false</returns>
        bool RemoveAppointedConcept(IConcept concept);

        /// <summary>
        /// Убрать назначение понятия и свои реализации
        /// </summary>
        /// <param name="concept">Назначенное понятие</param>
        /// <returns>Метод возвращает значение true, если назначенное понятие было найдено и удалено, иначе возвращается значение false</returns>
        bool RemoveConceptAndItsOwnRealizations(IConcept concept);

        /// <summary>
        /// Получить назначенное понятие
        /// </summary>
        /// <param name="concept">Назначенное понятие</param>
        /// <returns>Назначенное понятие</returns>
        IAppointedConcept GetAppointedConcept(IConcept concept);

        /// <summary>
        /// Существует ли перекрывающее понятие для указанного назначенного понятия
        /// </summary>
        /// <param name="appointedConcept">Назначенное понятие, для которого производится проверка</param>
        /// <returns>Перекрывающее понятие</returns>
        IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept appointedConcept);
    }
}
