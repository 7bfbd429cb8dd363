using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.TreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts
{
    /// <summary>
    /// Фабрика объектов пакета.
    /// </summary>
    public interface IConceptsPackageFactory : IModelObjectsFactory, IDisposable
    {
        /// <summary>
        /// Обеспечивает взаимное усвоение понятий.
        /// </summary>
        IOverlappedAppointedConcept CreateOverlappedAppointedConcept(IOverlappedAppointedConceptData data);

        /// <summary>
        /// Создаёт усваиваемое понятие.
        /// </summary>
        IAppointedConcept CreateAppointedConcept(IAppointedConceptData data);

        /// <summary>
        /// Создаёт новое понятие.
        /// </summary>
        IConcept CreateConcept(IConceptData data);

        /// <summary>
        /// Создание понятия-связывания
        /// </summary>
        IConceptToConcept CreateConceptToConcept(IConceptToConceptData data);

        /// <summary>
        /// Создать менеджер понятий.
        /// </summary>
        IConceptManager CreateConceptManager(IConceptManagerData data);

        /// <summary>
        /// Создаёт новое достоинство понятия.
        /// </summary>
        IConceptPropertySource CreateConceptPropertySource(IConceptPropertySourceData data);

        /// <summary>
        /// Создаёт новое динамически насаженное понятие.
        /// </summary>
        IConceptClonedImpl CreateConceptClonedImpl(IConceptClonedImplData data);

        /// <summary>
        /// Создаёт узел с поведением для произвольного государя понятий.
        /// </summary>
        IConceptAppointerBehavior CreateConceptAppointerBehavior(IConceptAppointer conceptAppointer);
    }
}
