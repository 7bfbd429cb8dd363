/*
 * Resolves the rights of subjects (roles) on objects by combining three repositories: explicit
 * per-subject rights, per-object default rights and per-class default rights. CalculateRight picks
 * the best explicit right among the subjects and otherwise falls back to the object's default.
 * GetRights and GetDefaultRights answer batches in two steps. They first serve what the
 * repositories already hold, then group the remaining identifiers by class type id. The private
 * Fetch methods query the UnionRightMapper once per class, write found rights back into the
 * repositories and flag misses, so later calls can answer them from the repositories.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Mappers;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.DbContext;
using IDriver = Welletec.Polynom.Engine.Orm.Interfaces.IDriver;

namespace Welletec.Polynom.Engine.Core.AccessControl.Repositories;

internal class UnionRightRepository : Repository
{
    /// <summary>
    /// Builds its own AccessControlStorageBuilder from the driver and a UnionRightMapper over it.
    /// The mapper is stored in the base Mapper and read back through the cast property below.
    /// </summary>
    public UnionRightRepository(RightRepository rights, DefaultRightRepository defaultRights, DefaultClassRightRepository defaultClassRights, Engine.AccessControl.AccessControlTransactionManager transactionManager, IDriver driver, AccessControlRepository accessControlRepository)
    {
        StorageBuilder = new AccessControlStorageBuilder(driver);
        base.Mapper = new UnionRightMapper(StorageBuilder, accessControlRepository);
        TransactionManager = transactionManager;
        Rights = rights;
        DefaultRights = defaultRights;
        DefaultClassRight = defaultClassRights;
    }

    private DefaultClassRightRepository DefaultClassRight { get; }
    private RightRepository Rights { get; }
    private DefaultRightRepository DefaultRights { get; }

    private new UnionRightMapper Mapper => (UnionRightMapper) base.Mapper;

    /// <summary>
    /// Reads the explicit rights of all subjects on obj in one call and keeps the best one. The
    /// seed Right(false, false, true) gives way to the first non-auto subject right while it
    /// reports IsAuto, and afterwards only a larger Value replaces it. For example, with an auto
    /// seed, subject rights with Values 4, 7 (auto) and 6 give 6. If no usable right remains, the
    /// object's default is returned, with obj.CanFetch() passed on.
    /// </summary>
    public Right CalculateRight(IReadOnlyList<IAccessControlSubject> subjects, IAccessControlObject obj)
    {
        var ownerRights = Rights.GetRights(subjects, obj);
        var right = new Right(false, false, true);
        foreach (var s in subjects)
        {
            if (ownerRights.TryGetValue(CoreObjectIdentifier.Create(s), out var r) && !r.IsAuto)
            {
                if (r.Value > right.Value || right.IsAuto)
                {
                    right = r;
                }
            }
        }
        if (!right.IsAuto)
        {
            return right;
        }
        return DefaultRights.Get(obj.Identifier, obj.CanFetch());
    }

    /// <summary>
    /// Makes the same selection as the overload above, but looks up each subject's right
    /// individually by identifier, and always calls the default lookup with true.
    /// </summary>
    public Right CalculateRight(IReadOnlyList<IAccessControlSubject> subjects, CoreObjectIdentifier objectId)
    {
        var right = new Right(false, false, true);
        foreach (var s in subjects)
        {
            var r = Rights.GetRight(CoreObjectIdentifier.Create(s), objectId);
            if (!r.IsAuto)
            {
                if (r.Value > right.Value || right.IsAuto)
                {
                    right = r;
                }
            }
        }
        if (!right.IsAuto)
        {
            return right;
        }
        return DefaultRights.Get(objectId, true);
    }

    /// <summary>
    /// Queries the rights of all subjects on the still-missing identifiers, one mapper call per
    /// class type id. Every identifier/subject pair not already in rightsCollection is filled.
    /// Found rights are added and also stored with Rights.SetRight. Pairs absent from the query
    /// result are flagged with Rights.Flags.SetFetching and get a placeholder RightInfo built from
    /// Right(true, true, true). The ContainsKey checks keep entries that GetRights took from the
    /// repository.
    /// </summary>
    private void FetchRights(IReadOnlyList<CoreObjectIdentifier> subjectIds, Dictionary<short,
        HashSet<CoreObjectIdentifier>> identifiersByClass,
        ref Dictionary<CoreObjectIdentifier, Dictionary<CoreObjectIdentifier, RightInfo>> rightsCollection)
    {
        if (subjectIds.Count == 0)
        {
            return;
        }
        if (identifiersByClass.Count == 0)
        {
            return;
        }
        foreach (var (classTypeId, identifiersSet) in identifiersByClass)
        {
            // A class whose identifiers were all answered from the repository leaves an empty set
            // here and costs no query.
            if (identifiersSet.Count == 0)
            {
                continue;
            }
            var dataByIndetifiersResult = Mapper.FetchRights(subjectIds, classTypeId, identifiersSet.ToList());
            if (dataByIndetifiersResult.Count > 0)
            {
                foreach (var idKey in identifiersSet)
                {
                    if (!rightsCollection.TryGetValue(idKey, out var dataBySubjectResult))
                    {
                        dataBySubjectResult = new Dictionary<CoreObjectIdentifier, RightInfo>();
                        rightsCollection.Add(idKey, dataBySubjectResult);
                    }
                    if (dataByIndetifiersResult.TryGetValue(idKey, out var dataBySubjectDb))
                    {
                        foreach (var subjId in subjectIds)
                        {
                            if (!dataBySubjectResult.ContainsKey(subjId))
                            {
                                if (dataBySubjectDb.TryGetValue(subjId, out var rightInfo))
                                {
                                    dataBySubjectResult.Add(subjId, rightInfo);
                                    Rights.SetRight(subjId, idKey, rightInfo.Right);
                                }
                                else
                                {
                                    // Once a pair is flagged, later GetRights calls take it from
                                    // Rights instead of queuing it again.
                                    Rights.Flags.SetFetching(subjId, idKey);
                                    dataBySubjectResult.Add(subjId, new RightInfo(subjId, idKey, new Right(true, true, true)));
                                }
                            }
                        }
                    }
                    else
                    {
                        // The query returned rows for this class but none for this identifier, so
                        // every missing subject gets the same flag and placeholder.
                        foreach (var subjId in subjectIds)
                        {
                            if (!dataBySubjectResult.ContainsKey(subjId))
                            {
                                Rights.Flags.SetFetching(subjId, idKey);
                                dataBySubjectResult.Add(subjId, new RightInfo(subjId, idKey, new Right(true, true, true)));
                            }
                        }
                    }
                }
            }
            else
            {
                // The query returned no rows at all for this class, so every missing
                // identifier/subject pair is flagged and gets the placeholder, as in the miss
                // branches above.
                foreach (var idKey in identifiersSet)
                {
                    if (!rightsCollection.TryGetValue(idKey, out var dataBySubjectResult))
                    {
                        dataBySubjectResult = new Dictionary<CoreObjectIdentifier, RightInfo>();
                        rightsCollection.Add(idKey, dataBySubjectResult);
                    }
                    foreach (var subjId in subjectIds)
                    {
                        if (!dataBySubjectResult.ContainsKey(subjId))
                        {
                            Rights.Flags.SetFetching(subjId, idKey);
                            dataBySubjectResult.Add(subjId, new RightInfo(subjId, idKey, new Right(true, true, true)));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns one dictionary per identifier, keyed by role id. A pair is served from Rights when
    /// it holds a non-auto right, or an auto right already flagged as fetched. Otherwise the
    /// identifier is queued under its TypeId, and FetchRights fills only the roles still absent. If
    /// an identifier or role id repeats and the repeated pair is served from Rights, result.Add
    /// throws.
    /// </summary>
    public Dictionary<CoreObjectIdentifier, Dictionary<CoreObjectIdentifier, RightInfo>> GetRights(IReadOnlyList<CoreObjectIdentifier> roleIds, List<CoreObjectIdentifier> identifiers)
    {
        var globalResult = new Dictionary<CoreObjectIdentifier, Dictionary<CoreObjectIdentifier, RightInfo>>();
        // Every identifier's class gets a set even when nothing is queued for it, and FetchRights
        // skips the empty sets.
        var classesByIdentifier = new Dictionary<short, HashSet<CoreObjectIdentifier>>();

        foreach (var identifier in identifiers)
        {
            if (!classesByIdentifier.TryGetValue(identifier.TypeId, out var identifiersSet))
            {
                identifiersSet = new HashSet<CoreObjectIdentifier>();
                classesByIdentifier.Add(identifier.TypeId, identifiersSet);
            }
            if (!globalResult.TryGetValue(identifier, out var result))
            {
                result = new Dictionary<CoreObjectIdentifier, RightInfo>();
                globalResult.Add(identifier, result);
            }
            foreach (var roleId in roleIds)
            {
                var rightInfo = Rights.GetInternalRight(roleId, identifier);
                if (rightInfo.IsAuto)
                {
                    if (Rights.Flags.IsFetching(roleId, identifier))
                    {
                        result.Add(roleId, new RightInfo(identifier, rightInfo));
                    }
                    else
                    {
                        identifiersSet.Add(identifier);    
                    }
                }
                else
                {
                    result.Add(roleId, new RightInfo(identifier, rightInfo));
                }
            }
        }
        
        FetchRights(roleIds, classesByIdentifier, ref globalResult);
        return globalResult;
    }

    /// <summary>
    /// Queries default rights per class type id for the queued identifiers. A right returned by the
    /// mapper is added to the result, flagged and stored through DefaultRights.Set. An identifier
    /// with no row is also flagged and gets its class-wide right from DefaultClassRight, marked
    /// IsDefault, but that right goes only into the result and is not stored in DefaultRights.
    /// </summary>
    private void FetchDefaultRights(Dictionary<short, HashSet<CoreObjectIdentifier>> identifiersByClass,
        ref Dictionary<CoreObjectIdentifier, RightInfo> rightsCollection)
    {
        foreach (var (classTypeId, identifiersSet) in identifiersByClass)
        {
            if (identifiersSet.Count == 0)
            {
                continue;
            }
            var dataByIndetifiersResult = Mapper.FetchDefaultRights(classTypeId, identifiersSet.ToList());
            
            if (dataByIndetifiersResult.Count > 0)
            {
                foreach (var idKey in identifiersSet)
                {
                    if (dataByIndetifiersResult.TryGetValue(idKey, out var rightInfo))
                    {
                        // TryAdd keeps any entry already present, and flagging and caching happen
                        // only when this call added the entry.
                        if (rightsCollection.TryAdd(idKey, rightInfo) )
                        {
                            DefaultRights.Flags.SetFetching(idKey);
                            DefaultRights.Set(idKey, rightInfo.Right);
                        }
                    }
                    else
                    {
                        DefaultRights.Flags.SetFetching(idKey);
                        var right = DefaultClassRight.Get(idKey.TypeId);
                        rightInfo = new RightInfo(idKey, right) {IsDefault = true};
                        rightsCollection.Add(idKey, rightInfo);
                    }
                }
            }
            else
            {
                foreach (var idKey in identifiersSet)
                {
                    DefaultRights.Flags.SetFetching(idKey);
                    var right = DefaultClassRight.Get(idKey.TypeId);
                    var rightInfo = new RightInfo(idKey, right) { IsDefault = true };
                    rightsCollection.Add(idKey, rightInfo);
                }
            }
        }
    }

    /// <summary>
    /// Works like GetRights with one dimension. Each identifier is answered from DefaultRights when
    /// its right is non-auto or flagged as fetched, and is otherwise queued by TypeId for
    /// FetchDefaultRights. Queued identifiers never enter result here, so the later Add calls
    /// cannot collide with these entries. A repeated identifier served from DefaultRights makes
    /// result.Add throw.
    /// </summary>
    public Dictionary<CoreObjectIdentifier, RightInfo> GetDefaultRights(List<CoreObjectIdentifier> identifiers)
    {
        var result = new Dictionary<CoreObjectIdentifier, RightInfo>();
        var classesByIdentifier = new Dictionary<short, HashSet<CoreObjectIdentifier>>();

        foreach (var identifier in identifiers)
        {
            if (!classesByIdentifier.TryGetValue(identifier.TypeId, out var identifiersSet))
            {
                identifiersSet = new HashSet<CoreObjectIdentifier>();
                classesByIdentifier.Add(identifier.TypeId, identifiersSet);
            }
            var rightInfo = DefaultRights.GetInternalRight(identifier);
            if (rightInfo.IsAuto)
            {
                if (DefaultRights.Flags.IsFetching(identifier))
                {
                    result.Add(identifier, new RightInfo(identifier, rightInfo));
                }
                else
                {
                    identifiersSet.Add(identifier);
                }
            }
            else
            {
                result.Add(identifier, new RightInfo(identifier, rightInfo));
            }
        }
        FetchDefaultRights(classesByIdentifier,ref result);
        return result;
    }
}
