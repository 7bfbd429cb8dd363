/*
 * Property-definition groups form a tree. ParentGroup points up and is null when the group sits
 * directly in a catalog. PropDefGroups, inherited from IPropDefGroupOwner, lists the nested
 * groups, and PropertyDefinitions lists the definitions the group holds. The factory methods
 * create either a nested group or a definition of one property type, and each returns the matching
 * type-specific interface. Every factory requires only a name, and storage defaults to
 * ObjectStorageType.Persistent. Moving a group goes through CanMoveTo, which reports whether a
 * move is allowed, and MoveTo, which is documented to throw OperationDeniedException when the move
 * cannot be performed, so callers can check first instead of catching.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Group of property definitions
  /// </summary>
  public interface IPropDefGroup : IBaseGroup, IPropDefGroupOwner, IAbleToHaveChangeableName, IDeleteableApiObject, IAbleToHaveId
  {
    /// <summary>
    /// Group of property definition that contains current group, or null if the group directly contains in catalog   
    /// </summary>
    IPropDefGroup ParentGroup { get; }

    /// <summary>
    /// Property definitions contained in the group
    /// </summary>
    IApiReadOnlyCollection<IPropertyDefinition> PropertyDefinitions { get; }

    /// <summary>
    /// The group factory takes no code or description, unlike the definition factories; an omitted
    /// id is passed as null and storage stays Persistent.
    /// </summary>
    IPropDefGroup CreatePropDefGroup(string name,
                                     Guid? id = null,
                                     ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// Integer definitions use the parameter shape shared by most factories here: a required name,
    /// then optional code, description, id and storage type.
    /// </summary>
    IIntegerPropertyDefinition CreateIntegerPropertyDefinition(string name,
                                                    string code = null,
                                                    string description = null,
                                                    Guid? id = null,
                                                    ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// This is the only factory with a measure entity parameter, and it sits between code and
    /// description, so positional arguments line up differently than in the other factories.
    /// </summary>
    IDoublePropertyDefinition CreateDoublePropertyDefinition(string name,
                                                  string code = null,
                                                  IMeasureEntity measureEntity = null,
                                                  string description = null,
                                                  Guid? id = null,
                                                  ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// Code and description are both strings, so passing them by position can swap them without a
    /// compile error; named arguments avoid that.
    /// </summary>
    IStringPropertyDefinition CreateStringPropertyDefinition(string name,
                                                  string code = null,
                                                  string description = null,
                                                  Guid? id = null,
                                                  ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// Supplying id creates the definition under a caller-chosen Guid; omitting it passes null.
    /// </summary>
    IBooleanPropertyDefinition CreateBooleanPropertyDefinition(string name,
                                                    string code = null,
                                                    string description = null,
                                                    Guid? id = null,
                                                    ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// Passing another ObjectStorageType value for storageType overrides the Persistent default, as
    /// in every factory here.
    /// </summary>
    IColorPropertyDefinition CreateColorPropertyDefinition(string name,
                                                string code = null,
                                                string description = null,
                                                Guid? id = null,
                                                ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// Optic definitions use the common name, code, description, id and storageType order.
    /// </summary>
    IOpticPropertyDefinition CreateOpticPropertyDefinition(string name,
                                                string code = null,
                                                string description = null,
                                                Guid? id = null,
                                                ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// The result is typed as IBinaryPropertyDefinition, so its type-specific members are reachable
    /// without a cast.
    /// </summary>
    IBinaryPropertyDefinition CreateBinaryPropertyDefinition(string name,
                                                  string code = null,
                                                  string description = null,
                                                  Guid? id = null,
                                                  ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// Image definitions use the common parameter shape.
    /// </summary>
    IImagePropertyDefinition CreateImagePropertyDefinition(string name,
                                                string code = null,
                                                string description = null,
                                                Guid? id = null,
                                                ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// The returned IRtfPropertyDefinition provides AssignRtfPropertyValue and
    /// CreateRtfPropertyValueData for working with its values.
    /// </summary>
    IRtfPropertyDefinition CreateRtfPropertyDefinition(string name,
                                            string code = null,
                                            string description = null,
                                            Guid? id = null,
                                            ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// Date-time definitions use the common parameter shape.
    /// </summary>
    IDateTimePropertyDefinition CreateDateTimePropertyDefinition(string name,
                                                      string code = null,
                                                      string description = null,
                                                      Guid? id = null,
                                                      ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// Items is an optional sequence of strings placed after description and before id; it is null
    /// when omitted.
    /// </summary>
    IEnumPropertyDefinition CreateEnumPropertyDefinition(string name,
                                              string code = null,
                                              string description = null,
                                              IEnumerable<string> items = null,
                                              Guid? id = null,
                                              ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// Set definitions take items in the same position as the enum factory.
    /// </summary>
    ISetPropertyDefinition CreateSetPropertyDefinition(string name,
                                            string code = null,
                                            string description = null,
                                            IEnumerable<string> items = null,
                                            Guid? id = null,
                                            ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// This creates a Guid-valued definition; the separate id parameter sets the definition's own
    /// identifier, not a value.
    /// </summary>
    IGuidPropertyDefinition CreateGuidPropertyDefinition(string name,
                                              string code = null,
                                              string description = null,
                                              Guid? id = null,
                                              ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// Unlike CreateEnumPropertyDefinition, this typed enum factory has no items parameter.
    /// </summary>
    IEnumBoolPropertyDefinition CreateEnumBoolPropertyDefinition(string name,
                                                      string code = null,
                                                      string description = null,
                                                      Guid? id = null,
                                                      ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// This factory has no items parameter either.
    /// </summary>
    IEnumDoublePropertyDefinition CreateEnumDoublePropertyDefinition(string name,
                                                          string code = null,
                                                          string description = null,
                                                          Guid? id = null,
                                                          ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// This factory has no items parameter either.
    /// </summary>
    IEnumIntPropertyDefinition CreateEnumIntPropertyDefinition(string name,
                                                    string code = null,
                                                    string description = null,
                                                    Guid? id = null,
                                                    ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// Table definitions use the common shape; no column parameters are taken here.
    /// </summary>
    ITablePropertyDefinition CreateTablePropertyDefinition(string name,
                                                string code = null,
                                                string description = null,
                                                Guid? id = null,
                                                ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// This factory has no items parameter, like the other typed enum factories.
    /// </summary>
    IEnumStringPropertyDefinition CreateEnumStringPropertyDefinition(string name,
                                                          string code = null,
                                                          string description = null,
                                                          Guid? id = null,
                                                          ObjectStorageType storageType = ObjectStorageType.Persistent);

    /// <summary>
    /// Move the property definition group to a new group.
    /// </summary>
    /// <param name="destinationGroupOwner">The new group.</param>
    /// <exception cref="OperationDeniedException">If the move operation cannot be performed.</exception>
    void MoveTo(IPropDefGroupOwner destinationGroupOwner);

    /// <summary>
    /// Determines whether a property definition group can be moved to a new group.
    /// </summary>
    /// <param name="destinationGroupOwner">The new group.</param>
    /// <returns>True if a property definition group can be moved to the new group, False otherwise.</returns>
    bool CanMoveTo(IPropDefGroupOwner destinationGroupOwner);
  }
}
