/*
 * Builds access-control update packages that carry right changes for the concurrency layer, either
 * from a live transaction or from fields that were already stored. For a transaction,
 * BuildPacketRight walks five change sets: rights, member rights, default rights, default member
 * rights and source-link rights. In each set it reads the create, update and delete maps in that
 * order and flattens them into nested dictionaries on the package. Each leaf is a RightChangeData
 * that pairs the right with its change type. A key that is already present at the leaf is never
 * overwritten, so the first change type written for a key is the one the package keeps.
 */
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Interfaces;
using System;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Core.AccessControl.Concurrency
{
    /// <summary>
    /// Stateless, so calls from several threads share nothing here, but each call fills the
    /// dictionaries of the one package it was given, and those are not locked.
    /// </summary>
    public static class AccessControlUpdatePackageFactory
    {
        /// <summary>
        /// Gives the package a fresh random id and takes its owner from the transaction's manager.
        /// The session id and concurrency mode are passed through unchanged, then the right changes
        /// are copied in.
        /// </summary>
        public static AccessControlUpdatePackage Create(IAccessControlTransaction transaction, Guid sessionId, ConcurrencyMode concurrencyMode)
        {         
            // The interface value must be the concrete AccessControlTransaction. Any other
            // implementation raises InvalidCastException here, and a null transaction gets past
            // the cast but fails with NullReferenceException on t.Manager below.
            AccessControlTransaction t = (AccessControlTransaction)transaction;

            // The five collections that BuildPacketRight fills must already be non-null when the
            // constructor returns, because the Extract methods call TryGetValue on them directly.
            var package = new AccessControlUpdatePackage(Guid.NewGuid(), t.Manager.Id, sessionId, concurrencyMode);

            //Наполняем пакет изменениями прав
            BuildPacketRight(t, ref package);
            // The five collections have distinct generic types, so none can be the same object as
            // another, and the order BuildPacketRight fills them in does not change the result.
            return package;
        }


        /// <summary>
        /// Rebuilds a package from values kept elsewhere, such as a stored record. Unlike the
        /// transaction overload it reads no transaction and computes no changes; the body is
        /// applied as given.
        /// </summary>
        public static AccessControlUpdatePackage Create(Guid id, Guid ownerId, Guid sessionId, DateTime createTime, Guid storageHash, AccessControlUpdatePackageBody body, ConcurrencyMode concurrencyMode)
        {
            // Id and owner come from the caller, so the same arguments give a package with the
            // same identity every time. SessionId is assigned again after the constructor, and
            // CreateTime, StorageHash and the body are set afterwards.
            var package = new AccessControlUpdatePackage(id, ownerId, sessionId, concurrencyMode);

            package.SessionId = sessionId;
            package.CreateTime = createTime;
            package.StorageHash = storageHash;

            package.SetBody(body);
            return package;
        }

        #region Вспомогательные методы для подсчета изменений пакета

        /// <summary>
        /// Top of the source-link chain, keyed by subject, then class, then tag, then object. Each
        /// overload gets or creates its level and hands the inner dictionary down to the next
        /// overload.
        /// </summary>
        private static void AddRightChangeData(Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<Guid, Dictionary<int, RightChangeData>>>> data
            , CoreObjectIdentifier subjectId, short classId, Guid tag, int objectId, Right right, RightChangeType type)
        {
            Dictionary<short, Dictionary<Guid, Dictionary<int, RightChangeData>>> classData;

            // Get-or-create: a missing subject gets an empty class map so that the deeper levels
            // always have a container to write into.
            if (!data.TryGetValue(subjectId, out classData))
            {
                classData = new Dictionary<short, Dictionary<Guid, Dictionary<int, RightChangeData>>>();
                data.Add(subjectId, classData);
            }

            // Overload resolution chooses the Guid-tagged level by the argument types, so the tag
            // must stay in third position for the call to reach the tag layer.
            AddRightChangeData(classData, classId, tag, objectId, right, type);
        }

        /// <summary>
        /// Middle level of the tagged chain. It is also reached only through the subject-level
        /// overload above.
        /// </summary>
        private static void AddRightChangeData(Dictionary<short, Dictionary<Guid, Dictionary<int, RightChangeData>>> data
            , short classId, Guid tag, int objectId, Right right, RightChangeType type)
        {
            Dictionary<Guid, Dictionary<int, RightChangeData>> tagData;

            if (!data.TryGetValue(classId, out tagData))
            {
                tagData = new Dictionary<Guid, Dictionary<int, RightChangeData>>();
                data.Add(classId, tagData);
            }

            AddRightChangeData(tagData, tag, objectId, right, type);
        }

        /// <summary>
        /// Last container level before the leaf: one object map per tag, shared by all later
        /// changes that carry the same subject, class and tag.
        /// </summary>
        private static void AddRightChangeData(Dictionary<Guid, Dictionary<int, RightChangeData>> data
            , Guid tag, int objectId, Right right, RightChangeType type)
        {
            Dictionary<int, RightChangeData> objectData;

            if (!data.TryGetValue(tag, out objectData))
            {
                objectData = new Dictionary<int, RightChangeData>();
                data.Add(tag, objectData);
            }

            AddRightChangeData(objectData, objectId, right, type);
        }

        /// <summary>
        /// Chain for plain rights, keyed by subject, class and object with no tag level. Its first
        /// two parameter types match the tagged overload, so the compiler tells them apart only by
        /// the dictionary type and the argument count.
        /// </summary>
        private static void AddRightChangeData(Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, RightChangeData>>> data
            , CoreObjectIdentifier subjectId, short classId, int objectId, Right right, RightChangeType type)
        {
            Dictionary<short, Dictionary<int, RightChangeData>> classData;

            if (!data.TryGetValue(subjectId, out classData))
            {
                classData = new Dictionary<short, Dictionary<int, RightChangeData>>();
                data.Add(subjectId, classData);
            }

            AddRightChangeData(classData, classId, objectId, right, type);
        }

        /// <summary>
        /// Entry point for default rights, which have no subject level. It is also the second step
        /// of the plain subject chain.
        /// </summary>
        private static void AddRightChangeData(Dictionary<short, Dictionary<int, RightChangeData>> data
            , short classId, int objectId, Right right, RightChangeType type)
        {
            Dictionary<int, RightChangeData> objectData;

            if (!data.TryGetValue(classId, out objectData))
            {
                objectData = new Dictionary<int, RightChangeData>();
                data.Add(classId, objectData);
            }

            AddRightChangeData(objectData, objectId, right, type);
        }

        /// <summary>
        /// Leaf for every right chain. One RightChangeData is stored per object id.
        /// </summary>
        private static void AddRightChangeData(Dictionary<int, RightChangeData> data
            , int objectId, Right right, RightChangeType type)
        {
            // First write wins. Because Create is extracted before Update and Delete, an object
            // that appears in both CreateRight and DeleteRight for subject S and class 5 keeps
            // RightChangeData(right, Create), and the later Delete call for it does nothing.
            if (!data.ContainsKey(objectId))
            {
                data.Add(objectId, new RightChangeData(right, type));
            }
        }



        /// <summary>
        /// Member-right chain, keyed by subject, class, object and then member name. It is the only
        /// entry point that takes a subject.
        /// </summary>
        static void AddMemberRightChangeData(Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Dictionary<string, RightChangeData>>>> data
            , CoreObjectIdentifier subjectId, short classId, int objectId, string memberName, Right right, RightChangeType type)
        {
            Dictionary<short, Dictionary<int, Dictionary<string, RightChangeData>>> classData;

            if (!data.TryGetValue(subjectId, out classData))
            {
                classData = new Dictionary<short, Dictionary<int, Dictionary<string, RightChangeData>>>();
                data.Add(subjectId, classData);
            }

            AddMemberRightChangeData(classData, classId, objectId, memberName, right, type);
        }

        private static void AddMemberRightChangeData(Dictionary<short, Dictionary<int, Dictionary<string, RightChangeData>>> data
            , short classId, int objectId, string memberName, Right right, RightChangeType type)
        {
            Dictionary<int, Dictionary<string, RightChangeData>> objectData;

            if (!data.TryGetValue(classId, out objectData))
            {
                objectData = new Dictionary<int, Dictionary<string, RightChangeData>>();
                data.Add(classId, objectData);
            }
            AddMemberRightChangeData(objectData, objectId, memberName, right, type);
        }

        /// <summary>
        /// Leaf for member rights: one map per object, keyed by member name with the default
        /// ordinal, case-sensitive string comparison.
        /// </summary>
        private static void AddMemberRightChangeData(Dictionary<int, Dictionary<string, RightChangeData>> data
            , int objectId, string memberName, Right right, RightChangeType type)
        {
            Dictionary<string, RightChangeData> memberData;

            if (!data.TryGetValue(objectId, out memberData))
            {
                memberData = new Dictionary<string, RightChangeData>();
                data.Add(objectId, memberData);
            }

            // Same first-write-wins rule at member level. Member names that differ only in case,
            // such as "Name" and "name", become two separate entries, and a null name makes
            // Dictionary throw ArgumentNullException.
            if (!memberData.ContainsKey(memberName))
            {
                memberData.Add(memberName, new RightChangeData(right, type));
            }
        }
        #endregion


        #region Расчет изменений прав по транзакции

        /// <summary>
        /// Flattens the plain right maps into the package. The maps are read in the order create,
        /// update, delete, and that order decides which change type survives when a key is
        /// repeated.
        /// </summary>
        private static void ExtractRight(AccessControlTransaction transaction, Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, RightChangeData>>> data)
        {
            #region Создание прав
            // CreateRight is nested as subject, class, object and right. Each object pair gives
            // one leaf entry under the same subject and class.
            foreach (var subjectPair in transaction.Right.CreateRight)
            {
                CoreObjectIdentifier subjectId = subjectPair.Key;
                
                foreach (var classPair in subjectPair.Value)
                {
                    short classId = classPair.Key;

                    foreach (var objectPair in classPair.Value)
                    {
                        /* Список изменений прав */
                        AddRightChangeData(data, subjectId, classId, objectPair.Key, objectPair.Value, RightChangeType.Create);
                    }
                }
            }
            #endregion

            #region Обновление прав
            // Update entries only land on objects that the create pass has not already recorded
            // for the same subject and class.
            foreach (var subjectPair in transaction.Right.UpdateRight)
            {
                CoreObjectIdentifier subjectId = subjectPair.Key;

                foreach (var classPair in subjectPair.Value)
                {
                    short classId = classPair.Key;

                    foreach (var objectPair in classPair.Value)
                    {
                        /* Список изменений прав */
                        AddRightChangeData(data, subjectId, classId, objectPair.Key, objectPair.Value, RightChangeType.Update);
                    }
                }
            }
            #endregion

            #region Удаление прав
            // Delete is read last, so it is recorded only for keys that neither create nor update
            // has already written.
            foreach (var subjectPair in transaction.Right.DeleteRight)
            {
                CoreObjectIdentifier subjectId = subjectPair.Key;

                foreach (var classPair in subjectPair.Value)
                {
                    short classId = classPair.Key;

                    foreach (var objectPair in classPair.Value)
                    {
                        /* Список изменений прав */
                        AddRightChangeData(data, subjectId, classId, objectPair.Key, objectPair.Value, RightChangeType.Delete);
                    }
                }
            }
            #endregion
        }


        /// <summary>
        /// Same three passes as ExtractRight, with an extra Guid tag level between class and
        /// object, and written into the package's SourceLinkRights.
        /// </summary>
        private static void ExtractSourceLinkRight(AccessControlTransaction transaction, Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<Guid, Dictionary<int, RightChangeData>>>> data)
        {
            #region Создание прав
            foreach (var subjectPair in transaction.SourceLinkRight.CreateRight)
            {
                CoreObjectIdentifier subjectId = subjectPair.Key;

                foreach (var classPair in subjectPair.Value)
                {
                    short classId = classPair.Key;

                    foreach (var tagPair in classPair.Value)
                    {
                        // The tag is one level of the key, so the same object id under two
                        // different tags gives two independent entries. For tags A and B with
                        // object 7, both entries are kept.
                        Guid tag = tagPair.Key;

                        foreach (var objectPair in tagPair.Value)
                        {
                            /* Список изменений прав */
                            AddRightChangeData(data, subjectId, classId, tag, objectPair.Key, objectPair.Value, RightChangeType.Create);
                        }
                    }

                }
            }
            #endregion

            #region Обновление прав
            foreach (var subjectPair in transaction.SourceLinkRight.UpdateRight)
            {
                CoreObjectIdentifier subjectId = subjectPair.Key;

                foreach (var classPair in subjectPair.Value)
                {
                    short classId = classPair.Key;

                    foreach (var tagPair in classPair.Value)
                    {
                        Guid tag = tagPair.Key;

                        foreach (var objectPair in tagPair.Value)
                        {
                            /* Список изменений прав */
                            AddRightChangeData(data, subjectId, classId, tag, objectPair.Key, objectPair.Value, RightChangeType.Update);
                        }
                    }

                }
            }
            #endregion

            #region Удаление прав
            foreach (var subjectPair in transaction.SourceLinkRight.DeleteRight)
            {
                CoreObjectIdentifier subjectId = subjectPair.Key;

                foreach (var classPair in subjectPair.Value)
                {
                    short classId = classPair.Key;

                    foreach (var tagPair in classPair.Value)
                    {
                        Guid tag = tagPair.Key;

                        foreach (var objectPair in tagPair.Value)
                        {
                            /* Список изменений прав */
                            AddRightChangeData(data, subjectId, classId, tag, objectPair.Key, objectPair.Value, RightChangeType.Delete);
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Member rights carry one more level than plain rights, the member name under each object.
        /// Create, update and delete are read in the same order with the same first-write rule.
        /// </summary>
        private static void ExtractMemberRight(AccessControlTransaction transaction,Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Dictionary<string, RightChangeData>>>> data)
        {
            #region Создание прав на члены
            foreach (var subjectPair in transaction.MemberRight.CreateMemberRight)
            {
                CoreObjectIdentifier subjectId = subjectPair.Key;

                foreach (var classPair in subjectPair.Value)
                {
                    short classId = classPair.Key;
                    
                    foreach (var idPair in classPair.Value)
                    {
                        int objectId = idPair.Key;
                        // Each member of one object becomes its own leaf, so changing two members
                        // of object 7 gives two RightChangeData entries under that object.
                        foreach (var memberPair in idPair.Value)
                        {
                            AddMemberRightChangeData(data, subjectId, classId, objectId, memberPair.Key, memberPair.Value, RightChangeType.Create);
                        }                       
                    }
                }
            }
            #endregion

            #region Обновление прав на члены
            foreach (var subjectPair in transaction.MemberRight.UpdateMemberRight)
            {
                CoreObjectIdentifier subjectId = subjectPair.Key;

                foreach (var classPair in subjectPair.Value)
                {
                    short classId = classPair.Key;

                    foreach (var idPair in classPair.Value)
                    {
                        int objectId = idPair.Key;
                        foreach (var memberPair in idPair.Value)
                        {
                            AddMemberRightChangeData(data, subjectId, classId, objectId, memberPair.Key, memberPair.Value, RightChangeType.Update);
                        }
                    }
                }
            }
            #endregion

            #region Удаление прав
            foreach (var subjectPair in transaction.MemberRight.DeleteMemberRight)
            {
                CoreObjectIdentifier subjectId = subjectPair.Key;

                foreach (var classPair in subjectPair.Value)
                {
                    short classId = classPair.Key;

                    foreach (var idPair in classPair.Value)
                    {
                        int objectId = idPair.Key;
                        foreach (var memberPair in idPair.Value)
                        {
                            AddMemberRightChangeData(data, subjectId, classId, objectId, memberPair.Key, memberPair.Value, RightChangeType.Delete);
                        }
                    }
                }
            }
            #endregion

        }
  
        /// <summary>
        /// Default rights have no subject, so the walk starts at class and uses the class-level
        /// overload directly. They are stored in DefaultRights, apart from subject-specific rights.
        /// </summary>
        private static void ExtractDefaultRight(AccessControlTransaction transaction, Dictionary<short, Dictionary<int, RightChangeData>> data)
        {
            #region Создание прав
            foreach (var classPair in transaction.DefaultRight.CreateRight)
            {
                short classId = classPair.Key;

                foreach (var objectPair in classPair.Value)
                {
                    /* Список изменений прав */
                    AddRightChangeData(data, classId, objectPair.Key, objectPair.Value, RightChangeType.Create);
                }
            }
            #endregion

            #region Обновление прав
            foreach (var classPair in transaction.DefaultRight.UpdateRight)
            {
                short classId = classPair.Key;

                foreach (var objectPair in classPair.Value)
                {
                    /* Список изменений прав */
                    AddRightChangeData(data, classId, objectPair.Key, objectPair.Value, RightChangeType.Update);
                }
            }
            #endregion

            #region Удаление прав
            foreach (var classPair in transaction.DefaultRight.DeleteRight)
            {
                short classId = classPair.Key;
              
                foreach (var objectPair in classPair.Value)
                {
                    /* Список изменений прав */                    
                    AddRightChangeData(data, classId, objectPair.Key, objectPair.Value, RightChangeType.Delete);
                }
            }
            #endregion
        }

        /// <summary>
        /// Заполнить дифы дефолтных прав на члены
        /// </summary>
        private static void ExtractDefaultMemberRight(AccessControlTransaction transaction, Dictionary<short, Dictionary<int, Dictionary<string, RightChangeData>>> data)
        {
            #region Дефолтные права на члены
            // Default member rights also start at class level and go down to object and member
            // name. The maps are named CreateRight, UpdateRight and DeleteRight rather than the
            // member-specific names used by MemberRight.
            foreach (var classPair in transaction.DefaultMemberRight.CreateRight)
            {
                short classId = classPair.Key;

                foreach (var idPair in classPair.Value)
                {
                    int objectId = idPair.Key;

                    foreach (var memberPair in idPair.Value)
                    {
                        AddMemberRightChangeData(data, classId, objectId, memberPair.Key, memberPair.Value, RightChangeType.Create);
                    }
                }
            }

            // As in the other passes, an update for a member already added by the create pass
            // above is dropped.
            foreach (var classPair in transaction.DefaultMemberRight.UpdateRight)
            {
                short classId = classPair.Key;

                foreach (var idPair in classPair.Value)
                {
                    int objectId = idPair.Key;

                    foreach (var memberPair in idPair.Value)
                    {
                        AddMemberRightChangeData(data, classId, objectId, memberPair.Key, memberPair.Value, RightChangeType.Update);
                    }
                }
            }

            // Deletes are the last pass here too, so only keys untouched by create and update get
            // the Delete change type.
            foreach (var classPair in transaction.DefaultMemberRight.DeleteRight)
            {
                short classId = classPair.Key;

                foreach (var idPair in classPair.Value)
                {
                    int objectId = idPair.Key;

                    foreach (var memberPair in idPair.Value)
                    {
                        // Goes straight to the class-level member overload. No subject is
                        // involved, so the result is one shared default entry per class, object
                        // and member.
                        AddMemberRightChangeData(data, classId, objectId, memberPair.Key, memberPair.Value, RightChangeType.Delete);
                    }
                }
            }
            #endregion
        }


        /// <summary>
        /// Заполнить пакет изменениями прав по транзакции
        /// </summary>
        private static void BuildPacketRight(AccessControlTransaction transaction, ref AccessControlUpdatePackage package)
        {
            //Права
            ExtractRight(transaction, package.Rights);

            //Права на члены
            ExtractMemberRight(transaction, package.MemberRights);

            //Дефолтные права
            ExtractDefaultRight(transaction, package.DefaultRights);

            //Дефолтные права на члены
            ExtractDefaultMemberRight(transaction, package.DefaultMemberRights);

            //Права на исходящий связи
            ExtractSourceLinkRight(transaction, package.SourceLinkRights);
        }
        #endregion
    }
}
