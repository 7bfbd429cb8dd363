using System.Collections.Generic;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Restricted list
  /// </summary>
  public interface IRestrictedList : IAbleToHaveChangeableName, IAbleToHaveDescription, ICodeableApiObject, IDeleteableApiObject
  {
      // Read by the application server on its in-process objects (the wrapper member of the same name).
      string Description { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    /// <summary>
    /// The collection of <see cref="IRestrictedListRole"/> instances associated with the restricted list instance on the server.
    /// </summary>
    IApiReadOnlyCollection<IRestrictedListRole> RestrictedListRoleItems { get; }

    /// <summary>
    /// <b>True</b> if the restricted list is mandatory, otherwise <b>False</b>.
    /// </summary>
    bool IsMandatory { get; set; }

    /// <summary>
    /// An owners (catalogs, references or their groups)
    /// </summary>
    IApiReadOnlyCollection<IGroupPropertyOwner> Owners { get; }

    /// <summary>
    /// Usage statistic
    /// </summary>
    IReadOnlyList<IStatisticItem> Statistic { get; }

    /// <summary>
    /// Adds a catalog, reference or group as an owner of the list.
    /// </summary>
    void AddOwner(IGroupPropertyOwner owner);
    /// <summary>
    /// Removes the given owner from the list.
    /// </summary>
    void RemoveOwner(IGroupPropertyOwner owner);
  }
}
