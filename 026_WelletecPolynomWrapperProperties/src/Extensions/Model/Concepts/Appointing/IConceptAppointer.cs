using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing
{
    /// <summary>
    /// Владелец усвоений понятий.
    /// </summary>
    public interface IConceptAppointer : IAbleToHaveId, IPublisher, ISubscriptionMember
    {
        /// <summary>
        /// Данные.
        /// </summary>
        IConceptAppointerData Data { get; }

        /// <summary>
        /// Находится ли усваиваемые понятия в обратном порядке.
        /// </summary>
        bool IsReverseOrder { get; set; }

        /// <summary>
        /// Понятия, которые данный владелец усвоений понятий перенимает от своего государя.
        /// </summary>
        IModelCollection<IAppointedConcept> AllAppointedConcepts { get; }

        /// <summary>
        /// Понятия, которые данный владелец усвоений понятий перенимает полностью от своего государя.
        /// </summary>
        IModelCollection<IAppointedConcept> AppointedConcepts { get; }

        /// <summary>
        /// Усваиваемые понятия
        /// </summary>
        IModelCollection<IConcept> Concepts { get; }

        /// <summary>
        /// <para>Понятия - переопределённые усвоения понятий, которые данный владелец усвоений понятий переопределяет у своего государя.</para>
        /// <para> 
        /// Для данного владельца усвоений понятий создаваемы определения переопределённых усвоений понятий.
        /// </para>
        /// </summary>
        IModelCollection<IAppointedConcept> CustomizedAppointedConcept { get; }

        /// <summary>
        /// Действующие усваиваемые понятия.
        /// </summary>
        IModelCollection<IAppointedConcept> EffectiveAppointedConcepts { get; }

        /// <summary>
        /// Определения взаимного усваивания понятий.
        /// </summary>
        IModelCollection<IOverlappedAppointedConcept> OverlappedAppointedConceptData { get; }

        /// <summary>
        /// Подчинённые владельцы усвоения понятий.
        /// </summary>
        IModelCollection<IConceptAppointer> SubAppointers { get; }

        /// <summary>
        /// Владельцы достоинств понятия, которые используют данного владельца усвоений понятий..
        /// </summary>
        IModelCollection<IPropertyOwner> Realizers { get; }

        /// <summary>
        /// Run-time class of the property owners that use this appointer.
        /// </summary>
        IRunTimeClass RealizersRunTimeClass { get; }

        /// <summary>
        /// Parent appointer from which appointed concepts are inherited.
        /// </summary>
        IConceptAppointer SuperAppointer { get; }

        /// <summary>
        /// Принять понятие.
        /// </summary>
        IAppointedConcept AddConcept(IConcept concept);

        /// <summary>
        /// Accepts a concept with explicit options; the overload without options takes the
        /// defaults.
        /// </summary>
        IAppointedConcept AddConcept(IConcept concept, AppointedConceptOptions options);

        /// <summary>
        /// Убрать понятие.
        /// </summary>
        bool RemoveConcept(IConcept concept);

        /// <summary>
        /// Removes the concept together with the realizations that this owner made itself.
        /// </summary>
        bool RemoveConceptAndItsOwnRealizations(IConcept concept);

        /// <summary>
        /// Определить местоположение определения переопределённого усвоения понятию, владельцем которого является данный владелец усвоений понятий .
        /// ВНИМАНИЕ. В этот метод передавать можно только принадлежащие данному владельцу усвоений понятий определения переопределённых усвоений понятий.
        /// </summary>
        int CustomizedAppointedConceptIndexOf(IAppointedConcept appointedConcept);

        /// <summary>
        /// <para>Переместить определение переопределённого усвоения понятию, владельцем которого является данный владелец усвоений понятий .</para>
        /// <para>ВНИМАНИЕ. В этот метод передавать можно только принадлежащие данному владельцу усвоений понятий определения переопределённых усвоений понятий.</para>
        /// </summary>
        void CustomizedAppointedConceptMove(int oldIndex, int index);

        /// <summary>
        /// Получить всех усованиваемых понятий.
        /// </summary>
        IEnumerable<IConcept> GetAutoAppointedConcepts();

        /// <summary>
        /// Гарантировать, что роль у элемента является новой.
        /// </summary>
        IAppointedConcept EnsureRoleConcept(IConcept obj);

        /// <summary>
        /// Получить определение усвоения понятия.
        /// </summary>
        IAppointedConcept GetRoleConcept(IConcept obj);

        /// <summary>
        /// <para> 
        /// Убрать роль у элемента. Если элемент владеет всеми необходимыми ролями, то он удаляется.
        /// </para>
        /// </summary>
        bool RemoveRoleConcept(IConcept obj);

        /// <summary>
        /// <para>Гарантировать, что роль у элемента является переопределённым.</para>
        /// 
        /// <para>ВНИМАНИЕ. Роль будет присвоена только тогда, когда данное усвоение понятия найдено по меньшей мере у одного госудаоя усвоений понятий,
        /// выше в рекурсии усвоений.</para>
        /// </summary>
        IOverlappedAppointedConcept EnsureRoleCustomizedAppointedConcept(IAppointedConcept obj);

        /// <summary>
        /// Получить определение взаимного усвоения понятия.
        /// </summary>
        IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept obj);

        /// <summary>
        /// <para> 
        /// Убрать роль у элемента. Если элемент владеет всеми необходимыми ролями, то он удаляется.
        /// </para>
        /// </summary>
        bool RemoveRoleCustomizedAppointedConcept(IAppointedConcept obj);

        /// <summary>
        /// Adds a mutual appointing for the concept; useSort controls whether the list is sorted
        /// again.
        /// </summary>
        void AddOverlapped(IAppointedConcept appointedConcept, bool useSort);

        /// <summary>
        /// Removes the mutual appointing; remove also deletes the definition object itself.
        /// </summary>
        void RemoveOverlapped(IAppointedConcept appointedConcept, bool remove = false);

        /// <summary>
        /// Moves an appointed concept within this appointer's list.
        /// </summary>
        void MoveAppointedConcept(IAppointedConcept appointedConcept);

        /// <summary>
        /// Получить заранее определённые понятия.
        /// </summary>
        IList<IConcept> GetPredefinedConcepts();

        /// <summary>
        /// Определить местоположение определения усвоения понятия, владельцем которого является данный владелец усвоений понятий .
        /// ВНИМАНИЕ. В этот метод передавать можно только принадлежащие данному владельцу усвоений понятий определение усвоения понятия.
        /// </summary>
        int AppointedConceptDataIndexOf(IAppointedConcept appointedConcept);

        /// <summary>
        /// <para>Переместить определение усвоения понятию, владельцем которого является данный владелец усвоений понятий .</para>
        /// <para>ВНИМАНИЕ. В этот метод передавать можно только принадлежащие данному владельцу усвоений понятий определения усвоений понятий.</para>
        /// </summary>
        void AppointedConceptDataMove(int oldPosition, int newPosition);

        /// <summary>
        /// Получить усвоение понятия.
        /// </summary>
        IAppointedConcept GetAppointedConcept(IConcept concept);

        /// <summary>
        /// Raises the change notice here and in all sub-appointers.
        /// </summary>
        void OnAppointedConceptChangedRecursive();

        /// <summary>
        /// Raises the change notice for this appointer only.
        /// </summary>
        void OnAppointedConceptChanged();

        /// <summary>
        /// Passes the change on to sub-appointers only when the concept is inheritable.
        /// </summary>
        void OnAppointedConceptChangedRecursiveIfInheritable(IAppointedConcept concept);
    }
}
