using System;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
  /// <summary>
  /// Viewpoint2D factory table caption.
  /// </summary>
  public class Viewpoint2dFactoryTableData : ViewpointFactoryTableData, IViewpoint2dFactoryTableData
  {
    /// <summary>
    /// The protected constructor.
    /// </summary>
    /// <param name="objectManager">Object manager.</param>
    /// <param name="cls">The class.</param>
    /// <param name="identifier">Object identifier.</param>
    /// <param name="storageType">The storage, which current object will be stored to.</param>
    /// <param name="state">The object state.</param>
    protected Viewpoint2dFactoryTableData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier,
      CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Changed) : base(objectManager, cls, identifier, storageType, state)
    {
    }

    /// <summary>
    /// Returns the run-time class to which the instance belongs.
    /// </summary>
    /// <returns>Run-time class or NULL if the instance doesn't have a run-time class.</returns>
    public new static IRunTimeClass RunTimeClass()
    {
      // Looks up by this exact type, so the getters below index this class's own member list. A
      // null classifier passes the cast as null and the getters then throw NullReferenceException.
      // A classifier that is not an IRunTimeClass throws InvalidCastException here.
      return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Viewpoint2dFactoryTableData));
    }

    /// <summary>
    /// Getter of attribute Id.
    /// </summary>
    public static IRunTimeAttribute AttributeId => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];

    /// <summary>
    /// Getter of attribute ReverseHierarchy.
    /// </summary>
    public static IRunTimeAttribute AttributeReverseHierarchy => (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];

    /// <summary>
    /// Getter of relation Concept.
    /// </summary>
    public static IRunTimeRole RoleConcept => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];

    /// <summary>
    /// Getter of relation AppointedConceptData.
    /// </summary>
    public static IRunTimeRole RoleAppointedConceptData => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];

    /// <summary>
    /// Getter of relation CustomizedAppointedConcept.
    /// </summary>
    public static IRunTimeRole RoleCustomizedAppointedConcept => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];

    /// <summary>
    /// Getter of relation OverlappedAppointedConceptData.
    /// </summary>
    public static IRunTimeRole RoleOverlappedAppointedConceptData => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[5];

    /// <summary>
    /// Getter of relation ScopeStoredCondition.
    /// </summary>
    public static IRunTimeRole RoleScopeStoredCondition => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6];

    /// <summary>
    /// Getter of relation ViewpointFactoryTableRows.
    /// </summary>
    public static IRunTimeRole RoleViewpointFactoryTableRows => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[7];

    /// <summary>
    /// Getter of relation ElementFactoryTableRow.
    /// </summary>
    public static IRunTimeRole RoleElementFactoryTableRow => (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[8];

    /// <summary>
    /// Value of relation ElementFactoryTableRow.
    /// </summary>
    public new IElementFactoryTableRowData ElementFactoryTableRow
    {
      // This hides the base ElementFactoryTableRow, so callers holding a ViewpointFactoryTableData
      // reference reach the base member instead.
      get
      {
        // The role is resolved again on each read at member index 8, so AllMembers must keep
        // ElementFactoryTableRow in that position. A stored value of another type throws
        // InvalidCastException, and null is returned as null.
        return (IElementFactoryTableRowData)GetMemberValue(RoleElementFactoryTableRow);
      }
      set
      {
        // The value is passed on unchecked, including null.
        SetMemberValue(RoleElementFactoryTableRow, value);
      }
    }
  }
}
