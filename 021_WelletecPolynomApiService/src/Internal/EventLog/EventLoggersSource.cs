using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Wrapper.EventLogRecords;


using EventKind = Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.EventKind;
using IEventLogRecordsModelRegistry = Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.IEventLogRecordsModelRegistry;
using IPropertiesModelRegistry = Welletec.Polynom.Wrapper.Properties.Extensions.Model.IPropertiesModelRegistry;

namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    /// <summary>
    /// Builds one EventLogger and hands it to every entity logger, so all of them share one stack
    /// of session and transaction groups.
    /// </summary>
    public class EventLoggersSource
    {
        private readonly EventLogger _eventLogger;
        public EventLoggersSource(IEventLogRecordsModelRegistry eventLogRecordsModelRegistryLogWriter, IPropertiesModelRegistry propertiesModelRegistry)
        {
            // The own concept is read once and passed to the loggers that need it.
            var ownConcept = propertiesModelRegistry.ConceptsPackageRegistry.OwnConcept;
            _eventLogger = new EventLogger(eventLogRecordsModelRegistryLogWriter, propertiesModelRegistry);

            // The session and transaction loggers share the same EventLogger as the entity loggers
            // below.
            SessionLogger = new SessionLogger(_eventLogger, propertiesModelRegistry);
            TransactionLogger = new TransactionLogger(_eventLogger);

            ReferenceLogger = new ReferenceLogger(_eventLogger);
            PropertyDefinitionLogger = new PropertyDefinitionLogger(_eventLogger);
            ConceptLogger = new ConceptLogger(_eventLogger);
            LinkDefinitionLogger = new LinkDefinitionLogger(_eventLogger);
            CatalogLogger = new CatalogLogger(_eventLogger);
            
            ComparingConditionDefinitionLogger = new ComparingConditionDefinitionLogger(_eventLogger);
            
            GroupLogger = new GroupLogger(_eventLogger, ownConcept);
            DocumentGroupLogger = new DocumentGroupLogger(_eventLogger);
            ViewpointGroupLogger = new ViewpointGroupLogger(_eventLogger);
            PropDefGroupLogger = new PropDefGroupLogger(_eventLogger);
            LinkDefGroupLogger = new LinkDefGroupLogger(_eventLogger);

            RoleLogger = new RoleLogger(_eventLogger);
            UserLogger = new UserLogger(_eventLogger);
            DepartmentLogger = new DepartmentLogger(_eventLogger);
            PositionLogger = new PositionLogger(_eventLogger);

            ElementLogger = new ElementLogger(_eventLogger, ownConcept);
            DocumentLogger = new DocumentLogger(_eventLogger, ownConcept);
            ViewpointLogger = new ViewpointLogger(_eventLogger, ownConcept);
            FileLogger = new FileLogger(_eventLogger, ownConcept);
            
            // Composite loggers get this source itself so they can reach the other loggers; they
            // are created after the loggers above.
            PropertyOwnerLogger = new PropertyOwnerLogger(this);

            AccessControlLogger = new AccessControlLogger(this);
            ReferenceSecurityLogger = new ReferenceSecurityLogger(_eventLogger);
            CatalogSecurityLogger = new CatalogSecurityLogger(_eventLogger);
            DocumentCatalogSecurityLogger = new DocumentCatalogSecurityLogger(_eventLogger);
            ViewpointCatalogSecurityLogger = new ViewpointCatalogSecurityLogger(_eventLogger);
            GroupSecurityLogger = new GroupSecurityLogger(_eventLogger);
            DocumentGroupSecurityLogger = new DocumentGroupSecurityLogger(_eventLogger);
            ViewpointGroupSecurityLogger = new ViewpointGroupSecurityLogger(_eventLogger);
            DocumentCatalogLogger = new DocumentCatalogLogger(_eventLogger);
            ViewpointCatalogLogger = new ViewpointCatalogLogger(_eventLogger);
            ConceptAppointerLogger = new ConceptAppointerLogger(this);
            DocumentOwnerLogger = new DocumentOwnerLogger(this);

            MeasureEntityLogger = new MeasureEntityLogger(_eventLogger);
            MeasureUnitLogger = new MeasureUnitLogger(_eventLogger);
           
            // The enum item loggers receive PropertyDefinitionLogger, so it must be created before
            // them.
            EnumBoolItemLogger = new EnumBoolItemLogger(_eventLogger, PropertyDefinitionLogger);
            EnumDoubleItemLogger = new EnumDoubleItemLogger(_eventLogger, PropertyDefinitionLogger);
            EnumIntItemLogger = new EnumIntItemLogger(_eventLogger, PropertyDefinitionLogger);
            EnumStringItemLogger = new EnumStringItemLogger(_eventLogger, PropertyDefinitionLogger);

            LinkInstanceLogger = new LinkInstanceLogger(_eventLogger, ownConcept);
         
            StorageLogger = new StorageLogger(_eventLogger);
            
            FormulaGroupLogger = new FormulaGroupLogger(_eventLogger);
            FormulaLogger = new FormulaLogger(_eventLogger);
            // FormulaAppointerLogger also receives this source and is created after the formula
            // loggers.
            FormulaAppointerLogger = new FormulaAppointerLogger(this);

            PermissionLogger = new PermissionLogger(_eventLogger);
            
            ElementFactoryLogger = new ElementFactoryLogger(_eventLogger);
            ElementFactoryTableLogger = new ElementFactoryTableLogger(_eventLogger);
            ElementFactoryTableRowLogger = new ElementFactoryTableRowLogger(_eventLogger);
            
            ViewpointFactoryTableLogger = new ViewpointFactoryTableLogger(_eventLogger);
            ViewpointFactoryTableRowLogger = new ViewpointFactoryTableRowLogger(_eventLogger);
            
            ViewpointTableDefinitionLogger = new ViewpointTableDefinitionLogger(_eventLogger);

            RestrictedListLogger = new RestrictedListLogger(_eventLogger);
            
            SimilarCharactersTableLogger = new SimilarCharactersTableLogger(_eventLogger);
            SimilarCharactersLogger = new SimilarCharactersLogger(_eventLogger);
        }

        /// <summary>
        /// Активно ли ведение журнала
        /// </summary>
        public bool IsLoggingEnabled
        {
            // Passes through to the shared EventLogger; setting it throws while a transaction
            // group is open and the value changes.
            get => _eventLogger.IsLoggingEnabled;
            set => _eventLogger.IsLoggingEnabled = value;
        }

        #region EventLogger singletone calls

        /// <summary>
        /// Добавляет запись в журнал
        /// </summary>
        /// <param name="message">Сообщение</param>
        /// <param name="type">Тип</param>
        public void AddRecord(string message, EventRecordTypes type)
        {
            // Untyped record with no object and a default reference id, using the EventUndefined
            // template.
            _eventLogger.AddRecord(EventKind.EventUndefined, new[] { message }, 0, 0, type, default);
        }

        public void AddRecord(string message, EventRecordTypes type, CoreObjectIdentifier coreObjectIdentifier)
        {
            // Same record attached to an object by its object id and type id.
            _eventLogger.AddRecord(EventKind.EventUndefined, new[] { message }, coreObjectIdentifier.ObjectId, coreObjectIdentifier.TypeId, type, default);
        }

        #endregion EventLogger singletone calls

        #region Loggers for owners of properties

        /// <summary>
        /// Вариант функционала для журналирования сессий
        /// </summary>
        public SessionLogger SessionLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования транзакций
        /// </summary>
        public TransactionLogger TransactionLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования ссылок
        /// </summary>
        public ReferenceLogger ReferenceLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования определений свойства
        /// </summary>
        public PropertyDefinitionLogger PropertyDefinitionLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования концепций
        /// </summary>
        public ConceptLogger ConceptLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования определений категории свойств
        /// </summary>
        public LinkDefinitionLogger LinkDefinitionLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования каталогов объектов
        /// </summary>
        public CatalogLogger CatalogLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования определений сравнения
        /// </summary>
        public ComparingConditionDefinitionLogger ComparingConditionDefinitionLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования групп
        /// </summary>
        public GroupLogger GroupLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования групп документов
        /// </summary>
        public DocumentGroupLogger DocumentGroupLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования групп видов
        /// </summary>
        public ViewpointGroupLogger ViewpointGroupLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования групп определений категории свойств
        /// </summary>
        public PropDefGroupLogger PropDefGroupLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования групп определений категории ссылок
        /// </summary>
        public LinkDefGroupLogger LinkDefGroupLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования ролей
        /// </summary>
        public RoleLogger RoleLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования пользователей
        /// </summary>
        public UserLogger UserLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования подразделений
        /// </summary>
        public DepartmentLogger DepartmentLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования должностей
        /// </summary>
        public PositionLogger PositionLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования элементов
        /// </summary>
        public ElementLogger ElementLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования документов
        /// </summary>
        public DocumentLogger DocumentLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования видов
        /// </summary>
        public ViewpointLogger ViewpointLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования файлов на диске
        /// </summary>
        public FileLogger FileLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования владельцев свойств
        /// </summary>
        public PropertyOwnerLogger PropertyOwnerLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования управления доступом
        /// </summary>
        public AccessControlLogger AccessControlLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования ссылок
        /// </summary>
        public ReferenceSecurityLogger ReferenceSecurityLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования каталогов объектов
        /// </summary>
        public CatalogSecurityLogger CatalogSecurityLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования каталогов документов
        /// </summary>
        public DocumentCatalogSecurityLogger DocumentCatalogSecurityLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования каталогов видов
        /// </summary>
        public ViewpointCatalogSecurityLogger ViewpointCatalogSecurityLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования групп
        /// </summary>
        public GroupSecurityLogger GroupSecurityLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования групп документов
        /// </summary>
        public DocumentGroupSecurityLogger DocumentGroupSecurityLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования групп видов
        /// </summary>
        public ViewpointGroupSecurityLogger ViewpointGroupSecurityLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования каталогов документов
        /// </summary>
        public DocumentCatalogLogger DocumentCatalogLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования каталогов видов
        /// </summary>
        public ViewpointCatalogLogger ViewpointCatalogLogger { get; }        
        /// <summary>
        /// Вариант функционала для журналирования объектов-владельцев концепций
        /// </summary>
        public ConceptAppointerLogger ConceptAppointerLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования объектов-владельцев документа
        /// </summary>
        public DocumentOwnerLogger DocumentOwnerLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования единиц измерения
        /// </summary>
        public MeasureEntityLogger MeasureEntityLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования разделов классификатора единиц измерения
        /// </summary>
        public MeasureUnitLogger MeasureUnitLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования элементов перечислений да/нет
        /// </summary>
        public EnumBoolItemLogger EnumBoolItemLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования элементов перечислений вещественное число
        /// </summary>
        public EnumDoubleItemLogger EnumDoubleItemLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования элементов перечислений целое число
        /// </summary>
        public EnumIntItemLogger EnumIntItemLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования элементов перечислений строка
        /// </summary>
        public EnumStringItemLogger EnumStringItemLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования экземпляров категорий свойств
        /// </summary>
        public LinkInstanceLogger LinkInstanceLogger { get; }
        
        /// <summary>
        /// Вариант функционала для журналирования хранилищ
        /// </summary>
        public StorageLogger StorageLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования групп формул
        /// </summary>
        public FormulaGroupLogger FormulaGroupLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования формул
        /// </summary>
        public FormulaLogger FormulaLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования объектов-владельцев формул
        /// </summary>
        public FormulaAppointerLogger FormulaAppointerLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования разрешений
        /// </summary>
        public PermissionLogger PermissionLogger { get; }
        /// <summary>
        /// Вариант функционала для журналирования Сборщиков объектов
        /// </summary>
        public ElementFactoryLogger ElementFactoryLogger { get; }
        /// <summary>
        /// Logger for element factory tables.
        /// </summary>
        public ElementFactoryTableLogger ElementFactoryTableLogger { get; }
        /// <summary>
        /// Logger for element factory table rows.
        /// </summary>
        public ElementFactoryTableRowLogger ElementFactoryTableRowLogger { get; }
        
        /// <summary>
        /// Logger for viewpoint factory tables.
        /// </summary>
        public ViewpointFactoryTableLogger ViewpointFactoryTableLogger { get; }
        /// <summary>
        /// Logger for viewpoint factory table rows.
        /// </summary>
        public ViewpointFactoryTableRowLogger ViewpointFactoryTableRowLogger { get; }
        
        /// <summary>
        /// Logger for viewpoint table definitions.
        /// </summary>
        public ViewpointTableDefinitionLogger ViewpointTableDefinitionLogger { get; }

        /// <summary>
        /// Logger for restricted lists.
        /// </summary>
        public RestrictedListLogger RestrictedListLogger { get; }
        
        #region similart characters
        /// <summary>
        /// Logger for similar character tables.
        /// </summary>
        public SimilarCharactersTableLogger SimilarCharactersTableLogger { get; }
        
        /// <summary>
        /// Logger for similar character entries.
        /// </summary>
        public SimilarCharactersLogger SimilarCharactersLogger { get; }
        
        #endregion
        #endregion Loggers for owners of properties
    }   
}
