/*
 * Models an association as an ordered list of ends and, while it is binary with exactly two ends,
 * registers each end's opposite end as a property on that end's type. It also handles subsetting,
 * a super association and an association class, and can build two helper associations that join
 * each end's type to that class. Most changes go through ExecuteCommand, often inside one undo
 * group. Handlers on the SuperAssociation, Class and IsBinary evented properties keep ends,
 * subsetting and the class link in step whenever those values change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Extensions;
using Welletec.Polynom.Engine.Metamodel.Resources;
using Welletec.Polynom.Engine.Metamodel.Undo;

namespace Welletec.Polynom.Engine.Metamodel.Classes;

using Common = Welletec.Polynom.Common;

class Association : Classifier, IAssociation
{
    #region Field

    /// <summary>
    /// Built in the constructor over the inherited SubClassifiers collection.
    /// </summary>
    private readonly SubsettedCollection<IAssociation, IClassifier> _subAssociations;
    /// <summary>
    /// Built over the inherited RedefinableElements; ends enter it through AddRedefinableCommand on
    /// this association. Its order matters: GetOtherEnd, UpdateEnds(IAssociation), SubsetEnds and
    /// UnsubsetEnds all pair ends by index.
    /// </summary>
    private readonly SubsettedCollection<IAssociationEnd, IRedefinableElement> _associationEnds;
    /// <summary>
    /// Mirrored by the other association's _subsettingAssociations: AddSubsettedAssociation and
    /// RemoveSubsettedAssociation update both sides together.
    /// </summary>
    private readonly ElementCollection<IAssociation> _subsettedAssociations;
    private readonly ElementCollection<IAssociation> _subsettingAssociations;
    #endregion Field

    #region IsAuto Property

    /// <summary>
    /// Set to true on the helper associations built by CreateAssociationAtoC and
    /// CreateAssociationBtoC.
    /// </summary>
    public bool IsAuto { get; set; } = false;

    #endregion

    #region AutoA Property
    private IAssociation _autoA;

    public IAssociation AutoA
    {
        // Built on first read and cached. If Class is null the result is null and nothing is
        // cached, so a later read tries again. Once built, it is not rebuilt when Class changes.
        get { return _autoA ?? (_autoA = CreateAssociationAtoC()); }
    }

    #endregion AutoA Property

    #region AutoB Property
    private IAssociation _autoB;

    public IAssociation AutoB
    {
        get { return _autoB ?? (_autoB = CreateAssociationBtoC()); }
    }

    #endregion AutoB Property

    #region AssociationEnds Property
    /// <summary>
    /// Association Ends
    /// </summary>
    public IElementCollection<IAssociationEnd> AssociationEnds => _associationEnds;
    #endregion AssociationEnds

    #region SubsettedAssociations Property
    /// <summary>
    /// Subsetted associations
    /// </summary>

    public IElementCollection<IAssociation> SubsettedAssociations => _subsettedAssociations;
    #endregion SubsettedAssociations Property

    #region SubsettingAssociations Property
    /// <summary>
    /// Subsetting associations
    /// </summary>
    public IElementCollection<IAssociation> SubsettingAssociations => _subsettingAssociations;
    #endregion SubsettingAssociations Property

    #region Class property
    /// <summary>
    /// The Class setter writes this property directly; SetClass routes the same change through an
    /// undoable command.
    /// </summary>
    public readonly EventedProperty<IClass> EvpClass;

    /// <summary>
    /// Gets the association class.
    /// </summary>
    /// <value>The association class.</value>
    public IClass Class
    {
        get { return EvpClass.Value; }
        set { EvpClass.Value = value; }
    }
    #endregion Class

    #region IsDerived

    /// <summary>
    /// True when the association is a union or any end is derived; with no ends and no union it is
    /// false.
    /// </summary>
    public bool IsDerived { get { return EvpIsUnion.Value ? true : _associationEnds.Any(item => { return item.IsDerived; }); } }

    #endregion IsDerived

    #region IsBinary property

    public readonly EventedProperty<bool> EvpIsBinary;

    /// <summary>
    /// Gets or sets a value indicating whether association is binary.
    /// </summary>
    /// <value><c>true</c> if association is binary; otherwise, <c>false</c>.</value>
    public bool IsBinary
    {
        get { return EvpIsBinary.Value; }
        set { EvpIsBinary.Value = value; }
    }

    #endregion IsBinary

    #region IsUnion
    public readonly EventedProperty<bool> EvpIsUnion;
    /// <summary>
    /// Association is derived union.
    /// </summary>
    public bool IsUnion
    {
        get { return EvpIsUnion.Value; }
        set { EvpIsUnion.Value = value; }
    }
    #endregion IsUnion

    #region SuperAssociation property
    public readonly EventedProperty<IAssociation> EvpSuperAssociation;

    /// <summary>
    /// Gets or sets the base association.
    /// </summary>
    /// <value>The base association.</value>
    public IAssociation SuperAssociation
    {
        get { return EvpSuperAssociation.Value; }
        set { EvpSuperAssociation.Value = value; }
    }

    #endregion SuperAssociation

    #region IsValidBinary property

    /// <summary>
    /// Requires both the flag and exactly two ends, so IsBinary set with three ends gives false.
    /// </summary>
    public bool IsValidBinary { get { return IsBinary && Arity == 2; } }

    #endregion IsValidBinary property

    /// <summary>
    /// Handlers are subscribed only after the initial IsBinary value is set, so setting it here
    /// runs no change handlers.
    /// </summary>
    public Association(IModel model, Guid id, string name) :
        base(model, id, name, ClassifierType.Association, ElementKind.Association)
    {
        _associationEnds = new SubsettedCollection<IAssociationEnd, IRedefinableElement>(RedefinableElements);
        _subAssociations = new SubsettedCollection<IAssociation, IClassifier>(SubClassifiers);
        _subsettedAssociations = new ElementCollection<IAssociation>(model, true) { ExternalEventsEnabled = true };
        _subsettingAssociations = new ElementCollection<IAssociation>(model, true) { ExternalEventsEnabled = true };

        EvpSuperAssociation = new EventedProperty<IAssociation>(this, nameof(SuperAssociation));
        EvpClass = new EventedProperty<IClass>(this, nameof(Class));
        EvpIsBinary = new EventedProperty<bool>(this, nameof(IsBinary));
        EvpIsBinary.SetValue(true);
        EvpIsUnion = new EventedProperty<bool>(this, nameof(IsUnion));

        EvpSuperAssociation.Changing += OnSuperAssociationChanging;
        EvpSuperAssociation.Changed += OnSuperAssociationChanged;
        EvpClass.Changing += OnClassChanging;
        EvpClass.Changed += OnClassChanged;
        EvpIsBinary.Changing += OnIsBinaryChanging;
        EvpIsBinary.Changed += OnIsBinaryChanged;

        _associationEnds.ExternalEventsEnabled = true;
        _subAssociations.ExternalEventsEnabled = true;
    }

    /// <summary>
    /// For each end, publishes the opposite end as a property of this end's type. For ends A:T1 and
    /// B:T2, T1 gains B and T2 gains A.
    /// </summary>
    private void AppendAssociationEnds()
    {
        foreach (var end in _associationEnds)
        {
            ExecuteCommand(new AddRedefinableCommand((TypeClassifier)end.TypeClassifier, end.OtherEnd, -1));
        }
    }

    /// <summary>
    /// Undoes AppendAssociationEnds: withdraws each end's opposite end from the type of that end.
    /// </summary>
    public void RemoveAssociationEnds()
    {
        foreach (var end in _associationEnds)
        {
            ExecuteCommand(new RemoveRedefinableCommand((TypeClassifier)end.TypeClassifier, end.OtherEnd));
        }
    }

    public IAssociationEnd this[int index] => _associationEnds[index];

    /// <summary>
    /// Throws if no end has that name, because Enumerable.First is used; with duplicate names, the
    /// first match wins.
    /// </summary>
    public IAssociationEnd this[string name] => _associationEnds.First(end => end.Name == name);

    public int Arity => _associationEnds.Count;

    /// <summary>
    /// Runs in one undo group: sets the end's owner and visibility, replaces its type only when one
    /// is given, adds it to the model and to the ends, then lets UpdateEnds republish or withdraw
    /// the type properties for the new arity.
    /// </summary>
    private IAssociationEnd AppendAssociationEnd(IAssociationEnd iAssociationEnd, VisibilityKind visibility = VisibilityKind.Public, ITypeClassifier typeClassifier = null)
    {
        BeginUndoGroup();
        try
        {
            var aEnd = (AssociationEnd)iAssociationEnd;
            aEnd.Owner = this;
            aEnd.Visibility = visibility;
            if (typeClassifier != null)
            {
                aEnd.TypeClassifier = typeClassifier;
            }
            ExecuteCommand(new AddToModelCommand(aEnd));
            ExecuteCommand(new AddRedefinableCommand(this, iAssociationEnd, -1));
            UpdateEnds();
            return iAssociationEnd;
        }
        finally
        {
            EndUndoGroup();
        }
    }

    /// <summary>
    /// Deletion goes through the owning package; when the owner is not a Package, nothing happens.
    /// </summary>
    public override void Delete()
    {
        var package = Owner as Package;
        if (package != null)
        {
            package.DeleteAssociation(this);
        }
    }

    public IElementCollection<IAssociation> SubAssociations => _subAssociations;

    public IAssociationEnd CreateAssociationEnd(string name, VisibilityKind visibility)
        => AppendAssociationEnd(new AssociationEnd(this.Model, Guid.NewGuid(), name), visibility);

    public IAssociationEnd CreateAssociationEnd(Guid id, string name, VisibilityKind visibility)
        => AppendAssociationEnd(new AssociationEnd(this.Model, id, name), visibility);

    public IAssociationEnd CreateAssociationEnd(Guid id, string name, VisibilityKind visibility, ITypeClassifier classifier)
        => AppendAssociationEnd(new AssociationEnd(this.Model, id, name), visibility, classifier);

    public IAssociationEnd CreateAssociationEnd(string name, VisibilityKind visibility, ITypeClassifier classifier)
        => AppendAssociationEnd(new AssociationEnd(this.Model, Guid.NewGuid(), name), visibility, classifier);
    
    /// <summary>
    /// Acts only on binary associations. At exactly two ends it publishes opposite ends on the
    /// types; above two it withdraws them. With zero or one end it does nothing.
    /// </summary>
    private void UpdateEnds()
    {
        if (!IsBinary)
        {
            return;
        }
        if (Arity == 2)
        {
            AppendAssociationEnds();
        }
        if (Arity > 2)
        {
            RemoveAssociationEnds();
        }
    }

    /// <summary>
    /// An end already present is ignored. Clearing the owner before setting it makes the assignment
    /// a real change even when the owner was already this association.
    /// </summary>
    public void AddAssociationEnd(IAssociationEnd iAssociationEnd)
    {
        if (_associationEnds.Contains(iAssociationEnd) )
        {
            return;
        }
        ExecuteCommand(new AddRedefinableCommand(this, iAssociationEnd, -1));
        var associationEnd = (AssociationEnd)iAssociationEnd;
        associationEnd.Owner = null;
        associationEnd.Owner = this;
        UpdateEnds();
    }

    private IAssociationEnd EndA() => MetamodelExtensions.EndA(this);

    private IAssociationEnd EndB() => MetamodelExtensions.EndB(this);

    /// <summary>
    /// Returns the next end in cyclic order, or null when the end is not in the list. With two
    /// ends, index 0 gives 1, and index 1 becomes 2, which wraps to 0. With three ends, end 2 gives
    /// end 0.
    /// </summary>
    public IAssociationEnd GetOtherEnd(IAssociationEnd end)
    {
        var index = _associationEnds.IndexOf(end);
        if (index < 0)
            return null;
        if (++index >= _associationEnds.Count)
            index = 0;
        return _associationEnds[index];
    }

    /// <summary>
    /// Throws InvalidArgument for null and InvalidOperation for an end that is not in the list.
    /// When the association is a valid binary one, the published properties are withdrawn first,
    /// because after removal the arity drops to one and UpdateEnds would not find them. Then, in
    /// one undo group, the end is removed from the list, its property slots are cleared and it
    /// leaves the model.
    /// </summary>
    public void DeleteAssociationEnd(IAssociationEnd associationEnd)
    {
        if (associationEnd == null)
        {
            throw new InvalidArgument(nameof(associationEnd));
        }
        if (!_associationEnds.Contains(associationEnd))
        {
            throw new InvalidOperation(ErrorStrings.AssociationEndNotExists);
        }
        BeginUndoGroup();
        try
        {
            if (IsValidBinary)
            {
                RemoveAssociationEnds();
            }
            ExecuteCommand(new RemoveRedefinableCommand(this, associationEnd));
            RemovePropertySlots(associationEnd);
            ExecuteCommand(new RemoveFromModelCommand((AssociationEnd)associationEnd));
        }
        finally
        {
            EndUndoGroup();
        }
    }

    /// <summary>
    /// Going through a command makes the change undoable, and the OnClassChanging/OnClassChanged
    /// handlers still run.
    /// </summary>
    public void SetClass(IClass cls)
    {
        ExecuteCommand(new PropertyValueChangeCommand<IClass>(EvpClass, cls));
    }

    /// <summary>
    /// Makes this association's ends match baseAssociation's ends. The call throws when the base is
    /// already a kind of this association. Ends are appended or deleted one at a time until the
    /// counts match. For example, with one own end and a base with three, it appends copies named
    /// and typed like base ends 1 and 2. Then any end whose type is not a kind of the base end's
    /// type at the same index takes the base type.
    /// </summary>
    private void UpdateEnds(IAssociation baseAssociation)
    {
        if (baseAssociation.IsKindOf(this))
            throw new InvalidOperation(ErrorStrings.InvalidSuperAssociation);
        while (_associationEnds.Count != baseAssociation.AssociationEnds.Count)
        {
            var count = _associationEnds.Count;
            if (_associationEnds.Count < baseAssociation.AssociationEnds.Count)
                AppendAssociationEnd(
                    new AssociationEnd(this.Model, Guid.NewGuid(), baseAssociation.AssociationEnds[count].Name),
                    VisibilityKind.Public, baseAssociation.AssociationEnds[count].TypeClassifier);
            else
                DeleteAssociationEnd(_associationEnds[count - 1]);
        }
        for (var i = 0; i < _associationEnds.Count; i++)
        {
            var end = _associationEnds[i];
            var baseEnd = baseAssociation.AssociationEnds[i];
            if (!end.TypeClassifier.IsKindOf(baseAssociation.AssociationEnds[i].TypeClassifier))
            {
                end.TypeClassifier = baseEnd.TypeClassifier;
            }
        }
    }

    /// <summary>
    /// Changes both sides directly, with no command. The other association is cast to Association
    /// so its _subsettingAssociations can be reached, and duplicates are ignored.
    /// </summary>
    public void AddSubsettedAssociation(IAssociation association, int index = -1)
    {
        if (_subsettedAssociations.Contains(association))
        {
            return;
        }
        _subsettedAssociations.AddElement(association, index);
        ((Association)association)._subsettingAssociations.Add(this);
    }

    /// <summary>
    /// Returns the index the association held, or -1 when it was not subsetted; in that case the
    /// mirror list is left alone.
    /// </summary>
    public int RemoveSubsettedAssociation(IAssociation association)
    {
        var index = _subsettedAssociations.RemoveElement(association);
        if (index < 0)
            return -1; 
        ((Association)association)._subsettingAssociations.Remove(this);
        return index;
    }

    /// <summary>
    /// Pairs ends by index, so the other association needs at least as many ends; Subset and
    /// OnSuperAssociationChanged run UpdateEnds first, which makes the counts equal.
    /// </summary>
    private void SubsetEnds(IAssociation association)
    {
        for (int i = 0; i < _associationEnds.Count; i++)
        {
            ExecuteCommand(new AddSubsettedEndCommand(_associationEnds[i], association.AssociationEnds[i], -1));
        }
    }

    private void UnsubsetEnds(IAssociation association)
    {
        for (int i = 0; i < _associationEnds.Count; i++)
        {
            ExecuteCommand(new RemoveSubsettedEndCommand(_associationEnds[i], association.AssociationEnds[i]));
        }
    }

    /// <summary>
    /// Null throws, and an association already subsetted is a no-op. In one undo group, it first
    /// aligns the ends, then subsets them pairwise, then records the association subset.
    /// </summary>
    public void Subset(IAssociation association)
    {
        if (association == null)
        {
            throw new InvalidArgument(nameof(association));
        }
        if (_subsettedAssociations.Contains(association))
        {
            return;
        }
        BeginUndoGroup();
        try
        {
            UpdateEnds(association);
            SubsetEnds(association);
            ExecuteCommand(new AddSubsettedAssociationCommand(this, association, -1));
        }
        finally
        {
            EndUndoGroup();
        }
    }

    /// <summary>
    /// Removes the subsetting of the ends and of the association in one undo group, but leaves this
    /// association's ends unchanged.
    /// </summary>
    public void Unsubset(IAssociation association)
    {
        if (!_subsettedAssociations.Contains(association))
        {
            return;
        }
        BeginUndoGroup();
        try
        {
            UnsubsetEnds(association);
            ExecuteCommand(new RemoveSubsettedAssociationCommand(this, association));
        }
        finally
        {
            EndUndoGroup();
        }
    }

    /// <summary>
    /// Builds, in the same owner, an association from EndA's type to the association class. Ids
    /// come from an MD5 of Id plus a fixed suffix, so the same association always yields the same
    /// ids.
    /// </summary>
    private IAssociation CreateAssociationAtoC()
    {
        var dest = this.Class;
        if (dest == null)
            return null;

        var odName = this.GetPersistentName();
        var assocName = string.IsNullOrEmpty(odName) ? "AssociationAtoC" : odName;
        var association = (Association)Owner.CreateAssociation(FastMd5.CalculateToGuid(Id + "AssociationAtoC"), assocName, VisibilityKind.Package);
        association.IsAuto = true;

        // When both ends share a type, the class-side end name is prefixed with the class name,
        // giving names like Class_EndBName.
        var association_same_type = EndA().TypeClassifier == EndB().TypeClassifier;
        // The class-side end copies navigability, ordering and multiplicity from EndB, the end
        // that EndA's type sees.
        var aEnd = association.CreateAssociationEnd(FastMd5.CalculateToGuid(Id + "AtoCEndA"), association_same_type ? dest.Name + "_" + EndB().Name : dest.Name, VisibilityKind.Package, dest);
        aEnd.IsNavigable = EndB().IsNavigable;
        aEnd.IsOrdered = EndB().IsOrdered;
        aEnd.Multiplicity.Value = EndB().Multiplicity.Value;

        string sREndB = string.Empty;

        // With sREndB empty, this end takes EndA's name; its multiplicity is then fixed at exactly
        // one.
        var bEnd = association.CreateAssociationEnd(FastMd5.CalculateToGuid(Id + "AtoCEndB"), string.IsNullOrEmpty(sREndB) ? EndA().Name : sREndB, VisibilityKind.Package, EndA().TypeClassifier);
        bEnd.Multiplicity.Value = "1..1";

        foreach (var stereotype in EndA().AppliedStereotypes)
        {
            bEnd.ApplyStereotype(stereotype);
        }

        // Moves aEnd's property on EndA's type to sit right after EndA (same-type case) or EndB.
        // For example, with properties [x, EndB, y, aEnd], iEndA is 2 and the result is [x, EndB,
        // aEnd, y].
        var classifier = EndA().TypeClassifier;
        var iEndA = association_same_type ? classifier.Properties.IndexOf(EndA()) + 1 : classifier.Properties.IndexOf(EndB()) + 1;
        var iEndB = classifier.Properties.IndexOf(aEnd);
        classifier.Properties.Move(iEndB, iEndA);

        // Puts the EndA side first among the class's properties.
        iEndB = dest.Properties.IndexOf(bEnd);
        dest.Properties.Move(iEndB, 0);

        return association;
    }

    /// <summary>
    /// Mirrors CreateAssociationAtoC with the ends swapped: the class-side end copies EndA's
    /// settings, and EndB's name and stereotypes go to the other end.
    /// </summary>
    private IAssociation CreateAssociationBtoC()
    {
        var dest = this.Class;

        if (dest == null)
            return null;

        var odName = this.GetPersistentName();
        var assocName = string.IsNullOrEmpty(odName) ? "AssociationBtoC" : odName;
        var association = (Association)Owner.CreateAssociation(FastMd5.CalculateToGuid(Id + "AssociationBtoC"), assocName, VisibilityKind.Package);
        association.IsAuto = true;

        var association_same_type = EndA().TypeClassifier == EndB().TypeClassifier;
        var aEnd = association.CreateAssociationEnd(FastMd5.CalculateToGuid(Id + "BtoCEndA"), association_same_type ? dest.Name + "_" + EndA().Name : dest.Name, VisibilityKind.Package, dest);
        aEnd.IsNavigable = EndA().IsNavigable;
        aEnd.IsOrdered = EndA().IsOrdered;
        aEnd.Multiplicity.Value = EndA().Multiplicity.Value;

        string sREndB = string.Empty;

        var bEnd = association.CreateAssociationEnd(FastMd5.CalculateToGuid(Id + "BtoCEndB"), string.IsNullOrEmpty(sREndB) ? EndB().Name : sREndB, VisibilityKind.Package, EndB().TypeClassifier);
        bEnd.Multiplicity.Value = "1..1";

        foreach (var stereotype in EndB().AppliedStereotypes)
        {
            bEnd.ApplyStereotype(stereotype);
        }

        // Places aEnd right after EndA on EndB's type, then puts bEnd at index 1 on the class,
        // after the index 0 slot that CreateAssociationAtoC fills.
        var classifier = EndB().TypeClassifier;
        var iEndA = classifier.Properties.IndexOf(EndA()) + 1;
        var iEndB = classifier.Properties.IndexOf(aEnd);
        classifier.Properties.Move(iEndB, iEndA);

        iEndB = dest.Properties.IndexOf(bEnd);
        dest.Properties.Move(iEndB, 1);

        return association;
    }

    /// <summary>
    /// Before the switch, ends are aligned with a non-null new super association, and UpdateEnds
    /// throws for a cyclic one. The old super link and its end subsetting are then removed.
    /// </summary>
    protected void OnSuperAssociationChanging(object sender, PropChangeEventArgs eventArgs)
    {
        var newAssoc = (IAssociation)eventArgs.NewValue;
        if (newAssoc != null)
        {
            UpdateEnds((IAssociation)eventArgs.NewValue);
        }
        if (EvpSuperAssociation.Value != null)
        {
            ExecuteCommand(new RemoveSuperCommand(this, EvpSuperAssociation.Value));
            UnsubsetEnds(EvpSuperAssociation.Value);
        }
    }

    /// <summary>
    /// After the switch, it records the new super association and subsets the ends pairwise;
    /// clearing to null stops here.
    /// </summary>
    protected void OnSuperAssociationChanged(object sender, PropChangeEventArgs eventArgs)
    {
        if (EvpSuperAssociation.Value == null)
        {
            return;
        }
        ExecuteCommand(new AddSuperCommand(this, EvpSuperAssociation.Value, -1));
        SubsetEnds(EvpSuperAssociation.Value);
    }

    /// <summary>
    /// A non-null class must share this association's owner. The previous class is detached before
    /// the value changes.
    /// </summary>
    protected void OnClassChanging(object sender, PropChangeEventArgs eventArgs)
    {
        if (eventArgs.NewValue != null && !ReferenceEquals(((IClass)eventArgs.NewValue).Owner, Owner))
        {
            throw new InvalidArgument(ErrorStrings.ClassAssociationNotInOnePackage);
        }
        if (EvpClass.Value != null)
        {
            ((Class)EvpClass.Value).SetAssociation(null);
        }
    }

    /// <summary>
    /// Attaches the new class so that its association link points back here.
    /// </summary>
    protected void OnClassChanged(object sender, PropChangeEventArgs eventArgs)
    {
        if (EvpClass.Value != null)
        {
            ((Class)EvpClass.Value).SetAssociation(this);
        }
    }

    /// <summary>
    /// Leaving binary, or setting IsBinary again while already binary, withdraws the published
    /// properties of every end.
    /// </summary>
    protected void OnIsBinaryChanging(object sender, PropChangeEventArgs eventArgs)
    {
        if (EvpIsBinary.Value)
        {
            RemoveAssociationEnds();
        }
    }

    /// <summary>
    /// Republishes only when the new value is true and there are exactly two ends.
    /// </summary>
    protected void OnIsBinaryChanged(object sender, PropChangeEventArgs eventArgs)
    {
        UpdateEnds();
    }
}
