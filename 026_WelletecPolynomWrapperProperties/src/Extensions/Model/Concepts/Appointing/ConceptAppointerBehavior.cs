/*
 * Keeps the appointed-concept lists of one concept appointer and passes its changes down the
 * hierarchy of sub-appointers. Stored collections wrap the appointer's data lists. Calculated
 * collections are derived from other members and list the publishers whose changes rebuild them.
 * Each appointer keeps overlapped entries in its customized list, one for its own appointed
 * concepts and one for each inheritable concept of its ancestors. Adding, removing, moving and
 * re-parenting walk SubAppointers recursively, so that every descendant's entries and their order
 * follow the ancestors' appointed concepts. Many calls go through the appointer's own members
 * rather than this instance.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;

/// <summary>
/// Wraps one IConceptAppointer and its registry, and reads the members factory from the common
/// model registry once, in the constructor.
/// </summary>
public class ConceptAppointerBehavior : IConceptAppointerBehavior
{
    private readonly IConceptAppointer _conceptAppointer;
    private readonly IPropertiesModelRegistry _registry;
    private readonly IMembersFactory _membersFactory;

    /// <summary>
    /// The members are created lazily by the Ensure* calls through these weak references. The
    /// factory may rebuild a member the next time it is read.
    /// </summary>
    private WeakReference<IStoredCollectionMember<IAppointedConcept>> _appointedConceptDataMember;
    private WeakReference<ICalculatedCollectionMember<IAppointedConcept>> _allAppointedConceptsMember;
    private WeakReference<IStoredCollectionMember<IConcept>> _conceptMember;
    private WeakReference<IStoredCollectionMember<IAppointedConcept>> _customizedAppointedConceptMember;
    private WeakReference<ICalculatedCollectionMember<IAppointedConcept>> _effectiveAppointedConceptsMember;
    private WeakReference<IStoredCollectionMember<IOverlappedAppointedConcept>> _overlappedAppointedConceptDataMember;

    public ConceptAppointerBehavior(IConceptAppointer conceptAppointer, IPropertiesModelRegistry registry)
    {
        _conceptAppointer = conceptAppointer;
        _registry = registry;
        _membersFactory = _registry.CommonModelRegistry.MembersFactory;
    }

    /// <summary>
    /// Reads and writes the data flag directly. DeriveAllAppointedConcepts reads it through the
    /// appointer's IsReverseOrder.
    /// </summary>
    public bool IsReverseOrder
    {
        get => _conceptAppointer.Data.ReverseHierarchy;
        set => _conceptAppointer.Data.ReverseHierarchy = value;
    }

    public IModelCollection<IAppointedConcept> AppointedConcepts =>
        _membersFactory.EnsureStoredCollectionMember(
                ref _appointedConceptDataMember,
                _conceptAppointer.Data.AppointedConceptData,
                _conceptAppointer)
            .Collection;

    /// <summary>
    /// A calculated member. DeriveAllAppointedConcepts produces its items, and
    /// SubscribeAllAppointedConcepts names the sources whose changes recalculate it.
    /// </summary>
    public IModelCollection<IAppointedConcept> AllAppointedConcepts => _membersFactory.EnsureCalculatedCollectionMember(
            ref _allAppointedConceptsMember,
            _conceptAppointer,
            DeriveAllAppointedConcepts,
            SubscribeAllAppointedConcepts)
        .Collection;

    /// <summary>
    /// Predefined entries always come first, in stored order, and custom entries follow. The
    /// customized list is copied with ToList first, so both passes read the same snapshot.
    /// </summary>
    private IEnumerable<IAppointedConcept> DeriveAllAppointedConcepts()
    {
        var allAppointedConcepts = _conceptAppointer.CustomizedAppointedConcept.ToList();


        foreach (var appointedConcept in allAppointedConcepts.Where(t => t.IsPredefined))
        {
            yield return appointedConcept;
        }

        var customConcepts = allAppointedConcepts.Where(t => !t.IsPredefined);
        if (_conceptAppointer.IsReverseOrder)
        {
            // GroupBy keeps groups in the order their owning appointer first appears and keeps
            // item order inside each group. Reverse only flips the order of the owners. Example:
            // [r1, r2, c1], where r is owned by the root and c by a child, yields [c1, r1, r2].
            foreach (var appointedConcept in customConcepts.GroupBy(t => t.ConceptAppointer).Reverse().SelectMany(t => t))
            {
                yield return appointedConcept;
            }
        }
        else
        {
            foreach (var appointedConcept in customConcepts)
            {
                yield return appointedConcept;
            }
        }
    }

    /// <summary>
    /// The customized collection and a proxy for IsReverseOrder cover both inputs of
    /// DeriveAllAppointedConcepts.
    /// </summary>
    private IList<IPublisher> SubscribeAllAppointedConcepts() =>
        new IPublisher[]
        {
            _conceptAppointer.CustomizedAppointedConcept,
            new MemberProxy(_conceptAppointer, nameof(IsReverseOrder)),
        };

    public IModelCollection<IConcept> Concepts =>
        _membersFactory.EnsureStoredCollectionMember(
                ref _conceptMember,
                _conceptAppointer.Data.Concept,
                _conceptAppointer)
            .Collection;

    public IModelCollection<IAppointedConcept> CustomizedAppointedConcept =>
        _membersFactory.EnsureStoredCollectionMember(
                ref _customizedAppointedConceptMember,
                _conceptAppointer.Data.CustomizedAppointedConcept,
                this)
            .Collection;

    public IModelCollection<IAppointedConcept> EffectiveAppointedConcepts => _membersFactory
        .EnsureCalculatedCollectionMember(
            ref _effectiveAppointedConceptsMember,
            _conceptAppointer,
            DeriveEffectiveAppointedConcepts,
            SubscribeEffectiveAppointedConcepts)
        .Collection;

    /// <summary>
    /// Returns AllAppointedConcepts without the concepts whose overlapped entry on this appointer
    /// is disabled. A HashSet keeps each lookup constant-time, and the order of the full list is
    /// kept.
    /// </summary>
    public IEnumerable<IAppointedConcept> DeriveEffectiveAppointedConcepts()
    {
        var all = _conceptAppointer.AllAppointedConcepts.ToList();
        var disabledAppointedConcepts = new HashSet<IAppointedConcept>(_conceptAppointer.OverlappedAppointedConceptData
            .Where(t => t.IsDisabled).Select(t => t.AppointedConcept));

        foreach (var appointedConcept in all.Where(t => !disabledAppointedConcepts.Contains(t)))
        {
            yield return appointedConcept;
        }
    }

    public IList<IPublisher> SubscribeEffectiveAppointedConcepts()
    {
        var subscriptions = new List<IPublisher>
            { _conceptAppointer.AllAppointedConcepts };
        // Builds a proxy for IsDisabled on each overlapped entry that exists when this list is
        // built.
        subscriptions.AddRange(_conceptAppointer.OverlappedAppointedConceptData.Select(t =>
            new MemberProxy(t, nameof(IOverlappedAppointedConceptData.IsDisabled))));
        return subscriptions;
    }

    public IModelCollection<IOverlappedAppointedConcept> OverlappedAppointedConceptData =>
        _membersFactory.EnsureStoredCollectionMember(
                ref _overlappedAppointedConceptDataMember,
                _conceptAppointer.Data.OverlappedAppointedConceptData,
                _conceptAppointer)
            .Collection;

    /// <summary>
    /// Adds overlapped entries, without sorting, for every inheritable concept of the new super
    /// appointer. It then reorders the customized lists of this appointer and all its descendants
    /// so that ancestor entries come first, from the root down.
    /// </summary>
    public void SetNewSuperAppointing(IConceptAppointer newSuperAppointer)
    {
        var inheritableAppointedConcepts = newSuperAppointer.AllAppointedConcepts
            .Where(t => t.IsInheritable);

        foreach (var appointedTemplate in inheritableAppointedConcepts)
        {
            AddOverlapped(appointedTemplate, false);
        }

        // Walks the SuperAppointer chain upward from the current parent, so the list runs from
        // nearest to root.
        var appointers = new List<IConceptAppointer>();
        for (var appointing = _conceptAppointer.SuperAppointer; appointing != null; appointing = appointing.SuperAppointer)
        {
            appointers.Add(appointing);
        }

        // After the reverse the root comes first, so its inheritable concepts take the lowest
        // positions when sorted.
        appointers.Reverse();
        RecursiveSortConceptAppointing(_conceptAppointer,
            appointers.SelectMany(t => t.AppointedConcepts).Where(t => t.IsInheritable).ToList());
    }

    public void AddOverlapped(IAppointedConcept appointedConcept, bool useSort)
    {
        RecursiveAddOverlapped(_conceptAppointer, appointedConcept, useSort);
    }

    public void RemoveOverlapped(IAppointedConcept appointedConcept, bool remove = false)
    {
        RemoveOverlappedRecursive(_conceptAppointer, appointedConcept, remove);
    }

    /// <summary>
    /// Appointing the same concept twice returns the first appointed concept, and its options are
    /// left as they are. Only a new appointment gets options and overlapped entries, sorted, on
    /// this appointer and, when inheritable, on all descendants.
    /// </summary>
    public IAppointedConcept AddConcept(IConcept concept, AppointedConceptOptions options)
    {
        if (_conceptAppointer.Data.StorageType == CoreObjectStorageType.Permanent)
        {
            throw new ChangePermanentObjectException();
        }

        // A null concept or the registry's OwnConcept is refused and yields null, unless the
        // options carry the Predefined flag.
        if (!CanAppointConcept(concept) && !options.HasFlag(AppointedConceptOptions.Predefined))
        {
            return null;
        }

        var appointedTemplate = _conceptAppointer.GetRoleConcept(concept);
        if (appointedTemplate != null)
        {
            return appointedTemplate;
        }

        appointedTemplate = _conceptAppointer.EnsureRoleConcept(concept);
        appointedTemplate.SetOptions(options);
        AddOverlapped(appointedTemplate, true);
        return appointedTemplate;
    }

    public bool RemoveConcept(IConcept concept)
    {
        if (_conceptAppointer.Data.StorageType == CoreObjectStorageType.Permanent)
        {
            throw new ChangePermanentObjectException();
        }

        if (_conceptAppointer == null || concept == null)
        {
            return false;
        }

        var appointed = _conceptAppointer.GetRoleConcept(concept);
        // Predefined appointments are never removed here, and a concept that is not appointed
        // yields false.
        if (appointed == null || appointed.IsPredefined)
        {
            return false;
        }

        appointed.Delete();
        return true;
    }

    /// <summary>
    /// Lazily yields the concepts whose effective appointed concept is mandatory, so disabled
    /// entries are never included.
    /// </summary>
    public IEnumerable<IConcept> GetAutoAppointedConcepts()
    {
        return _conceptAppointer.EffectiveAppointedConcepts
            .Where(t => t.IsMandatory)
            .Select(t => t.Concept);
    }

    /// <summary>
    /// Copies every appointed concept, own and inherited, to the copy with the same options and
    /// disabled state. An inherited concept the copy already has is reused. A concept that is
    /// disabled and not found is not created. The lookups use First, which throws
    /// InvalidOperationException if an appointed concept has no overlapped entry.
    /// </summary>
    public void CopyAppointedConcepts(IConceptAppointer copyOfTheConceptAppointer)
    {
        foreach (var processingAppointedConcept in _conceptAppointer.AllAppointedConcepts)
        {
            var concept = processingAppointedConcept.Concept;
            var options = processingAppointedConcept.Options;
            IAppointedConcept appointedConceptOfTheCopy = null;
            var isAppointedConceptDisabled = _conceptAppointer
                .OverlappedAppointedConceptData
                .First(processingProxy => processingProxy.AppointedConcept == processingAppointedConcept)
                .IsDisabled;
            // An existing match in the copy is only looked up for concepts that are not this
            // appointer's own. Own concepts go to AddConcept, which returns the existing entry if
            // one is there.
            if (_conceptAppointer.AppointedConcepts.All(appointedConcept => appointedConcept.Concept != concept))
            {
                appointedConceptOfTheCopy = copyOfTheConceptAppointer.AllAppointedConcepts.FirstOrDefault(
                    appointedConcept => appointedConcept.Concept == concept);
            }

            if (appointedConceptOfTheCopy == null && !isAppointedConceptDisabled)
            {
                appointedConceptOfTheCopy = copyOfTheConceptAppointer.AddConcept(concept, options);
            }

            // Covers both the reused entry and the newly added one. A null result from AddConcept
            // for a refused concept leaves the copy unchanged.
            if (appointedConceptOfTheCopy != null)
            {
                copyOfTheConceptAppointer.OverlappedAppointedConceptData
                    .First(processingProxy => processingProxy.AppointedConcept == appointedConceptOfTheCopy)
                    .IsDisabled = isAppointedConceptDisabled;
            }
        }
    }

    public void MoveAppointedConcept(IAppointedConcept appointedConcept)
    {
        RecursiveMoveAppointedConcept(_conceptAppointer, appointedConcept);
    }

    /// <summary>
    /// Narrows the builtin concepts of the class to the registry's high independent ones and
    /// returns them as an array.
    /// </summary>
    private IList<IConcept> GetPredefinedConcepts(int classId)
    {
        var appointableConcepts = _registry.ConceptsPackageRegistry.GetBuiltinConcepts(classId);
        return _registry.ConceptsPackageRegistry
            .GetHighIndependentConcepts(appointableConcepts)
            .ToArray();
    }

    /// <summary>
    /// Returns an empty array when there is no appointer or no runtime class, so callers never
    /// receive null.
    /// </summary>
    public IList<IConcept> GetPredefinedConcepts() =>
        _conceptAppointer == null || _conceptAppointer.RealizersRunTimeClass == null
            ? Array.Empty<IConcept>()
            : GetPredefinedConcepts(_conceptAppointer.RealizersRunTimeClass.ShortClassId);

    /// <summary>
    /// Both helpers work on raw data indexes in the customized list. The sort routines rely on them
    /// to place entries by position.
    /// </summary>
    public int CustomizedAppointedConceptIndexOf(IAppointedConcept appointedConcept) =>
        _conceptAppointer.Data.CustomizedAppointedConcept.IndexOf(appointedConcept.Data);

    public void CustomizedAppointedConceptMove(int oldIndex, int index) =>
        _conceptAppointer.Data.CustomizedAppointedConcept.Move(oldIndex, index);


    #region новое АПИ

    /// <summary>
    /// Each call wraps the data object in a model object through the factory. A null concept passes
    /// null data to the appointer's data.
    /// </summary>
    public IAppointedConcept EnsureRoleConcept(IConcept concept) =>
        _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateAppointedConcept(
            _conceptAppointer.Data.EnsureRoleConcept(concept?.Data));

    public IAppointedConcept GetRoleConcept(IConcept concept) =>
        _registry.ConceptsPackageRegistry.ModelObjectsFactory
            .CreateAppointedConcept(_conceptAppointer.Data.GetRoleConcept(concept?.Data));

    public bool RemoveRoleConcept(IConcept concept) =>
        _conceptAppointer.Data.RemoveRoleConcept(concept?.Data);

    public IOverlappedAppointedConcept EnsureRoleCustomizedAppointedConcept(IAppointedConcept appointedConcept) =>
        _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateOverlappedAppointedConcept(
            _conceptAppointer.Data.EnsureRoleCustomizedAppointedConcept(appointedConcept?.Data));

    public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept appointedConcept) =>
        _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateOverlappedAppointedConcept(
            _conceptAppointer.Data.GetRoleCustomizedAppointedConcept(appointedConcept?.Data));

    public bool RemoveRoleCustomizedAppointedConcept(IAppointedConcept appointedConcept) =>
        _conceptAppointer.Data.RemoveRoleCustomizedAppointedConcept(appointedConcept?.Data);

    public int AppointedConceptDataIndexOf(IAppointedConcept appointedConcept) =>
        _conceptAppointer.Data.AppointedConceptData.IndexOf(appointedConcept.Data);

    public void AppointedConceptDataMove(int oldPosition, int newPosition) =>
        _conceptAppointer.Data.AppointedConceptData.Move(oldPosition, newPosition);

    #endregion

    public IAppointedConcept GetAppointedConcept(IConcept concept) => GetRoleConcept(concept);

    /// <summary>
    /// Realizations are removed only after RemoveConcept succeeds. For an inheritable appointment
    /// they are also removed from descendants that do not appoint the concept themselves.
    /// </summary>
    public bool RemoveConceptAndItsOwnRealizations(IConcept concept)
    {
        // Read before RemoveConcept, because that call deletes the appointed concept being
        // checked.
        var isInheritable = IsAppointedConceptInheritable(concept);

        if (!RemoveConcept(concept))
        {
            return false;
        }

        RemoveConceptOwnRealizations(_conceptAppointer, concept);
        if (isInheritable)
        {
            RemoveConceptOwnRealizationsInChildren(concept, _conceptAppointer);
        }

        return true;
    }

    /// <summary>
    /// A child that lists the concept in its own Concepts is skipped together with its whole
    /// subtree, because the continue also skips the recursion.
    /// </summary>
    private void RemoveConceptOwnRealizationsInChildren(IConcept concept, IConceptAppointer conceptAppointer)
    {
        foreach (var child in conceptAppointer.SubAppointers)
        {
            // Checks the child appointer on each iteration.
            if (child.Concepts.Contains(concept))
            {
                continue;
            }

            RemoveConceptOwnRealizations(child, concept);
            RemoveConceptOwnRealizationsInChildren(concept, child);
        }
    }

    private bool IsAppointedConceptInheritable(IConcept concept)
    {
        var roleConcept = GetRoleConcept(concept);
        return roleConcept != null && roleConcept.IsInheritable;
    }

    private void RemoveConceptOwnRealizations(IConceptAppointer conceptAppointer, IConcept concept)
    {
        // The explicit cast in the foreach throws InvalidCastException for any realizer that is
        // not an IPropertyOwner.
        foreach (IPropertyOwner realizer in conceptAppointer.Realizers)
        {
            realizer.DerealizeContract(concept);
        }
    }

    /// <summary>
    /// Ensures this appointer has an overlapped entry and can optionally reposition it. Only
    /// inheritable concepts are pushed down to every sub-appointer with the same sort setting.
    /// </summary>
    private void RecursiveAddOverlapped(IConceptAppointer conceptAppointer, IAppointedConcept appointedConcept,
        bool useSort)
    {
        conceptAppointer.EnsureRoleCustomizedAppointedConcept(appointedConcept);

        if (useSort)
        {
            SortAppointedConcepts(conceptAppointer, appointedConcept);
        }

        if (!appointedConcept.IsInheritable)
        {
            return;
        }

        foreach (var child in conceptAppointer.SubAppointers)
        {
            RecursiveAddOverlapped(child, appointedConcept, useSort);
        }
    }

    /// <summary>
    /// Moves each listed concept that is found in the customized list to the index of its place in
    /// the list, so ancestor concepts form the front in root-first order. Concepts not found are
    /// skipped.
    /// </summary>
    private void RecursiveSortConceptAppointing(IConceptAppointer conceptAppointer,
        List<IAppointedConcept> allAppointedConcepts)
    {
        for (var i = 0; i < allAppointedConcepts.Count; i++)
        {
            var allAppointedConcept = allAppointedConcepts[i];
            var currentIndex = conceptAppointer.CustomizedAppointedConceptIndexOf(allAppointedConcept);
            if (currentIndex >= 0)
            {
                conceptAppointer.CustomizedAppointedConceptMove(currentIndex, i);
            }
        }

        // A fresh copy is built, so adding this appointer's own inheritable concepts for its
        // children does not change the list its siblings receive. Example: a root with [a1, a2]
        // passes [a1, a2, b1] on to the children of child B.
        allAppointedConcepts = new List<IAppointedConcept>(allAppointedConcepts);
        allAppointedConcepts.AddRange(
            conceptAppointer.AppointedConcepts.Where(t => t.IsInheritable));

        foreach (var child in conceptAppointer.SubAppointers)
        {
            RecursiveSortConceptAppointing(child, allAppointedConcepts);
        }
    }

    /// <summary>
    /// Places the templates of appointedConcept's owner as a block starting at GetCurrentPosition.
    /// It uses all of the owner's concepts when the owner is this appointer, and only the
    /// inheritable ones otherwise.
    /// </summary>
    private static void SortAppointedConcepts(IConceptAppointer conceptAppointer, IAppointedConcept appointedConcept)
    {
        var currentPosition = GetCurrentPosition(conceptAppointer, appointedConcept);
        var appointedConceptTemplates = conceptAppointer == appointedConcept.ConceptAppointer
            ? conceptAppointer.AppointedConcepts.ToList()
            : appointedConcept.ConceptAppointer.AppointedConcepts
                .Where(t => t.IsInheritable)
                .ToList();

        for (var i = 0; i < appointedConceptTemplates.Count; i++)
        {
            var currentAppointedConceptTemplate = appointedConceptTemplates[i];
            var currentIndex =
                conceptAppointer.CustomizedAppointedConceptIndexOf(currentAppointedConceptTemplate);
            if (currentIndex < 0)
            {
                continue;
            }

            // Example: with two root entries in front, currentPosition is 2, so template i moves
            // to 2 + i. Targets at or past the end of the list are skipped.
            var index = currentPosition + i;
            if (index >= conceptAppointer.CustomizedAppointedConcept.Count)
            {
                continue;
            }

            conceptAppointer.CustomizedAppointedConceptMove(currentIndex, index);
        }
    }

    /// <summary>
    /// Counts the customized entries, stably ordered by the depth of their owner, that come before
    /// the first entry owned by appointedConcept's owner.
    /// </summary>
    private static int GetCurrentPosition(IConceptAppointer conceptAppointer, IAppointedConcept appointedConcept)
    {
        var orgConceptAppointing = appointedConcept.ConceptAppointer;
        return conceptAppointer.CustomizedAppointedConcept
            .OrderBy(concept => GetDepth(concept.ConceptAppointer))
            .TakeWhile(t => t.ConceptAppointer != orgConceptAppointing)
            .Count();
    }

    /// <summary>
    /// Counts SuperAppointer hops, so a root is 0 and its direct child is 1.
    /// </summary>
    private static int GetDepth(IConceptAppointer conceptAppointer)
    {
        var depth = 0;
        while (conceptAppointer.SuperAppointer != null)
        {
            depth++;
            conceptAppointer = conceptAppointer.SuperAppointer;
        }

        return depth;
    }


    /// <summary>
    /// The starting appointer's entry is deleted only when remove is true. Every descendant passes
    /// true, so an inheritable concept's entries are always deleted below the start.
    /// </summary>
    private void RemoveOverlappedRecursive(IConceptAppointer conceptAppointer, IAppointedConcept appointedConcept,
        bool remove)
    {
        var overlappedConcept = conceptAppointer.GetOverlappedAppointedConcept(appointedConcept);
        if (remove && overlappedConcept != null)
        {
            overlappedConcept.Delete();
        }

        if (!appointedConcept.IsInheritable)
        {
            return;
        }

        foreach (var child in conceptAppointer.SubAppointers)
        {
            RemoveOverlappedRecursive(child, appointedConcept, true);
        }
    }

    /// <summary>
    /// Refuses null and the registry's OwnConcept.
    /// </summary>
    private bool CanAppointConcept(IConcept concept) =>
        concept != null && concept != _registry.ConceptsPackageRegistry.OwnConcept;

    /// <summary>
    /// Repositions the concept's block on this appointer and, for inheritable concepts, on every
    /// descendant, without adding or removing entries.
    /// </summary>
    private static void RecursiveMoveAppointedConcept(IConceptAppointer conceptAppointer,
        IAppointedConcept appointedConcept)
    {
        SortAppointedConcepts(conceptAppointer, appointedConcept);
        if (!appointedConcept.IsInheritable)
        {
            return;
        }

        foreach (var child in conceptAppointer.SubAppointers)
        {
            RecursiveMoveAppointedConcept(child, appointedConcept);
        }
    }
}
