/*
 * Detects concurrency conflicts between an incoming update package and the owner's pending local
 * transactions. PreUpdateCheckConflict turns each local transaction into a CoreObjectUpdatePackage
 * and compares it with the remote package through a fixed series of rules. Those rules cover
 * duplicate creation, deletion against creation, modification or references on the other side,
 * differing many-end targets and differing many-end order, and the first rule that fires decides
 * the result, with the steps optionally logged. PostCheckConflict first runs each changed
 * transaction's own post-check, then, if a checker is supplied, collects created and modified
 * objects from local transactions and the remote package, keeps those of types the checker lists
 * and lets the checker decide. Both entry points cast the given UpdatePackage to
 * CoreObjectUpdatePackage, so another subtype throws InvalidCastException.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Concurrency;

internal static class ConflictHelper
{
    /// <summary>
    /// Returns true as soon as any local transaction conflicts with the remote package; a null or
    /// empty package means no conflict. Because logging sits in finally, the collected entries are
    /// written whether a conflict is found, none is found, or a check throws.
    /// </summary>
    public static bool PreUpdateCheckConflict(ICoreObjectManager objectManager, UpdatePackage updatePackage, ICoreObjectTransactionManager transactions, bool logChanges)
    {
        if (updatePackage == null || updatePackage.IsEmpty)
        {
            return false;
        }

        // The log list exists only when logging is requested, there is at least one transaction
        // and the owner is read-write; otherwise it stays null and every log?. call below does
        // nothing.
        var log = logChanges && transactions.Any() && objectManager.Owner.IsReadWrite
                ? new List<string>
                      {
                          $"PreUpdateCheckConflict {objectManager.Owner.Id:B} at {DateTime.Now:O} LastUpd:{objectManager.Owner.SessionInfo.DbLastUpdateTime:O}"
                      }
                : null;

        try
        {
            log?.Add($"Package to precheck : {updatePackage.Id:B} CreateTime:{updatePackage.CreateTime:O}");

            foreach (var t in transactions)
            {
                log?.Add($"Transaction start at {t.StartTime:O}");
                log?.Add("Transaction body begin");

                // The local transaction is converted into the same package form as the remote
                // data, scoped to the owner's id and concurrency mode, so both sides can be
                // compared rule by rule.
                var localChangeData = CoreObjectUpdatePackageFactory.Create(t, objectManager.Owner.Id, objectManager.Owner.ConcurrencyMode);
                log?.AddRange(localChangeData.ToStringList());

                var cc = PreUpdateCheckConflict(localChangeData, (CoreObjectUpdatePackage)updatePackage, out var detail);
                log?.Add("Transaction body end");
                log?.Add($"CheckConflict={cc} {detail}");

                // Stops at the first conflicting transaction, so later transactions are neither
                // compared nor logged.
                if (cc)
                {
                    return true;
                }
            }

            return false;
        }
        finally
        {
            if (log != null)
            {
                objectManager.Owner.ConcurrencyManager.LogChanges(
                    objectManager.Owner.Schema,
                    "PRE",
                    objectManager.Owner.Id,
                    updatePackage.Id,
                    log);
            }
        }
    }

    /// <summary>
    /// Applies the rules in a fixed order and sets detail to the name of the first one that fires,
    /// leaving it empty when none does. Null arguments throw ArgumentNullException before the try
    /// and so are not wrapped; any exception raised inside a rule is rethrown as
    /// CheckConflictException.
    /// </summary>
    private static bool PreUpdateCheckConflict(CoreObjectUpdatePackage localChangeData, CoreObjectUpdatePackage remoteChangeData, out string detail)
    {
        ArgumentNullException.ThrowIfNull(localChangeData);
        ArgumentNullException.ThrowIfNull(remoteChangeData);
        detail = string.Empty;
        try
        {
            // If either side carries no changes there is nothing that can collide.
            if (localChangeData.IsEmpty || remoteChangeData.IsEmpty)
            {
                return false;
            }

            if (CheckConflictCreateObject(localChangeData, remoteChangeData))
            {
                detail = "CheckConflictCreateObject";
                return true;
            }

            if (CheckConflictDeleteObject(localChangeData, remoteChangeData))
            {
                detail = "CheckConflictDeleteObject(local,remote)";
                return true;
            }

            // The delete rule only looks at deletions in its second argument, so it runs twice
            // with the arguments swapped to catch deletions made on either side.
            if (CheckConflictDeleteObject(remoteChangeData, localChangeData))
            {
                detail = "CheckConflictDeleteObject(remote,local)";
                return true;
            }

            // Only added many-end references are compared here; removed ones are not.
            if (CheckConflictDiffManyEndReferences(localChangeData.AddedManyEnd, remoteChangeData.AddedManyEnd))
            {
                detail = "CheckConflictDiffManyEndReferences(added, added)";
                return true;
            }

            if (CheckConflictOrderManyEndReferences(localChangeData, remoteChangeData))
            {
                detail = "CheckConflictOrderManyEndReferences";
                return true;
            }

            return false;
        }
        catch (Exception e)
        {
            throw new CheckConflictException(e);
        }
    }

    /// <summary>
    /// Проверяет конфликт, если в обеих транзакциях создан один и тот же объект
    /// </summary>
    /// <param name="localChangeData"></param>
    /// <param name="remoteChangeData"></param>
    /// <returns>true, если проверка не пройдена </returns>
    private static bool CheckConflictCreateObject(CoreObjectUpdatePackage localChangeData, CoreObjectUpdatePackage remoteChangeData)
    {
        // True when any identifier created remotely is also in the local created set.
        return remoteChangeData.CreatedObjects.Any(localChangeData.CreatedObjects.Contains);
    }

    /// <summary>
    /// Проверяет конфликт, если в обеих транзакциях добавлены многоконечные ссылки с одного и того же конца, но на разные объекты
    /// </summary>
    /// <param name="localChangeData">Данные локалной транзакции</param>
    /// <param name="remoteChangeData">Данные удаленной транзакции</param>
    /// <returns>true, если проверка не пройдена</returns>
    private static bool CheckConflictDiffManyEndReferences(
        Dictionary<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>> localChangeData,
        Dictionary<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>> remoteChangeData)
    {
        // Both maps are object id, then an int key, then this-end to other-end. Only entries
        // present on both sides at all three levels are compared: if both add end X under key 5 of
        // object A, local pointing to B and remote to C, that is a conflict; if both point to B,
        // it is not.
        foreach (var refClassVariantData in remoteChangeData)
        {
            var objId = refClassVariantData.Key;
            if (!localChangeData.TryGetValue(objId, out var localRefClassVariantData))
            {
                continue;
            }

            foreach (var pair in refClassVariantData.Value)
            {
                int aadId = pair.Key;
                var values = pair.Value;
                if (!localRefClassVariantData.TryGetValue(aadId, out var localValues))
                {
                    continue;
                }

                foreach (var (thisEnd, otherEnd) in values)
                {
                    if (!localValues.TryGetValue(thisEnd, out var localOtherEnd))
                    {
                        continue;
                    }

                    if (!otherEnd.Equals(localOtherEnd))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Проверяет конфликт, если в обеих транзакциях одна и та же многоконечная ссылка получила разный порядковый номер
    /// </summary>
    /// <param name="localChangeData">Данные локалной транзакции</param>
    /// <param name="remoteChangeData">Данные удаленной транзакции</param>
    /// <returns>true, если проверка не пройдена</returns>
    private static bool CheckConflictOrderManyEndReferences(CoreObjectUpdatePackage localChangeData, CoreObjectUpdatePackage remoteChangeData)
    {
        foreach (var refClassVariantData in remoteChangeData.OrderManyEnd)
        {
            var objId = refClassVariantData.Key;
            if (!localChangeData.OrderManyEnd.TryGetValue(objId, out var localRefClassVariantData))
            {
                continue;
            }

            foreach (var pair in refClassVariantData.Value)
            {
                int aadId = pair.Key;
                List<Tuple<CoreObjectIdentifier, int>> localTuples;
                List<Tuple<CoreObjectIdentifier, int>> remoteTuples;
                if (!localRefClassVariantData.TryGetValue(aadId, out var values))
                {
                    continue;
                }

                // The shorter list becomes the outer loop, so localTuples and remoteTuples no
                // longer say which side they came from; the test is symmetric, so the swap does
                // not change the result. On equal counts the local list stays outer.
                if (values.Count <= pair.Value.Count)
                {
                    localTuples = values;
                    remoteTuples = pair.Value;
                }
                else
                {
                    localTuples = pair.Value;
                    remoteTuples = values;
                }

                // Conflict when one identifier appears in both lists with different numbers; for
                // example local [(X,1),(Y,2)] and remote [(X,3)] make the remote list outer, X
                // matches and 3 differs from 1, so true.
                if (localTuples.Any(
                        t => remoteTuples.Any(
                            q => q.Item1.Equals(t.Item1) &&
                                 q.Item2 != t.Item2)))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Проверяет конфликт, если в одной транзакции удаляется объект, который в другой создается, изменяется или на который идут ссылки
    /// </summary>
    /// <param name="localChangeData">Данные локалной транзакции</param>
    /// <param name="remoteChangeData">Данные удаленной транзакции</param>
    /// <returns>true, если проверка не пройдена</returns>
    private static bool CheckConflictDeleteObject(CoreObjectUpdatePackage localChangeData, CoreObjectUpdatePackage remoteChangeData)
    {
        // Any object deleted remotely that the local side creates, changes primitive ends of, or
        // adds or removes many-end references on is a conflict.
        foreach (var remoteDeleteObjectId in remoteChangeData.DeletedObjects)
        {
            if (localChangeData.CreatedObjects.Contains(remoteDeleteObjectId) ||
                localChangeData.ModifiedPrimitiveEnds.ContainsKey(remoteDeleteObjectId) ||
                localChangeData.AddedManyEnd.ContainsKey(remoteDeleteObjectId) ||
                localChangeData.RemovedManyEnd.ContainsKey(remoteDeleteObjectId))
            {
                return true;
            }
        }

        // Next, local references whose target is a remotely deleted object: first one-end values,
        // then both ends of added many-end entries.
        if (CheckConflictOneEndReferencesValue(localChangeData.ModifiedOneEnds, remoteChangeData.DeletedObjects))
        {
            return true;
        }

        if (CheckConflictManyEndAddedReferencesValue(localChangeData.AddedManyEnd, remoteChangeData.DeletedObjects))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Проверяет, что если в одной транзакции добавляется обратная ссылка с одной стороны, а в другой удаляется объект, на который ссылаются,
    /// то нужно переделывать транзакцию
    /// </summary>
    /// <param name="localChangeData">Данные локалной транзакции</param>
    /// <param name="deleteObjectId">Идентификаторы удаленных объектов</param>
    /// <returns>true, если проверка не пройдена</returns>
    private static bool CheckConflictOneEndReferencesValue(
        Dictionary<CoreObjectIdentifier, Dictionary<int, CoreObjectIdentifier>> localChangeData,
        HashSet<CoreObjectIdentifier> deleteObjectId)
    {
        foreach (var valueData in localChangeData)
        {
            foreach (var pair in valueData.Value)
            {
                var v = pair.Value;
                // Empty identifier values are skipped, so only real targets are matched against
                // the deleted set.
                if (!v.IsEmpty && deleteObjectId.Contains(v))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Проверяет, что если в одной транзакции добавляется обратная ссылка с многих сторон, а в другой удаляется объект, на который ссылаются,
    /// то нужно переделывать транзакцию
    /// </summary>
    /// <param name="localChangeData">Данные локалной транзакции</param>
    /// <param name="deleteObjects">Идентификаторы удаленных объектов</param>
    /// <returns>true, если проверка не пройдена</returns>
    private static bool CheckConflictManyEndAddedReferencesValue(
        Dictionary<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>> localChangeData,
        HashSet<CoreObjectIdentifier> deleteObjects)
    {
        foreach (var refClassVariantData in localChangeData)
        {
            foreach (var pair in refClassVariantData.Value)
            {
                // Both the key end and the value end of every added reference are tested, so a
                // deleted object on either end counts.
                foreach (var refVar in pair.Value)
                {
                    if (!refVar.Key.IsEmpty && deleteObjects.Contains(refVar.Key))
                    {
                        return true;
                    }

                    if (!refVar.Value.IsEmpty && deleteObjects.Contains(refVar.Value))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Transactions without changes are skipped. A transaction whose own PostCheckConflict reports
    /// a conflict returns true at once, before any checker runs. Candidate objects go into a set,
    /// so one found through several packages is passed to the checker once according to the set's
    /// equality.
    /// </summary>
    public static bool PostCheckConflict(
        ConcurrencyMode concurrencyMode, 
        UpdatePackage updatePackage, 
        IConflictsChecker checker,
        ICoreObjectTransactionManager transactions,
        Func<IEnumerable<CoreObjectIdentifier>, IReadOnlyCollection<ICoreObject>> getObjects)
    {
        if (updatePackage == null || updatePackage.IsEmpty)
        {
            return false;
        }

        var objects = new HashSet<ICoreObject>();
        foreach (var transaction in transactions.Where(t => t.HasChanges))
        {
            if (transaction.PostCheckConflict())
            {
                return true;
            }

            if (checker != null)
            {
                // The package is built with Guid.Empty in place of the owner id that the pre-check
                // passes.
                var packet = CoreObjectUpdatePackageFactory.Create(transaction, Guid.Empty, concurrencyMode);
                foreach (var item in GetCheckConflictObjects(packet, checker, getObjects))
                {
                    objects.Add(item);
                }
            }
        }

        // This test comes after the loop so the transactions' own post-checks run even when no
        // checker is given; without a checker the result rests on those alone.
        if (checker == null)
        {
            return false;
        }

        foreach (var item in GetCheckConflictObjects((CoreObjectUpdatePackage)updatePackage, checker, getObjects))
        {
            objects.Add(item);
        }

        // The checker receives the union of candidates from every changed local transaction and
        // from the remote package.
        return checker.Check(objects);
    }

    /// <summary>
    /// Only created and modified identifiers are gathered, so deleted objects are never fetched for
    /// the checker.
    /// </summary>
    private static HashSet<CoreObjectIdentifier> ExtractIdentifiers(CoreObjectUpdatePackage packet)
    {
        var identifiers = new HashSet<CoreObjectIdentifier>();
        foreach (var id in packet.CreatedObjects)
        {
            identifiers.Add(id);
        }

        foreach (var id in packet.ModifiedObjects)
        {
            identifiers.Add(id);
        }

        return identifiers;
    }

    private static IEnumerable<ICoreObject> GetCheckConflictObjects(
        CoreObjectUpdatePackage changeData, 
        IConflictsChecker checker,
        Func<IEnumerable<CoreObjectIdentifier>, IReadOnlyCollection<ICoreObject>> getObjects)
    {
        // Callers in this class already test for a null checker; this guard returns an empty
        // sequence in that case.
        if (checker == null)
        {
            return Array.Empty<ICoreObject>();
        }

        var identifiers = ExtractIdentifiers(changeData);
        // getObjects is called once with every identifier, and the type filter is deferred, so
        // AbleToHaveConflictClassIds is read when the caller enumerates the result.
        return getObjects(identifiers).Where(t => checker.AbleToHaveConflictClassIds.Contains(t.TypeId));
    }
}
