/*
 * Base for update packages: it holds the identity fields, creation time, a storage hash and an
 * untyped body, and subclasses cast Body to their own body type. The static
 * GetUpdatePackageSubItem methods split an object-space package into three packages, one per
 * sub-body. Each new package gets the source's identity, mode, time and hash, and it shares the
 * sub-body object rather than a copy.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Concurrency.Session;

namespace Welletec.Polynom.Engine.Concurrency.Package
{
    public abstract class UpdatePackage
    {
        #region Конструкторы

        protected UpdatePackage(Guid id, Guid ownerId, Guid sessionId, ConcurrencyMode concurrencyMode)
        {
            Id = id;
            OwnerId = ownerId;
            SessionId = sessionId;
            ConcurrencyMode = concurrencyMode;
            // CreateTime defaults to local time at construction and StorageHash to Guid.Empty.
            // Both are settable, and the factory and the splitter below overwrite them with the
            // source values.
            CreateTime = DateTime.Now;
            StorageHash = Guid.Empty;
        }

        #endregion

        /// <summary>
        /// Empty means there is no body at all. A body whose collections are all empty still counts
        /// as not empty unless a subclass overrides this, as the sequence package does.
        /// </summary>
        public virtual bool IsEmpty => Body == null;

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
        /// Режим работы с исходными объектами.
        /// </summary>
        public ConcurrencyMode ConcurrencyMode { get; }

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
        public IUpdatePackageBody Body { get; private set; }

        /// <summary>
        /// Replaces the body reference without a type check; a subclass's typed Body property casts
        /// it and throws on a mismatched type.
        /// </summary>
        public void SetBody(IUpdatePackageBody body)
        {
            Body = body;
        }

        /// <summary>
        /// Applies the single-package split to each input in order, so the three output lists have
        /// the input's length and index i in each belongs to input i. A missing sub-body leaves a
        /// null entry at its index rather than being skipped.
        /// </summary>
        public static void GetUpdatePackageSubItem(IList<UpdatePackage> updatePackages, out List<UpdatePackage> coreObjectUpdatePackages, out List<UpdatePackage> accessControlUpdatePackages, out List<UpdatePackage> sequenceUpdatePackages)
        {
            var coreObjectPackages = new List<UpdatePackage>();
            var accessControlPackages = new List<UpdatePackage>();
            var sequencePackages = new List<UpdatePackage>();

            foreach (var package in updatePackages)
            {
                GetUpdatePackageSubItem(package, out var corePackage, out var accessPackage, out var sequencePackage);
                coreObjectPackages.Add(corePackage);
                accessControlPackages.Add(accessPackage);
                sequencePackages.Add(sequencePackage);
            }
            coreObjectUpdatePackages = coreObjectPackages;
            accessControlUpdatePackages = accessControlPackages;
            sequenceUpdatePackages = sequencePackages;
        }

        public static void GetUpdatePackageSubItem(UpdatePackage updatePackage,
            out UpdatePackage coreObjectPackage, out UpdatePackage accessControlUpdatePackage, out UpdatePackage sequenceUpdatePackage)
        {
            // Outputs start null, so a missing sub-body, or a null Body, yields null for that
            // slot.
            coreObjectPackage = null;
            accessControlUpdatePackage = null;
            sequenceUpdatePackage = null;

            // A Body of any type other than ObjectSpaceUpdatePackageBody makes this cast throw. A
            // null Body passes the cast, and the ?. checks then skip all three sub-bodies.
            var objectSpacePackage = (ObjectSpaceUpdatePackageBody)updatePackage.Body;

            if (objectSpacePackage?.CoreObjectBody != null)
            {
                coreObjectPackage = new CoreObjectUpdatePackage(updatePackage.Id, updatePackage.OwnerId, updatePackage.SessionId, updatePackage.ConcurrencyMode)
                {
                    CreateTime = updatePackage.CreateTime,
                    StorageHash = updatePackage.StorageHash
                };
                coreObjectPackage.SetBody(objectSpacePackage.CoreObjectBody);
            }
            if (objectSpacePackage?.AccessControlBody != null)
            {
                accessControlUpdatePackage = new AccessControlUpdatePackage(updatePackage.Id, updatePackage.OwnerId, updatePackage.SessionId, updatePackage.ConcurrencyMode)
                {
                    CreateTime = updatePackage.CreateTime,
                    StorageHash = updatePackage.StorageHash
                };
                accessControlUpdatePackage.SetBody(objectSpacePackage.AccessControlBody);
            }
            if (objectSpacePackage?.SequenceBody != null)
            {
                sequenceUpdatePackage = new SequenceUpdatePackage(updatePackage.Id, updatePackage.OwnerId, updatePackage.SessionId, updatePackage.ConcurrencyMode)
                {
                    CreateTime = updatePackage.CreateTime,
                    StorageHash = updatePackage.StorageHash
                };
                sequenceUpdatePackage.SetBody(objectSpacePackage.SequenceBody);
            }
        }
    }
}
