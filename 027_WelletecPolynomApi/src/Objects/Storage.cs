/*
 * Mirrors one storage object of the host process as a client-side proxy. Each property getter
 * passes its metadata descriptor and a private backing field to RequestData, and each setter
 * passes them with the new value to SendData. The operations are forwarded through
 * ProxyClient.Execute. SetValue, GetValue and their Manual counterparts are the index-keyed side
 * of the same fields: a byte index is matched against the Meta.Storage descriptors, the base class
 * is consulted first, and the matching field is written or read. GetValue answers only for
 * properties that have setters, and ComponentLibrary is reached only through the Manual pair.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;
using System;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Read-only properties such as Server, Port or Version have no SendData path; their fields
    /// change only when SetValue is called with the matching index.
    /// </summary>
    internal class Storage : ApiObject, IStorage
    {
        /// <summary>
        /// Handled by GetValueManual and SetValueManual instead of the plain pair, and bypassed by
        /// the property while Environment.PolynomIsLibrary is true.
        /// </summary>
        private string _componentLibrary;
        private string _elementFactoryConnectionSettings;
        private bool _recalculateDoubleAfterMeasureUnitChanged;
        private string _server;
        private int _port;
        private string _database;
        private string _dbmsType;
        private ISimilarCharactersTable _similarCharactersTable;
        private CanDoEnum _allowDuplicateNames;
        private CanDoEnum _allowPropertyDefinitionDuplicateNames;
        private string _version;
        private DateTime _dateOfCreation;
        private CanDoEnum _doAutoCreatePart;
        /// <summary>
        /// Passed by reference to EnsureManagedCollection from AllDataPatches; no index in SetValue
        /// or GetValue touches it.
        /// </summary>
        private ManagedApiCollection _allDataPatches;
        /// <summary>
        /// Described by the shared IntfAbleToHaveId interface metadata rather than by a Storage
        /// member, so every lookup pairs it with Meta.Storage.
        /// </summary>
        private Guid _id;

        /// <summary>
        /// Конструктор для формирования объекта в процессе
        /// </summary>
        /// <param name="apiObjectMeta">мета-данные класса объекта</param>
        /// <param name="objectId">идентификатор объекта в процессе</param>
        public Storage(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Библиотека компонентов.
        /// </summary>
        public string ComponentLibrary
        {
            get
            {
                // In library mode the environment path is returned and RequestData is not called,
                // so _componentLibrary plays no part on this branch.
                if (Environment.PolynomIsLibrary)
                    return Environment.ComponentLibraryForLibraryModePath;
                else
                    return RequestData(Meta.Storage.ComponentLibrary, ref _componentLibrary);
            }
            set
            {
                // In library mode the assignment is dropped without error: nothing is sent, the
                // field keeps its old content, and a later get still returns the environment path.
                if (!Environment.PolynomIsLibrary)
                {
                    SendData(Meta.Storage.ComponentLibrary, ref _componentLibrary, value);
                }
            }
        }

        /// <summary>
        /// Строка параметров подключения к хранилищу.
        /// </summary>
        public string ElementFactoryConnectionSettings
        {
            get
            {
                return RequestData(Meta.Storage.ElementFactoryConnectionSettings, ref _elementFactoryConnectionSettings);
            }
            set
            {
                SendData(Meta.Storage.ElementFactoryConnectionSettings, ref _elementFactoryConnectionSettings, value);
            }
        }

        /// <summary>
        /// Пересчитывать вычисляемые свойства базовой системы единиц измерения после изменения первичной единицы измерения.
        /// </summary>
        public bool RecalculateDoubleAfterMeasureUnitChanged
        {
            get
            {
                return RequestData(Meta.Storage.RecalculateDoubleAfterMeasureUnitChanged, ref _recalculateDoubleAfterMeasureUnitChanged);
            }
            set
            {
                SendData(Meta.Storage.RecalculateDoubleAfterMeasureUnitChanged, ref _recalculateDoubleAfterMeasureUnitChanged, value);
            }
        }

        /// <summary>
        /// Сервер для подключения к базе данных.
        /// </summary>
        public string Server
        {
            get
            {
                return RequestData(Meta.Storage.Server, ref _server);
            }
        }

        /// <summary>
        /// Порт для подключения к базе данных.
        /// </summary>
        public int Port
        {
            get
            {
                return RequestData(Meta.Storage.Port, ref _port);
            }
        }

        /// <summary>
        /// Имя базы данных.
        /// </summary>
        public string Database
        {
            get
            {
                return RequestData(Meta.Storage.Database, ref _database);
            }
        }

        /// <summary>
        /// Тип СУБД.
        /// </summary>
        public string DbmsType
        {
            get
            {
                return RequestData(Meta.Storage.DbmsType, ref _dbmsType);
            }
        }

        /// <summary>
        /// Таблица похожих символов.
        /// </summary>
        public ISimilarCharactersTable SimilarCharactersTable
        {
            get
            {
                return RequestData(Meta.Storage.SimilarCharactersTable, ref _similarCharactersTable);
            }
        }

        /// <summary>
        /// Системная настройка, разрешающая задание полностью совпадающих наименований для данного объекта.
        /// </summary>
        public CanDoEnum AllowDuplicateNames
        {
            // Distinct from AllowPropertyDefinitionDuplicateNames below despite the shared
            // summary; each setting has its own descriptor and field.
            get
            {
                return RequestData(Meta.Storage.AllowDuplicateNames, ref _allowDuplicateNames);
            }
            set
            {
                SendData(Meta.Storage.AllowDuplicateNames, ref _allowDuplicateNames, value);
            }
        }

        /// <summary>
        /// Системная настройка, разрешающая задание полностью совпадающих наименований для данного объекта.
        /// </summary>
        public CanDoEnum AllowPropertyDefinitionDuplicateNames
        {
            get
            {
                return RequestData(Meta.Storage.AllowPropertyDefinitionDuplicateNames, ref _allowPropertyDefinitionDuplicateNames);
            }
            set
            {
                SendData(Meta.Storage.AllowPropertyDefinitionDuplicateNames, ref _allowPropertyDefinitionDuplicateNames, value);
            }
        }

        /// <summary>
        /// Версия базы данных.
        /// </summary>
        public string Version
        {
            get
            {
                return RequestData(Meta.Storage.Version, ref _version);
            }
        }

        /// <summary>
        /// Дата и время создания базы данных.
        /// </summary>
        public DateTime DateOfCreation
        {
            get
            {
                return RequestData(Meta.Storage.DateOfCreation, ref _dateOfCreation);
            }
        }

        /// <summary>
        /// Системная настройка, разрешающая автоматическое размещение деталей в сборки или типаж.
        /// </summary>
        public CanDoEnum DoAutoCreatePart
        {
            get
            {
                return RequestData(Meta.Storage.DoAutoCreatePart, ref _doAutoCreatePart);
            }
            set
            {
                SendData(Meta.Storage.DoAutoCreatePart, ref _doAutoCreatePart, value);
            }
        }

        /// <summary>
        /// Справочник всех патчей данных
        /// </summary>
        public IApiReadOnlyCollection<IDataPatch> AllDataPatches
        {
            get
            {
                // The typed read-only view is produced here, while the backing field stays the
                // untyped ManagedApiCollection handed to EnsureManagedCollection.
                return EnsureManagedCollection<IDataPatch>(Meta.Storage.AllDataPatches, ref _allDataPatches);
            }
        }

        /// <summary>
        /// Uses the RequestData overload that takes the class meta plus the interface member, the
        /// same pairing SetValue uses with Match(Meta.Storage, index).
        /// </summary>
        public Guid Id => RequestData(Meta.Storage, Meta.IntfAbleToHaveId.Id, ref _id);

        /// <summary>Проверяет, существует ли объект определения свойства с тем же самым именем в хранилище.</summary>
        public bool IsPropertyDefinitionWithNameExists(string name) => ProxyClient.Execute<bool, IStorage>(this, Meta.Storage.IsPropertyDefinitionWithNameExistsByName, name);

        /// <summary>
        /// Name, description and id are passed in the order named by the
        /// CreateDataPatchByNameAndDescriptionAndId descriptor; a null id is forwarded unchanged.
        /// </summary>
        public IDataPatch CreateDataPatch(string name, string description, Guid? id = null) => ProxyClient.Execute<IDataPatch, IStorage>(this, Meta.Storage.CreateDataPatchByNameAndDescriptionAndId, name, description, id);

        /// <summary>
        /// The result is the IAsyncOperation handle returned by Execute; no arguments besides this
        /// object are passed.
        /// </summary>
        public IAsyncOperation RecalculateAllRightsAsync() => ProxyClient.Execute<IAsyncOperation, IStorage>(this, Meta.Storage.RecalculateAllRightsAsync);

        /// <summary>
        /// Writes an incoming value into the field whose descriptor matches index and returns true;
        /// false means neither the base class nor any Storage field owns the index. Each cast
        /// throws if the boxed value has another type, and null throws for the bool, int, enum,
        /// DateTime and Guid fields, while string and interface fields accept it.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;
            // Checks run top to bottom and the first matching descriptor wins, so a new field
            // needs its own Match block before the final return.
            if (Meta.Storage.ElementFactoryConnectionSettings.Match(index))
            {
                _elementFactoryConnectionSettings = (string)value;
                return true;
            }
            if (Meta.Storage.RecalculateDoubleAfterMeasureUnitChanged.Match(index))
            {
                _recalculateDoubleAfterMeasureUnitChanged = (bool)value;
                return true;
            }
            if (Meta.Storage.Server.Match(index))
            {
                _server = (string)value;
                return true;
            }
            if (Meta.Storage.Port.Match(index))
            {
                _port = (int)value;
                return true;
            }
            if (Meta.Storage.Database.Match(index))
            {
                _database = (string)value;
                return true;
            }
            if (Meta.Storage.DbmsType.Match(index))
            {
                _dbmsType = (string)value;
                return true;
            }
            if (Meta.Storage.SimilarCharactersTable.Match(index))
            {
                _similarCharactersTable = (ISimilarCharactersTable)value;
                return true;
            }
            if (Meta.Storage.AllowDuplicateNames.Match(index))
            {
                _allowDuplicateNames = (CanDoEnum)value;
                return true;
            }
            if (Meta.Storage.AllowPropertyDefinitionDuplicateNames.Match(index))
            {
                _allowPropertyDefinitionDuplicateNames = (CanDoEnum)value;
                return true;
            }
            if (Meta.Storage.Version.Match(index))
            {
                _version = (string)value;
                return true;
            }
            if (Meta.Storage.DateOfCreation.Match(index))
            {
                _dateOfCreation = (DateTime)value;
                return true;
            }
            if (Meta.Storage.DoAutoCreatePart.Match(index))
            {
                _doAutoCreatePart = (CanDoEnum)value;
                return true;
            }
            // Matched with the class-qualified overload because the Id descriptor belongs to the
            // interface metadata, not to Meta.Storage.
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.Storage, index))
            {
                _id = (Guid)value;
                return true;
            }
            // Reached for ComponentLibrary as well, since that index is handled only by
            // SetValueManual.
            return false;
        }

        /// <summary>
        /// Reports the current field for each settable property; read-only fields such as Server or
        /// Version fall through to false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;
            if (Meta.Storage.ElementFactoryConnectionSettings.Match(index))
            {
                value = _elementFactoryConnectionSettings;
                return true;
            }
            if (Meta.Storage.RecalculateDoubleAfterMeasureUnitChanged.Match(index))
            {
                value = _recalculateDoubleAfterMeasureUnitChanged;
                return true;
            }
            if (Meta.Storage.AllowDuplicateNames.Match(index))
            {
                // The three CanDoEnum settings are handed out converted to byte, not as the enum
                // type.
                value = (byte)_allowDuplicateNames;
                return true;
            }
            if (Meta.Storage.AllowPropertyDefinitionDuplicateNames.Match(index))
            {
                value = (byte)_allowPropertyDefinitionDuplicateNames;
                return true;
            }
            if (Meta.Storage.DoAutoCreatePart.Match(index))
            {
                value = (byte)_doAutoCreatePart;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The base class is asked first; apart from ComponentLibrary every index returns false
        /// here.
        /// </summary>
        protected override bool GetValueManual(byte index, out object value)
        {
            if (base.GetValueManual(index, out value))
                return true;
            if (Meta.Storage.ComponentLibrary.Match(index))
            {
                value = _componentLibrary;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores the component library string as given; unlike the property setter it does not
        /// check library mode.
        /// </summary>
        protected override bool SetValueManual(byte index, object value)
        {
            if (base.SetValueManual(index, value))
                return true;
            if (Meta.Storage.ComponentLibrary.Match(index))
            {
                _componentLibrary = (string)value;
                return true;
            }
            return false;
        }
    }
}
