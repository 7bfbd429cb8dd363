/*
 * Works out which access right a set of subjects holds on objects, using explicit per-subject
 * rights, per-object default rights and per-class default rights, and loads any that are missing
 * from storage in batches. Lookups first check the in-memory RightRepository and
 * DefaultRightRepository. Any identifier held there as auto and not yet flagged as fetching is
 * grouped by its TypeId and loaded with one mapper call per class. Loaded values are written back
 * into those repositories. Misses are flagged as fetching, so later batch lookups reuse the cached
 * auto value instead of querying again.
 */
using System.Collections.Concurrent;
using Welletec.Polynom.Engine.AccessControl;
using Welletec.Polynom.Engine.Common.Exceptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Mappers;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Core.Interfaces.AccessControl;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl.Repositories;

/// <summary>
/// Ties the three right repositories to a mapper built on its own storage builder. The public
/// methods read those repositories and fill gaps through the mapper.
/// </summary>
internal class UnionRightRepository : Repository
{
    public UnionRightRepository(RightRepository rights, DefaultRightRepository defaultRights, DefaultClassRightRepository defaultClassRights, Engine.AccessControl.AccessControlTransactionManager transactionManager, IDriver driver, AccessControlRepository accessControlRepository)
    {
        // The storage builder must be assigned before the mapper is created, because the mapper is
        // constructed from base.StorageBuilder.
        base.StorageBuilder = new AccessControlStorageBuilder(driver);
        base.Mapper = new UnionRightMapper(base.StorageBuilder, accessControlRepository);
        base.TransactionManager = transactionManager;
        Rights = rights;
        DefaultRights = defaultRights;
        DefaultClassRight = defaultClassRights;
    }
    
    private DefaultClassRightRepository DefaultClassRight { get; }
    private RightRepository Rights { get; }
    private DefaultRightRepository DefaultRights { get; }

    /// <summary>
    /// Hides the base Mapper with a typed view so FetchRights and FetchDefaultRights can be called
    /// without casting at each use. The cast holds because the constructor always assigns a
    /// UnionRightMapper.
    /// </summary>
    private new UnionRightMapper Mapper => (UnionRightMapper)base.Mapper;
    
    /// <summary>
    /// Takes the highest explicit right among the subjects and falls back to the object's default
    /// right when no subject has one. For example, subjects with values 2, auto and 5 yield 5,
    /// while subjects that are all auto or absent yield DefaultRights.Get.
    /// </summary>
    public Right CalculateRight(IReadOnlyList<IAccessControlSubject> subjects, IAccessControlObject obj)
    {
        // One batch call returns the rights of all subjects, keyed by subject identifier, so the
        // loop below only does dictionary lookups.
        var rightsBySubjects = Rights.GetRights(subjects, obj);
        var maxRight = new Right(false, false, true);
        foreach (var subject in subjects)
        {
            if (!rightsBySubjects.TryGetValue(CoreObjectIdentifier.Create(subject), out var right) || right.IsAuto) 
                continue;

            // If the seed is still auto, the first explicit right replaces it whatever its Value.
            // After that, a right replaces it only when its Value is strictly greater, so on a tie
            // the earlier subject wins.
            if (right.Value <= maxRight.Value && !maxRight.IsAuto)
                continue;

            maxRight = right;
        }

        if (!maxRight.IsAuto)
            return maxRight;
        
        // This path is reached only when no subject contributed a non-auto right.
        return DefaultRights.Get(obj.Identifier, obj.CanFetch());
    }
    
    /// <summary>
    /// Same max-of-subjects rule as the overload above, but it asks the repository once per subject
    /// and passes true as the second argument to DefaultRights.Get.
    /// </summary>
    public Right CalculateRight(IReadOnlyList<IAccessControlSubject> subjects, CoreObjectIdentifier objectId)
    {
        var maxRight = new Right(false, false, true);
        foreach (var subject in subjects)
        {
            var right = Rights.GetRight(CoreObjectIdentifier.Create(subject), objectId);
            
            if (right.IsAuto)
                continue;

            if (right.Value <= maxRight.Value && !maxRight.IsAuto)
                continue;

            maxRight = right;
        }

        if (!maxRight.IsAuto)
            return maxRight;
        
        return DefaultRights.Get(objectId, true);
    }

    /// <summary>
    /// Fills rightsCollection for each subject and queued identifier pair that is not already
    /// present, so rights taken from the cache in GetRights are never overwritten. A loaded row is
    /// stored and cached through Rights.SetRight. A pair with no row is flagged as fetching and
    /// given RightInfo with Right(true, true, true). Each of the three branches below applies that
    /// same fallback.
    /// </summary>
    private void FetchRights(IReadOnlyList<CoreObjectIdentifier> subjectIds, Dictionary<short, HashSet<CoreObjectIdentifier>> identifiersByClass, ref Dictionary<CoreObjectIdentifier, Dictionary<CoreObjectIdentifier, RightInfo>> rightsCollection)
    {
        if (subjectIds.Count == 0)
            return;

        if (identifiersByClass.Count == 0)
            return;

        foreach (var (classId, identifiers) in identifiersByClass)
        {
            if (identifiers.Count == 0)
                continue;

            // One storage query per class id covers every subject and every queued identifier of
            // that class.
            var rights = Mapper.FetchRights(subjectIds, classId, identifiers.Select(x => x).ToArray());

            if (rights.Count > 0)
            {
                foreach (var identifier in identifiers)
                {
                    if(!rightsCollection.TryGetValue(identifier, out var rightsByObject))
                    {
                        rightsByObject = new Dictionary<CoreObjectIdentifier, RightInfo>();
                        rightsCollection.Add(identifier, rightsByObject);
                    }
                    
                    if (rights.TryGetValue(identifier, out var value))
                    {
                        foreach (var subjectId in subjectIds)
                        {
                            // Skips subjects GetRights already resolved from the cache for this
                            // identifier.
                            if (rightsByObject.ContainsKey(subjectId))
                                continue;

                            if (value.TryGetValue(subjectId, out var right))
                            {
                                rightsByObject.Add(subjectId, right);
                                Rights.SetRight(subjectId, identifier, right.Right);
                            }
                            else
                            {
                                Rights.Flags.SetFetching(subjectId, identifier);
                                rightsByObject.Add(subjectId, new RightInfo(subjectId, identifier, new (true, true, true)));
                            }
                        }
                    }
                    else
                    {
                        foreach (var subjectId in subjectIds)
                        {
                            if (rightsByObject.ContainsKey(subjectId))
                                continue;
                            
                            Rights.Flags.SetFetching(subjectId, identifier);
                            rightsByObject.Add(subjectId, new RightInfo(subjectId, identifier, new(true, true, true)));
                        }
                    }
                }
            }
            else
            {
                foreach (var identifier in identifiers)
                {
                    if(!rightsCollection.TryGetValue(identifier, out var rightsByObject))
                    {
                        rightsByObject = new Dictionary<CoreObjectIdentifier, RightInfo>();
                        rightsCollection.Add(identifier, rightsByObject);
                    }
                    
                    foreach (var subjectId in subjectIds)
                    {
                        if (rightsByObject.ContainsKey(subjectId))
                            continue;
                        
                        Rights.Flags.SetFetching(subjectId, identifier);
                        rightsByObject.Add(subjectId, new RightInfo(subjectId, identifier, new(true, true, true)));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns a map from each object to a map from subject to RightInfo. Every identifier gets an
    /// entry, even if it ends up empty, before any fetching starts.
    /// </summary>
    public Dictionary<CoreObjectIdentifier, Dictionary<CoreObjectIdentifier, RightInfo>> GetRights(IReadOnlyList<CoreObjectIdentifier> subjectIds, List<CoreObjectIdentifier> identifiers)
    {
        var rightsCollection = new Dictionary<CoreObjectIdentifier, Dictionary<CoreObjectIdentifier, RightInfo>>();
        var identifiersByClass = new Dictionary<short, HashSet<CoreObjectIdentifier>>();

        foreach (var identifier in identifiers)
        {
            if (!identifiersByClass.TryGetValue(identifier.TypeId, out var identifierByClass))
            {
                identifierByClass = new();
                identifiersByClass.Add(identifier.TypeId, identifierByClass);
            }
            
            if (!rightsCollection.TryGetValue(identifier, out var rights))
            {
                rights = new();
                rightsCollection.Add(identifier, rights);
            }
            
            // Subjects are checked in parallel. The shared Dictionary and HashSet are not
            // thread-safe, so every write below is taken under a lock on that collection.
            Parallel.ForEach(subjectIds, subjectId =>
            {
                var rightInfo = Rights.GetInternalRight(subjectId, identifier);

                // An auto value that is already flagged as fetching was loaded before and had no
                // row. It is returned as is instead of being queued again.
                if (rightInfo.IsAuto)
                {
                    if (Rights.Flags.IsFetching(subjectId, identifier))
                    {
                        lock (rights)
                            rights.Add(subjectId, new RightInfo(identifier, rightInfo));
                    }
                    else
                    {
                        // The identifier is queued once per class. Because the HashSet ignores
                        // repeats, several subjects missing the same object still cause a single
                        // fetch entry.
                        lock (identifierByClass)
                            identifierByClass.Add(identifier);   
                    }
                }
                else
                {
                    lock (rights)
                        rights.Add(subjectId, new RightInfo(identifier, rightInfo));
                }
            });
        }
        
        // Runs after the loop, so each class is queried once with every queued identifier.
        FetchRights(subjectIds, identifiersByClass, ref rightsCollection);
        
        return rightsCollection;
    }
    
    /// <summary>
    /// Loaded rows are added only if the identifier has no entry yet, and only then are they
    /// flagged and cached through DefaultRights.Set. Identifiers with no row are flagged as
    /// fetching and fall back to the class default from DefaultClassRight, marked IsDefault. That
    /// class default is not written into DefaultRights.
    /// </summary>
    private void FetchDefaultRights(Dictionary<short, HashSet<CoreObjectIdentifier>> identifiersByClass, ref Dictionary<CoreObjectIdentifier, RightInfo> rightsCollection)
    {
        foreach (var (classId, identifiers) in identifiersByClass)
        {
            if (identifiers.Count == 0)
                continue;

            var rightsInfo = Mapper.FetchDefaultRights(classId, identifiers.ToList());

            if (rightsInfo.Count > 0)
            {
                foreach (var identifier in identifiers)
                {
                    if (rightsInfo.TryGetValue(identifier, out var right))
                    {
                        if (rightsCollection.TryAdd(identifier, right))
                        {
                            DefaultRights.Flags.SetFetching(identifier);
                            DefaultRights.Set(identifier, right.Right);
                        }
                    }
                    else
                    {
                        DefaultRights.Flags.SetFetching(identifier);
                        var defaultRight = DefaultClassRight.Get(identifier.TypeId);
                        right = new RightInfo(identifier, defaultRight) { IsDefault = true };
                        rightsCollection.Add(identifier, right);
                    }
                }
            }
            else
            {
                foreach (var identifier in identifiers)
                {
                    DefaultRights.Flags.SetFetching(identifier);
                    var defaultRight = DefaultClassRight.Get(identifier.TypeId);
                    var rightInfo = new RightInfo(identifier, defaultRight) { IsDefault = true };
                    rightsCollection.Add(identifier, rightInfo);
                }
            }
        }
    }
    
    /// <summary>
    /// Per-object counterpart of GetRights with no subjects. It works sequentially, taking cached
    /// non-auto values and auto values already flagged as fetching directly, and grouping the rest
    /// by TypeId for FetchDefaultRights.
    /// </summary>
    public Dictionary<CoreObjectIdentifier, RightInfo> GetDefaultRights(List<CoreObjectIdentifier> identifiers)
    {
        var rightCollection = new Dictionary<CoreObjectIdentifier, RightInfo>();
        var identifiersByClass = new Dictionary<short, HashSet<CoreObjectIdentifier>>();

        foreach (var identifier in identifiers)
        {
            // A class bucket is created even for identifiers resolved from the cache.
            // FetchDefaultRights skips empty buckets.
            if (!identifiersByClass.TryGetValue(identifier.TypeId, out var identifierByClass))
            {
                identifierByClass = new();
                identifiersByClass.Add(identifier.TypeId, identifierByClass);
            }

            var defaultRight = DefaultRights.GetInternalRight(identifier);
            
            if (defaultRight.IsAuto)
            {
                if (DefaultRights.Flags.IsFetching(identifier))
                    rightCollection.Add(identifier, new RightInfo(identifier, defaultRight));
                else
                    identifierByClass.Add(identifier);
            }
            else
                rightCollection.Add(identifier, new RightInfo(identifier, defaultRight));
        }
        
        // The rightCollection entries added in the loop above are kept, and FetchDefaultRights
        // adds the queued identifiers to the same dictionary.
        FetchDefaultRights(identifiersByClass, ref rightCollection);
        
        return rightCollection;
    }
}
