using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing
{
    /// <summary>
    /// Усваиваемое понятие - конкретное.
    /// </summary>
    public interface IAppointedConcept : IModelObject, ISubscriber, ISubscriptionMember, IPublisher, IStoreable, IIdentificable,
        IAbleToDie, IDeleteable, IInNeedToCompleteCreate, IDeleteableWithPreparing
    {
        /// <summary>
        /// Данные.
        /// </summary>
        IAppointedConceptData Data { get; }

        /// <summary>
        /// Позиция в списке атрибутов формуляра.
        /// </summary>
        int Position { get; set; }

        /// <summary>
        /// <para>Является ли понятие обязательным.</para>
        /// <para>"Обязательность" означает, что расчёт объекта свойства планового параметра - "ПланПараметровЭлемента" -
        /// должен производиться без учёта значения достоинства понятия.</para>
        /// </summary>
        bool IsMandatory { get; set; }

        /// <summary>
        /// Является ли понятие наследуемым.
        /// </summary>
        bool IsInheritable { get; set; }

        /// <summary>
        /// Выключено ли понятие.
        /// </summary>
        bool IsDisabled { get; set; }

        /// <summary>
        /// Является ли заранее определённым.
        /// </summary>
        bool IsPredefined { get; set; }

        /// <summary>
        /// Понятие.
        /// </summary>
        IConcept Concept { get; set; }

        /// <summary>
        /// Владелец.
        /// </summary>
        IConceptAppointer ConceptAppointer { get; set; }

        /// <summary>
        /// Опции.
        /// </summary>
        AppointedConceptOptions Options { get; }

        /// <summary>
        /// Определения переопределённых усваиваний понятий, владельцами которых является данный государь понятий.
        /// </summary>
        IModelCollection<IConceptAppointer> CustomizedConceptAppointing { get; }

        /// <summary>
        /// Все определения взаимного усваивания понятий, в который входит данный элемент.
        /// </summary>
        IModelCollection<IOverlappedAppointedConcept> OverlappedAppointedConceptData { get; }

        /// <summary>
        /// Replaces the options of this appointed concept as a whole.
        /// </summary>
        void SetOptions(AppointedConceptOptions options);

        /// <summary>
        /// Гарантировать, что роль у элемента является переопределяемой.
        /// </summary>
        IOverlappedAppointedConcept EnsureRoleCustomizedConceptAppointing(IConceptAppointer obj);

        /// <summary>
        /// Получить определение усвоения понятий.
        /// </summary>
        IOverlappedAppointedConcept GetOverlappedAppointedConcept(IConceptAppointer obj);

        /// <summary>
        /// <para> 
        /// Убрать роль у элемента. Если элемент владеет всеми необходимыми ролями, то он удаляется.
        /// </para>
        /// </summary>
        bool RemoveRoleCustomizedConceptAppointing(IConceptAppointer obj);
    }
}
