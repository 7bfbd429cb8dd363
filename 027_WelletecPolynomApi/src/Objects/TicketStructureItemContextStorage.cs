/*
 * Client-side holder of responsible-user settings for a structure item. It also acts as a concept
 * appointer and as an owner of an accountable-elements container. Read-only links pass their
 * backing fields to RequestData, and collections pass theirs to EnsureManagedCollection. The three
 * writable flags go through SendData on write and are also exposed by index in GetValue. SetValue
 * is the single entry that fills fields by index. Every command method forwards to ProxyClient
 * with a metadata descriptor and its arguments, and none of them changes local fields.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using System;
using System.ComponentModel;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Хранилище настроек ответственных для объекта структуры
    /// </summary>
    internal class TicketStructureItemContextStorage : ApiObject, ITicketStructureItemContextStorage
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public TicketStructureItemContextStorage(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        #region Реализация ITicketStructureItemContextStorage

        /// <summary>
        /// Контекст объекта структуры
        /// </summary>
        public IStructureItem StructureItem => RequestData(Meta.TicketStructureItemContextStorage.StructureItem, ref _structureItem);

        /// <summary>
        /// Объект структуры, от которого наследуется настройка
        /// </summary>
        public IStructureItem InheritedFrom => RequestData(Meta.TicketStructureItemContextStorage.InheritedFrom, ref _inheritedFrom);

        /// <summary>
        /// Корневая ли это настройка
        /// </summary>
        public Boolean IsRoot => RequestData(Meta.TicketStructureItemContextStorage.IsRoot, ref _isRoot);

        /// <summary>
        /// Независимая ли настройка (не наследуемая)
        /// </summary>
        public Boolean IsOverriden
        {
            // Reading and writing use the same descriptor and the same field. SetValue fills this
            // field by index, and GetValue exposes it by index.
            get { return RequestData(Meta.TicketStructureItemContextStorage.IsOverriden, ref _isOverriden); }
            // The write is not a plain field assignment: SendData receives the descriptor, the
            // field by reference and the new value together.
            set { SendData(Meta.TicketStructureItemContextStorage.IsOverriden, ref _isOverriden, value); }
        }

        /// <summary>
        /// Контейнер ответственных
        /// </summary>
        public IAccountableSecurityElementsContainer Container => RequestData(Meta.TicketStructureItemContextStorage, Meta.IntfAccountableSecurityElementsContainerOwner.Container, ref _container);

        /// <summary>
        /// Стадии согласования заявки
        /// </summary>
        public IApiReadOnlyCollection<IApprovementStage> ApprovementStages => EnsureManagedCollection<IApprovementStage>(Meta.TicketStructureItemContextStorage.ApprovementStages, ref _approvementStages);

        /// <summary>
        /// Разрешено ли редактировать бизнес-процесс заявки
        /// </summary>
        public Boolean CanEditBusinessProcess
        {
            // Same getter/setter pattern as IsOverriden, with its own descriptor and field.
            get { return RequestData(Meta.TicketStructureItemContextStorage.CanEditBusinessProcess, ref _canEditBusinessProcess); }
            set { SendData(Meta.TicketStructureItemContextStorage.CanEditBusinessProcess, ref _canEditBusinessProcess, value); }
        }

        /// <summary>
        /// Назначенные понятия
        /// </summary>
        public IApiReadOnlyCollection<IAppointedConcept> AppointedConcepts => EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.AppointedConcepts, ref _appointedConcepts);

        /// <summary>
        /// Понятия, назначенные в рамках всех распределителей
        /// </summary>
        public IApiReadOnlyCollection<IAppointedConcept> AllAppointedConcepts => EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.AllAppointedConcepts, ref _allAppointedConcepts);

        /// <summary>
        /// Эффективные назначенные понятия
        /// </summary>
        public IApiReadOnlyCollection<IAppointedConcept> EffectiveAppointedConcepts => EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.EffectiveAppointedConcepts, ref _effectiveAppointedConcepts);

        /// <summary>
        /// Понятия, назначенные в рамках распределителя
        /// </summary>
        public IApiReadOnlyCollection<IConcept> Concepts => EnsureManagedCollection<IConcept>(Meta.IntfConceptAppointer.Concepts, ref _concepts);

        /// <summary>
        /// Родительский распределитель понятий
        /// </summary>
        public IConceptAppointer SuperAppointer => RequestData(Meta.TicketStructureItemContextStorage, Meta.IntfConceptAppointer.SuperAppointer, ref _superAppointer);

        /// <summary>
        /// Дочерние распределители понятий
        /// </summary>
        public IApiReadOnlyCollection<IConceptAppointer> SubAppointers => EnsureManagedCollection<IConceptAppointer>(Meta.IntfConceptAppointer.SubAppointers, ref _subAppointers);

        /// <summary>
        /// Перекрывает ли назначенные в рамках распределителя понятия, назначенные на уровне выше
        /// </summary>
        public Boolean IsReverseOrder
        {
            // IsReverseOrder is declared by the concept appointer interface. Both accessors
            // therefore put this type's meta in front of the interface descriptor, the same
            // pairing SetValue and GetValue use to match its index.
            get { return RequestData(Meta.TicketStructureItemContextStorage, Meta.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder); }
            set { SendData(Meta.TicketStructureItemContextStorage, Meta.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder, value); }
        }

        /// <summary>
        /// Ид
        /// </summary>
        public Guid Id => RequestData(Meta.TicketStructureItemContextStorage, Meta.IntfAbleToHaveId.Id, ref _id);

        /// <summary>
        /// Создает стадию согласования
        /// </summary>
        public IApprovementStage CreateApprovementStage(String name)
        {
            // The new stage comes back from ProxyClient; the _approvementStages field is not
            // touched here.
            return ProxyClient.Execute<IApprovementStage, ITicketStructureItemContextStorage>(this, Meta.TicketStructureItemContextStorage.CreateApprovementStageByName, name);
        }

        /// <summary>
        /// Добавляет назначенное понятие
        /// </summary>
        public IAppointedConcept AddAppointedConcept(IConcept concept)
        {
            // The concept-appointer commands from here on use IntfConceptAppointer descriptors and
            // send one argument each. The first generic argument is the result type and the second
            // is the calling interface.
            return ProxyClient.Execute<IAppointedConcept, ITicketStructureItemContextStorage>(this, Meta.IntfConceptAppointer.AddAppointedConceptByConcept, concept);
        }

        /// <summary>
        /// Удаляет назначенное понятие. Возвращает результат выполнения операции
        /// </summary>
        public Boolean RemoveAppointedConcept(IConcept concept)
        {
            // The Boolean comes straight from ProxyClient. The local concept collections stay as
            // they are, whichever value is returned.
            return ProxyClient.Execute<Boolean, ITicketStructureItemContextStorage>(this, Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept, concept);
        }

        /// <summary>
        /// Удаляет понятие и все отпочковавшиеся прецеденты данного распределителя понятий. Возвращает результат выполнения операции
        /// </summary>
        public Boolean RemoveConceptAndItsOwnRealizations(IConcept concept)
        {
            // Same call shape as RemoveAppointedConcept, under a separate descriptor.
            return ProxyClient.Execute<Boolean, ITicketStructureItemContextStorage>(this, Meta.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept, concept);
        }

        /// <summary>
        /// Возвращает назначенное понятие по понятию 
        /// </summary>
        public IAppointedConcept GetAppointedConcept(IConcept concept)
        {
            return ProxyClient.Execute<IAppointedConcept, ITicketStructureItemContextStorage>(this, Meta.IntfConceptAppointer.GetAppointedConceptByConcept, concept);
        }

        /// <summary>
        /// Рассчитывает пересечение назначенного понятия
        /// </summary>
        public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept appointedConcept)
        {
            // Takes an appointed concept rather than a concept and returns the overlap result that
            // ProxyClient produces.
            return ProxyClient.Execute<IOverlappedAppointedConcept, ITicketStructureItemContextStorage>(this, Meta.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept, appointedConcept);
        }

        #endregion

        #region Свойства и методы  

        /// <summary>
        /// Установить
        /// </summary>
        protected override bool SetValue(Byte index, object value)
        {
            // Indices are tried in a fixed order, base class first and then each field below. The
            // first match wins, so an index the base class claims never reaches these branches.
            if (base.SetValue(index, value))
            {
                // вызываем метод базового класса
                return true;
            }

            if (Meta.TicketStructureItemContextStorage.StructureItem.Match(index))
            {
                // Reference-typed fields accept null. A value of another type throws
                // InvalidCastException.
                _structureItem = (IStructureItem)value;
                return true;
            }
            if (Meta.TicketStructureItemContextStorage.InheritedFrom.Match(index))
            {
                _inheritedFrom = (IStructureItem)value;
                return true;
            }
            if (Meta.TicketStructureItemContextStorage.IsRoot.Match(index))
            {
                // Boolean fields are unboxed, so a null value throws NullReferenceException and a
                // boxed value of another type throws InvalidCastException.
                _isRoot = (Boolean)value;
                return true;
            }
            if (Meta.TicketStructureItemContextStorage.IsOverriden.Match(index))
            {
                _isOverriden = (Boolean)value;
                return true;
            }
            // Interface-declared members match on this type's meta plus the index. Members
            // declared on the storage itself match on the index alone.
            if (Meta.IntfAccountableSecurityElementsContainerOwner.Container.Match(Meta.TicketStructureItemContextStorage, index))
            {
                _container = (IAccountableSecurityElementsContainer)value;
                return true;
            }
            if (Meta.TicketStructureItemContextStorage.CanEditBusinessProcess.Match(index))
            {
                _canEditBusinessProcess = (Boolean)value;
                return true;
            }
            if (Meta.IntfConceptAppointer.SuperAppointer.Match(Meta.TicketStructureItemContextStorage, index))
            {
                _superAppointer = (IConceptAppointer)value;
                return true;
            }
            if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.TicketStructureItemContextStorage, index))
            {
                _isReverseOrder = (Boolean)value;
                return true;
            }
            // Id has only a getter, and this branch is the only place in the class that assigns
            // _id; a null value would throw on unboxing.
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.TicketStructureItemContextStorage, index))
            {
                _id = (Guid)value;
                return true;
            }
            // No collection field has a branch here; those fields are reached only through
            // EnsureManagedCollection.
            return false;
        }

        /// <summary>
        /// Read counterpart of SetValue, limited to the three properties that have setters:
        /// IsOverriden, CanEditBusinessProcess and IsReverseOrder. Any other index falls through
        /// after the base class declines it.
        /// </summary>
        protected override bool GetValue(Byte index, out object value)
        {
            // The base class must assign value as an out parameter. If none of the branches below
            // matches, value keeps what the base call put there.
            if (base.GetValue(index, out value))
            {
                // вызываем метод базового класса
                return true;
            }

            if (Meta.TicketStructureItemContextStorage.IsOverriden.Match(index))
            {
                 // The Boolean is boxed into the object out parameter.
                 value = _isOverriden;
                return true;
            }
            if (Meta.TicketStructureItemContextStorage.CanEditBusinessProcess.Match(index))
            {
                 value = _canEditBusinessProcess;
                return true;
            }
            if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.TicketStructureItemContextStorage, index))
            {
                 value = _isReverseOrder;
                return true;
            }
            // False with value as left by the base class; callers should not rely on value in that
            // case.
            return false;
        }

        #endregion
        #region Поля
        
        /// <summary>
        /// Backing fields passed by reference to RequestData, SendData or EnsureManagedCollection.
        /// Value-typed ones hold their default until SetValue assigns them.
        /// </summary>
        private IStructureItem _structureItem;
        private IStructureItem _inheritedFrom;
        private Boolean _isRoot;
        private Boolean _isOverriden;
        private IAccountableSecurityElementsContainer _container;
        /// <summary>
        /// Used only by the ApprovementStages getter; SetValue never assigns it.
        /// </summary>
        private ManagedApiCollection _approvementStages;
        private Boolean _canEditBusinessProcess;
        /// <summary>
        /// These four concept collections are keyed by IntfConceptAppointer descriptors, not by the
        /// storage's own meta.
        /// </summary>
        private ManagedApiCollection _appointedConcepts;
        private ManagedApiCollection _allAppointedConcepts;
        private ManagedApiCollection _effectiveAppointedConcepts;
        private ManagedApiCollection _concepts;
        private IConceptAppointer _superAppointer;
        private ManagedApiCollection _subAppointers;
        private Boolean _isReverseOrder;
        /// <summary>
        /// Default Guid until SetValue assigns it for the Id index.
        /// </summary>
        private Guid _id;
        
        #endregion
    }
}
