using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Security;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess
{
    /// <summary>
    /// Хранимый контекст бизнес-процесса, привязанный к элементу структуры.
    /// </summary>
    /// <seealso cref="ModelObject" />
    public class TicketStructureItemContextStorageStored : ModelObject, ITicketStructureItemContextStorageStored
    {
        /// <summary>
        /// The ticket model registry is passed to the base class as the model registry, and its
        /// members factory and concepts registry are reached through it.
        /// </summary>
        private readonly ITicketsModelRegistry _registry;
        private readonly IMembersFactory _membersFactory;
        private readonly IConceptAppointerBehavior _conceptAppointerBehavior;
        /// <summary>
        /// Members are held through weak references and rebuilt on demand by the members factory
        /// when the reference has been collected.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IPropertyOwner>> _realizersMember;
        private WeakReference<IStoredCollectionMember<IApprovementStageStored>> _approvementStagesMember;
        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="TicketStructureItemContextStorageStored"/> instance.
        /// </summary>
        public TicketStructureItemContextStorageStored(
            ITicketStructureItemContextStorageData data,
            ISubscriptionsManager subscriptionsManager,
            ITicketsModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            // The registry is stored before the members factory is read from it, and the behavior
            // object is created last, because it receives this partly built instance.
            _registry = registry;
            _membersFactory = _registry.MembersFactory;
            // All concept appointing logic is delegated to this behavior object, so the members
            // below only forward to it.
            _conceptAppointerBehavior = _registry.PropertiesModelRegistry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConceptAppointerBehavior(this);
        }

        #region IConceptAppointer

        /// <summary>
        /// Данные.
        /// </summary>
        public new ITicketStructureItemContextStorageData Data => (ITicketStructureItemContextStorageData)base.Data;

        /// <summary>
        /// Данные назначителя концептов.
        /// </summary>
        IConceptAppointerData IConceptAppointer.Data => Data;

        /// <summary>
        /// Признак обратного порядка концептов.
        /// </summary>
        /// <value>True, если порядок обратный, иначе false.
        /// </value>
        public bool IsReverseOrder { get => _conceptAppointerBehavior.IsReverseOrder; set => _conceptAppointerBehavior.IsReverseOrder = value; }

        /// <summary>
        /// Все назначенные концепты
        /// </summary>
        public IModelCollection<IAppointedConcept> AllAppointedConcepts => _conceptAppointerBehavior.AllAppointedConcepts;

        /// <summary>
        /// Назначенные концепты, с упорядочиванием
        /// </summary>
        public IModelCollection<IAppointedConcept> AppointedConcepts => _conceptAppointerBehavior.AppointedConcepts;

        /// <summary>
        /// Назначенные концепты
        /// </summary>
        public IModelCollection<IConcept> Concepts => _conceptAppointerBehavior.Concepts;

        /// <summary>
        /// Пользовательские назначенные концепты
        /// </summary>
        public IModelCollection<IAppointedConcept> CustomizedAppointedConcept => _conceptAppointerBehavior.CustomizedAppointedConcept;

        /// <summary>
        /// "Эффективные" назначенные концепты
        /// </summary>
        public IModelCollection<IAppointedConcept> EffectiveAppointedConcepts => _conceptAppointerBehavior.EffectiveAppointedConcepts;

        /// <summary>
        /// Перекрывающие концепты.
        /// </summary>
        public IModelCollection<IOverlappedAppointedConcept> OverlappedAppointedConceptData => _conceptAppointerBehavior.OverlappedAppointedConceptData;

        /// <summary>
        /// Всегда пустая коллекция.
        /// </summary>
        public IModelCollection<IConceptAppointer> SubAppointers => GetEmptyCollection<IConceptAppointer>();

        /// <summary>
        /// Реализаторы, вычисляемые по элементу структуры.
        /// </summary>
        public IModelCollection<IPropertyOwner> Realizers => _registry.CommonModelRegistry.MembersFactory.EnsureCalculatedCollectionMember<IPropertyOwner>(ref _realizersMember, this,
                CalculateRealizers, SubscribeRealizers, nameof(Realizers)).Collection;

        /// <summary>
        /// Realizers are recalculated from the current structure item each time the calculated
        /// member asks for them.
        /// </summary>
        private IEnumerable<IPropertyOwner> CalculateRealizers()
        {
            return _registry.GetTicketStructureItemContextStorageStoredRealizers(StructureItem);
        }

        /// <summary>
        /// No publishers are returned, so the realizers collection is not recalculated
        /// automatically when the structure item or its owners change.
        /// </summary>
        private IList<IPublisher> SubscribeRealizers()
        {
            return new List<IPublisher>();
        }

        /// <summary>
        /// Тип объекта, который может быть реализатором.
        /// </summary>
        public IRunTimeClass RealizersRunTimeClass
        {
            // Only objects of the ticket data runtime class are accepted as realizers.
            get { return TicketData.RunTimeClass(); }
        }

        /// <summary>
        /// Вышестоящий appointer. Всегда null.
        /// </summary>
        public IConceptAppointer SuperAppointer
        {
            // This context is the top of the appointer chain, so nothing is inherited from above.
            get { return null; }
        }

        /// <summary>
        /// Добавить концепт, в том числе прямое назначение
        /// </summary>
        /// <param name="concept">Концепт</param>
        public IAppointedConcept AddConcept(IConcept concept)
        {
            // The short overload appoints only directly, while CompleteCreate passes All for
            // predefined concepts.
            return AddConcept(concept, AppointedConceptOptions.AutoAddToElements);
        }

        /// <summary>
        /// Добавить концепт
        /// </summary>
        /// <param name="concept">Концепт</param>
        /// <param name="options">Опции назначения</param>
        public IAppointedConcept AddConcept(IConcept concept, AppointedConceptOptions options)
        {
            return _conceptAppointerBehavior.AddConcept(concept, options);
        }

        /// <summary>
        /// Удалить концепт (в том числе реализации).
        /// </summary>
        /// <param name="concept">Концепт</param>
        public bool RemoveConcept(IConcept concept)
        {
            // RemoveConcept calls the same behavior method as RemoveConceptAndItsOwnRealizations,
            // so the realizations of the concept are always removed as well.
            return _conceptAppointerBehavior.RemoveConceptAndItsOwnRealizations(concept);
        }

        /// <summary>
        /// Удалить концепт и реализации
        /// </summary>
        /// <param name="concept">Концепт</param>
        public bool RemoveConceptAndItsOwnRealizations(IConcept concept)
        {
            return _conceptAppointerBehavior.RemoveConceptAndItsOwnRealizations(concept);
        }

        /// <summary>
        /// Получить позицию назначенного концепта в коллекции пользовательских назначений
        /// </summary>
        /// <param name="appointedConcept">Назначенный концепт</param>
        public int CustomizedAppointedConceptIndexOf(IAppointedConcept appointedConcept)
        {
            return _conceptAppointerBehavior.CustomizedAppointedConceptIndexOf(appointedConcept);
        }

        /// <summary>
        /// Переместить назначенный концепт в коллекции пользовательских назначений
        /// </summary>
        /// <param name="oldIndex">Индекс назначения</param>
        /// <param name="index">Индекс для вставки</param>
        public void CustomizedAppointedConceptMove(int oldIndex, int index)
        {
            _conceptAppointerBehavior.CustomizedAppointedConceptMove(oldIndex, index);
        }

        /// <summary>
        /// Предоставляет список концептов, не назначенных, но автоматически назначаемых.
        /// </summary>
        public IEnumerable<IConcept> GetAutoAppointedConcepts()
        {
            return _conceptAppointerBehavior.GetAutoAppointedConcepts();
        }

        /// <summary>
        /// Получить назначение роли для объекта с гарантией наличия
        /// </summary>
        /// <param name="obj">Объект с ролью в качестве концепта для назначения</param>
        public IAppointedConcept EnsureRoleConcept(IConcept obj)
        {
            return _conceptAppointerBehavior.EnsureRoleConcept(obj);
        }

        /// <summary>
        /// Получить назначение роли
        /// </summary>
        /// <param name="obj">Объект с ролью в качестве концепта для назначения</param>
        public IAppointedConcept GetRoleConcept(IConcept obj)
        {
            return _conceptAppointerBehavior.GetRoleConcept(obj);
        }

        /// <summary>
        /// Удалить назначение роли
        /// </summary>
        /// <param name="obj">Объект с ролью в качестве концепта для назначения</param>
        /// <returns>True, если удалось, иначе false</returns>
        public bool RemoveRoleConcept(IConcept obj)
        {
            return _conceptAppointerBehavior.RemoveRoleConcept(obj);
        }

        /// <summary>
        /// Получить перекрывающее назначение для назначения роли с гарантией наличия
        /// </summary>
        /// <param name="obj">Назначение роли, которое будет перекрываться</param>
        public IOverlappedAppointedConcept EnsureRoleCustomizedAppointedConcept(IAppointedConcept obj)
        {
            return _conceptAppointerBehavior.EnsureRoleCustomizedAppointedConcept(obj);
        }

        /// <summary>
        /// Получить перекрывающее назначение для назначения роли.
        /// </summary>
        /// <param name="obj">Назначение роли, которое будет перекрываться</param>
        public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept obj)
        {
            return _conceptAppointerBehavior.GetOverlappedAppointedConcept(obj);
        }

        /// <summary>
        /// Удалить перекрывающее назначение роли
        /// </summary>
        /// <param name="obj">Назначение роли, которое будет перекрываться</param>
        /// <returns>True, если удалось, иначе false</returns>
        public bool RemoveRoleCustomizedAppointedConcept(IAppointedConcept obj)
        {
            return _conceptAppointerBehavior.RemoveRoleCustomizedAppointedConcept(obj);
        }

        /// <summary>
        /// Добавить перекрывающее назначение.
        /// </summary>
        /// <param name="appointedConcept">Назначение роли, которое будет перекрываться</param>
        /// <param name="useSort">Признак сортировки</param>
        public void AddOverlapped(IAppointedConcept appointedConcept, bool useSort)
        {
            _conceptAppointerBehavior.AddOverlapped(appointedConcept, useSort);
        }

        /// <summary>
        /// Удаление концепта из перекрытых.
        /// </summary>
        /// <param name="appointedConcept">Назначение роли, которое будет перекрываться</param>
        /// <param name="remove">только удаление</param>
        public void RemoveOverlapped(IAppointedConcept appointedConcept, bool remove = false)
        {
            _conceptAppointerBehavior.RemoveOverlapped(appointedConcept, remove);
        }

        /// <summary>
        /// Перемещение назначения.
        /// </summary>
        /// <param name="appointedConcept">Назначение роли, которое будет перекрываться</param>
        public void MoveAppointedConcept(IAppointedConcept appointedConcept)
        {
            _conceptAppointerBehavior.MoveAppointedConcept(appointedConcept);
        }

        /// <summary>
        /// Предоставляет список предопределенных концептов.
        /// </summary>
        public IList<IConcept> GetPredefinedConcepts()
        {
            return _conceptAppointerBehavior.GetPredefinedConcepts();
        }

        /// <summary>
        /// Получить позицию назначенного концепта в коллекции назначений
        /// </summary>
        /// <param name="appointedConcept">Назначенный концепт</param>
        public int AppointedConceptDataIndexOf(IAppointedConcept appointedConcept)
        {
            return _conceptAppointerBehavior.AppointedConceptDataIndexOf(appointedConcept);
        }

        /// <summary>
        /// Переместить назначенный концепт в коллекции назначений
        /// </summary>
        /// <param name="oldPosition">Индекс назначения</param>
        /// <param name="newPosition">Индекс для вставки</param>
        public void AppointedConceptDataMove(int oldPosition, int newPosition)
        {
            _conceptAppointerBehavior.AppointedConceptDataMove(oldPosition, newPosition);
        }

        /// <summary>
        /// Предоставляет назначение концепта объекту
        /// </summary>
        /// <param name="concept">Концепт</param>
        public IAppointedConcept GetAppointedConcept(IConcept concept)
        {
            return _conceptAppointerBehavior.GetAppointedConcept(concept);
        }

        /// <summary>
        /// The change notifications are left empty, so appointment changes here are not passed on
        /// to other appointers.
        /// </summary>
        public void OnAppointedConceptChangedRecursive()
        {
        }

        public void OnAppointedConceptChanged()
        {
        }

        /// <summary>
        /// Вызывается по завершению добавления или удаления назначения
        /// </summary>
        public void OnAppointedConceptChangedRecursiveIfInheritable(IAppointedConcept concept)
        {
        }

        #endregion IConceptAppointer

        #region IAccountableSecurityElementsContainerOwnerStored

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        IAccountableSecurityElementsContainerOwnerData IAccountableSecurityElementsContainerOwnerStored.Data => Data;

        /// <summary>
        /// Элемент структуры
        /// </summary>
        /// <value>
        /// Элемент структуры.
        /// </value>
        public IStructureItem StructureItem
        {
            // The structure item is resolved through the registry from the stored reference on
            // every read, so callers get no cached instance.
            get { return _registry.GetStructureItem(Data.StructureItem); }
        }

        #region ApprovementStages

        /// <summary>
        /// Gets the collection of approvement stages.
        /// </summary>
        /// <value>
        /// The collection approvement stages.
        /// </value>
        public IModelCollection<IApprovementStageStored> ApprovementStages
        {
            get
            {
                // The stored collection member is created on first access and re-created if the
                // weak reference has been collected, wrapping Data.ApprovementStages.
                return _membersFactory.EnsureStoredCollectionMember<IApprovementStageData, IApprovementStageStored>(
                    ref _approvementStagesMember, Data.ApprovementStages, this, nameof(ApprovementStages)).Collection;
            }
        }

        #endregion
        /// <summary>
        /// Контейнер разграничения доступа.
        /// </summary>
        /// <value>
        /// Контейнер разграничения доступа.
        /// </value>
        public IAccountableSecurityElementsContainerStored Container
        {
            // A new wrapper for the container data is created by the factory on every read, so two
            // reads can return different wrapper instances.
            get { return _registry.TicketsModelFactory.CreateAccountableSecurityElementsContainerStored(Data.Container); }
        }

        /// <summary>
        /// Создание стадии согласования для объекта системы.
        /// </summary>
        /// <param name="name">Название стадии.</param>
        /// <returns>IApprovementStageStored.</returns>
        public IApprovementStageStored CreateApprovementStage(string name)
        {
            // The registry creates the stage and links it to this context.
            return _registry.CreateApprovementStage(this, name);
        }

        #endregion

        /// <summary>
        /// Разрешение на редактирование бизнес-процесса
        /// </summary>
        public bool CanEditBusinessProcess
        {
            get { return Data.CanEditBusinessProcess; }
            set { Data.CanEditBusinessProcess = value; }
        }

        /// <summary>
        /// Only CanEditBusinessProcess is raised as a property change here; other member changes
        /// are handled by the base class alone.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            if (memberName == nameof(CanEditBusinessProcess))
                OnPropertyChanged(nameof(CanEditBusinessProcess));
        }

        /// <summary>
        /// Пометить объект на удаление
        /// </summary>
        public void Delete()
        {
            // Data.PrivateDelete is called directly and marks the object for deletion.
            Data.PrivateDelete();
        }

        /// <summary>
        /// Вычислить право пользователя на объект
        /// </summary>
        /// <returns>право доступа к данным менеджера заявок</returns>
        public Right? CalculateRight()
        {
            // The right is taken from the tickets manager data, not from this object, so every
            // context has the same right as the manager.
            var ticketManger = _registry.TicketsManager;
            // The subscription is made lazily on the first call and only once, so that right
            // changes on the manager data are raised for this object.
            if (_rightChangedEventProvider == null)
            {
                _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
                _rightChangedEventProvider.SubscribeFor(ticketManger.Data);
            }
            return ticketManger.Data.Right;
        }

        #region IIdentifiable
        /// <summary>Идентификатор.
        /// </summary>
        public Guid Id
        {
            get { return Data.Id; }
            set { Data.Id = value; }
        }
        #endregion

        /// <summary>
        /// Завершение создания: назначение предопределенных концептов.
        /// </summary>
        public void CompleteCreate()
        {
            // Every predefined concept is appointed with All options; this has to run after the
            // object is created, because the behavior reads the object's state.
            foreach (var concept in GetPredefinedConcepts())
            {
                AddConcept(concept, AppointedConceptOptions.AutoAddToElements | AppointedConceptOptions.Inheritable | AppointedConceptOptions.Predefined);
            }
        }
    }
}
