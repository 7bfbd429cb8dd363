/*
 * Read-only client proxy for one event log record. Every property getter hands a meta key and its
 * backing field by reference to RequestData, and there are no setters. The SetValue override is
 * the only place in this class that writes the eight backing fields. It matches a byte index
 * against each property's meta key only after the base class has declined the index.
 */
namespace Welletec.Polynom.Api.Objects
{
  using System;

  using Welletec.Polynom.Api.Metadata.Meta;
  using Welletec.Polynom.Api.Metadata.Metas;

  /// <inheritdoc cref="IEventRecord"/>
  internal class EventRecord : ApiObject, IEventRecord
  {
    #region static

    #endregion

    #region fields

    /// <summary>
    /// These fields are written only by SetValue; the reference-type ones, such as _message and
    /// _loggedObject, stay null until their index arrives.
    /// </summary>
    private ApiObjectIdentifier _loggedObjectId;

    private string _message;
    
    private EventRecordType _type;
    
    private System.DateTime _dateTime;

    private IApiObject _loggedObject;
    
    private IReference _reference;
    
    private IUser _user;
    
    private TransactionRecordsGroupResult _result;
    #endregion

    #region properties

    /// <inheritdoc cref="IEventRecord.LoggedObjectId"/>
    public ApiObjectIdentifier LoggedObjectId {
      get => RequestData<ApiObjectIdentifier>(Meta.EventRecord.LoggedObjectId, ref _loggedObjectId);
    }

    /// <inheritdoc cref="IEventRecord.Message"/>
    public string Message {
      get => RequestData<string>(Meta.EventRecord.Message, ref _message);
    }

    /// <inheritdoc cref="IEventRecord.Type"/>
    public EventRecordType Type {
      get => RequestData<EventRecordType>(Meta.EventRecord.Type, ref _type);
    }

    /// <inheritdoc cref="IEventRecord.DateTime"/>
    public DateTime DateTime {
      get => RequestData<DateTime>(Meta.EventRecord.DateTime, ref _dateTime);
    }

    /// <inheritdoc cref="IEventRecord.LoggedObject"/>
    public IApiObject LoggedObject {
      get => RequestData<IApiObject>(Meta.EventRecord.LoggedObject, ref _loggedObject);
    }

    /// <inheritdoc cref="IEventRecord.Reference"/>
    public IReference Reference {
      get => RequestData<IReference>(Meta.EventRecord.Reference, ref _reference);
    }

    /// <inheritdoc cref="IEventRecord.User"/>
    public IUser User {
      get => RequestData<IUser>(Meta.EventRecord.User, ref _user);
    }

    /// <inheritdoc cref="IEventRecord.Result"/>
    public TransactionRecordsGroupResult Result {
      get => RequestData<TransactionRecordsGroupResult>(Meta.EventRecord.Result, ref _result);
    }
    #endregion

    #region constructor

    /// <inheritdoc/>
    public EventRecord(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

    #endregion

    #region methods

    ///<inheritdoc/>
    protected override bool SetValue(byte index, object value) {
      // The base class is asked first, so indexes owned by ApiObject are not claimed here; false
      // reports an index that this record does not recognise.
      if (base.SetValue(index, value))
        return true;
      if (Meta.EventRecord.LoggedObjectId.Match(index)) {
        _loggedObjectId = (ApiObjectIdentifier)value;
        return true;
      }
      if (Meta.EventRecord.Message.Match(index)) {
        _message = (string)value;
        return true;
      }
      if (Meta.EventRecord.Type.Match(index)) {
        // Value-type casts like this one are unboxes, so a null value throws
        // NullReferenceException instead of being stored.
        _type = (EventRecordType)value;
        return true;
      }
      if (Meta.EventRecord.DateTime.Match(index)) {
        _dateTime = (System.DateTime)value;
        return true;
      }
      if (Meta.EventRecord.LoggedObject.Match(index)) {
        // Reference-type casts such as this one accept null and store it as is, unlike the
        // value-type casts above.
        _loggedObject = (IApiObject)value;
        return true;
      }
      if (Meta.EventRecord.Reference.Match(index)) {
        _reference = (IReference)value;
        return true;
      }
      if (Meta.EventRecord.User.Match(index)) {
        _user = (IUser)value;
        return true;
      }
      if (Meta.EventRecord.Result.Match(index)) {
        // The checks run in a fixed order and the first matching key wins; an index that matches
        // none of them falls through to false.
        _result = (TransactionRecordsGroupResult)value;
        return true;
      }
      return false;
    }

    #endregion
  }
}
