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
  /// Viewpoint3D factory table caption.
  /// </summary>
  public class Viewpoint3dFactoryTableData : ViewpointFactoryTableData, IViewpoint3dFactoryTableData
  {
    /// <summary>
    /// The protected constructor.
    /// </summary>
    /// <param name="objectManager">Object manager.</param>
    /// <param name="cls">The class.</param>
    /// <param name="identifier">Object identifier.</param>
    /// <param name="storageType">The storage, which current object will be stored to.</param>
    /// <param name="state">The object state.</param>
    protected Viewpoint3dFactoryTableData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier,
      CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Changed) : base(objectManager, cls, identifier, storageType, state)
    {
    }

    /// <summary>
    /// Returns the run-time class to which the instance belongs.
    /// </summary>
    /// <returns>Run-time class or NULL if the instance doesn't have a run-time class.</returns>
    public new static IRunTimeClass RunTimeClass()
    {
      // The lookup uses this exact type, so the getters below index the 3D class's own member
      // list. A null result stays null through the cast and the getters then throw
      // NullReferenceException. A classifier that is not an IRunTimeClass throws
      // InvalidCastException.
      return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Viewpoint3dFactoryTableData));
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
      // This hides the base property, so access through a ViewpointFactoryTableData reference does
      // not come here.
      get
      {
        // The role is fetched again on each read at member index 8, which must stay
        // ElementFactoryTableRow. A value of another type throws InvalidCastException, and null
        // comes back as null.
        return (IElementFactoryTableRowData)GetMemberValue(RoleElementFactoryTableRow);
      }
      set
      {
        // No check is made here, so null reaches SetMemberValue as given.
        SetMemberValue(RoleElementFactoryTableRow, value);
      }
    }
  }
}
