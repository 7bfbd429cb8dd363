using System;
using Welletec.Polynom.Engine.Concurrency.Session;

namespace Welletec.Polynom.Engine.Concurrency.Package
{
    /// <summary>
    /// Header plus the body as bytes, as produced by UpdatePackageFactory.BodyToByte.
    /// </summary>
    public class UpdatePackageData
    {
        public UpdatePackageData(Guid id, Guid ownerId, Guid sessionId, DateTime createTime, Guid storageHash, byte[] body, ConcurrencyMode concurrencyMode)
        {
            Id = id;
            OwnerId = ownerId;
            SessionId = sessionId;
            CreateTime = createTime;
            StorageHash = storageHash;
            Body = body;
            ConcurrencyMode = concurrencyMode;
        }

        /// <summary>
        /// Only a null array counts as empty; an empty array does not.
        /// </summary>
        public bool IsEmpty => Body == null;

        /// <summary>
        /// Идентификатор пакета.<br/>
        /// В реализации конкретного пакета может:
        /// 1. Представлять собой идентификатор снимка пакета.
        /// 2. Идентифицировать тело пакета.
        /// 3. Формироваться иначе.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Идентификатор владельца пакета.
        /// <br/>В реализации конкретного пакета может:
        /// 1. Идентифицировать частную модель расчета.
        /// 2. Идентифицировать сервер расчета.
        /// 3. Формироваться иначе.
        /// </summary>
        public Guid OwnerId { get; }

        /// <summary>
        /// Идентификатор сессии
        /// </summary>
        public Guid SessionId { get; set; }

        /// <summary>
        /// Время создания.
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Идентификатор сформированного сервером расчетного объекта (для пакетов последовательностей)
        /// </summary>
        public Guid StorageHash { get; set; }

        /// <summary>
        /// Тело пакета.
        /// </summary>
        public byte[] Body { get; }

        /// <summary>
        /// Режим работы с исходными объектами.
        /// </summary>
        public ConcurrencyMode ConcurrencyMode { get; }
    }
}
