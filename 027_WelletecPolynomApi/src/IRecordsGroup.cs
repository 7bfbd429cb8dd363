using System.ComponentModel;

namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Event records group
  /// </summary>
  public interface IRecordsGroup: IApiObject, INotifyPropertyChanged
  {
    /// <summary>
    /// Child records groups
    /// </summary>
    IApiReadOnlyCollection<ITimedRecordsGroup> Children { get; }

    /// <summary>
    ///  Event records that are contained by the group
    /// </summary>
    IApiReadOnlyCollection<IEventRecord> EventRecords { get; }
  }
}
