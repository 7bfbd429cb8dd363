/*
 * Client-side proxy for the event log root object. Each property getter hands a meta key and its
 * backing field by reference to RequestData, and each setter hands the same pair plus the new
 * value to SendData. Operations such as adding records, adding session groups, clearing and
 * searching go through ProxyClient.Execute or ExecuteCollection, with a meta key naming the remote
 * method. The SetValue and GetValue overrides map a byte index to the same four scalar backing
 * fields, so values pushed in by index and values read through the properties share storage. The
 * session groups collection is held separately through EnsureManagedCollection and never passes
 * through SetValue or GetValue.
 */
namespace Welletec.Polynom.Api.Objects
{
  using System;

  using Welletec.Polynom.Api.Collections;
  using Welletec.Polynom.Api.Metadata.Meta;
  using Welletec.Polynom.Api.Metadata.Metas;

  /// <inheritdoc cref="IEventLogRoot"/>
  internal class EventLogRoot : RecordsGroup, IEventLogRoot
  {
    #region static

    #endregion

    #region fields

    /// <summary>
    /// Backing field shared by the IsLoggingEnabled accessors and the SetValue/GetValue index
    /// mapping; the other three scalar fields below follow the same pattern.
    /// </summary>
    private bool _isLoggingEnabled;

    /// <summary>
    /// Holds the collection built through EnsureManagedCollection; it has no index branch in
    /// SetValue or GetValue.
    /// </summary>
    private ManagedApiCollection _sessionRecordsGroups;

    private int _autoClearHistoryStorageTimeInDays;

    private bool _isLoggingEnabledGlobal;

    private bool _isAutoClearEnabled;
    #endregion

    #region properties

    /// <inheritdoc cref="IEventLogRoot.IsLoggingEnabled"/>
    public bool IsLoggingEnabled {
      get => RequestData<bool>(Meta.EventLogRoot.IsLoggingEnabled, ref _isLoggingEnabled);
      set => SendData(Meta.EventLogRoot.IsLoggingEnabled, ref _isLoggingEnabled, value);
    }

    /// <inheritdoc cref="IEventLogRoot.SessionRecordsGroups"/>
    public IApiReadOnlyCollection<ISessionRecordsGroup> SessionRecordsGroups
    => EnsureManagedCollection<ISessionRecordsGroup>(Meta.EventLogRoot.SessionRecordsGroups, ref _sessionRecordsGroups);

    /// <inheritdoc cref="IEventLogRoot.AutoClearHistoryStorageTimeInDays"/>
    public int AutoClearHistoryStorageTimeInDays {
      get => RequestData<int>(Meta.EventLogRoot.AutoClearHistoryStorageTimeInDays, ref _autoClearHistoryStorageTimeInDays);
      set => SendData(Meta.EventLogRoot.AutoClearHistoryStorageTimeInDays, ref _autoClearHistoryStorageTimeInDays, value);
    }

    /// <inheritdoc cref="IEventLogRoot.IsLoggingEnabledGlobal"/>
    public bool IsLoggingEnabledGlobal {
      get => RequestData<bool>(Meta.EventLogRoot.IsLoggingEnabledGlobal, ref _isLoggingEnabledGlobal);
      set => SendData(Meta.EventLogRoot.IsLoggingEnabledGlobal, ref _isLoggingEnabledGlobal, value);
    }

    /// <inheritdoc cref="IEventLogRoot.IsAutoClearEnabled"/>
    public bool IsAutoClearEnabled {
      get => RequestData<bool>(Meta.EventLogRoot.IsAutoClearEnabled, ref _isAutoClearEnabled);
      set => SendData(Meta.EventLogRoot.IsAutoClearEnabled, ref _isAutoClearEnabled, value);
    }
    #endregion

    #region constructor

    /// <inheritdoc/>
    public EventLogRoot(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }

    #endregion

    #region methods

    ///<inheritdoc cref="IEventLogRoot.AddRecord(string, EventRecordType)"/> 
    public void AddRecord(string message, EventRecordType type) {
      // The enum is sent as its byte value, so the remote side receives a number rather than an
      // EventRecordType.
      ProxyClient.Execute<IEventLogRoot>(this, Meta.EventLogRoot.AddRecordByMessageAndType, message, (byte)type);
    }

    ///<inheritdoc cref="IEventLogRoot.AddRecord(string, EventRecordType, IApiObject)"/> 
    public void AddRecord(string message, EventRecordType type, IApiObject apiObject) {
      // Same call as the two-argument overload, but it uses its own meta key and forwards the API
      // object as a third argument.
      ProxyClient.Execute<IEventLogRoot>(this, Meta.EventLogRoot.AddRecordByMessageAndTypeAndApiObject, message, (byte)type, apiObject);
    }

    ///<inheritdoc cref="IEventLogRoot.AddSessionRecordsGroupDirectly(string, string, IUser, DateTime, DateTime, SessionRecordsGroupResult)"/> 
    public ISessionRecordsGroup AddSessionRecordsGroupDirectly(string moduleName, string machineName, IUser user, DateTime openingDateTime, DateTime closingDateTime, SessionRecordsGroupResult result) {
      // Unlike AddRecord, this uses the two-type Execute overload so that the new
      // ISessionRecordsGroup comes back to the caller; the result enum is narrowed to byte in the
      // same way as the record type.
      return ProxyClient.Execute<ISessionRecordsGroup, IEventLogRoot>(this, Meta.EventLogRoot.AddSessionRecordsGroupDirectlyByModuleNameAndMachineNameAndUserAndOpeningDateTimeAndClosingDateTimeAndResult, moduleName, machineName, user, openingDateTime, closingDateTime, (byte)result);
    }

    ///<inheritdoc cref="IEventLogRoot.ClearLog()"/> 
    public void ClearLog() {
      ProxyClient.Execute<IEventLogRoot>(this, Meta.EventLogRoot.ClearLog);
    }

    ///<inheritdoc cref="IEventLogRoot.FindEventRecordsContainsMessage(string)"/> 
    public IApiReadOnlyCollection<IEventRecord> FindEventRecordsContainsMessage(string message) {
      return ProxyClient.ExecuteCollection<IEventRecord, IEventLogRoot>(this, Meta.EventLogRoot.FindEventRecordsContainsMessageByMessage, message);
    }

    ///<inheritdoc cref="IEventLogRoot.FindEventRecordsContainsMessage(string, DateTime, DateTime)"/> 
    public IApiReadOnlyCollection<IEventRecord> FindEventRecordsContainsMessage(string message, DateTime startDateTime, DateTime finishDateTime) {
      // The shorter overload sends only the message under a different meta key; this one adds the
      // start and finish dates as extra arguments.
      return ProxyClient.ExecuteCollection<IEventRecord, IEventLogRoot>(this, Meta.EventLogRoot.FindEventRecordsContainsMessageByMessageAndStartDateTimeAndFinishDateTime, message, startDateTime, finishDateTime);
    }

    ///<inheritdoc/>
    protected override bool SetValue(byte index, object value) {
      // The base class gets the first chance at the index, so an index it owns is never captured
      // here; returning false tells the caller that this class does not own the index either.
      if (base.SetValue(index, value))
        return true;
      if (Meta.EventLogRoot.IsLoggingEnabled.Match(index)) {
        // This cast is an unbox into a value type: a null value throws NullReferenceException, and
        // a boxed value of another type throws InvalidCastException.
        _isLoggingEnabled = (bool)value;
        return true;
      }
      if (Meta.EventLogRoot.AutoClearHistoryStorageTimeInDays.Match(index)) {
        _autoClearHistoryStorageTimeInDays = (int)value;
        return true;
      }
      if (Meta.EventLogRoot.IsLoggingEnabledGlobal.Match(index)) {
        _isLoggingEnabledGlobal = (bool)value;
        return true;
      }
      if (Meta.EventLogRoot.IsAutoClearEnabled.Match(index)) {
        _isAutoClearEnabled = (bool)value;
        return true;
      }
      return false;
    }

    ///<inheritdoc/>
    protected override bool GetValue(byte index, out object value) {
      // Mirrors SetValue for the same four indexes. When nothing matches, false is returned and
      // value keeps whatever base.GetValue wrote to the out parameter.
      if (base.GetValue(index, out value))
        return true;
      if (Meta.EventLogRoot.IsLoggingEnabled.Match(index)) {
        value = _isLoggingEnabled;
        return true;
      }
      if (Meta.EventLogRoot.AutoClearHistoryStorageTimeInDays.Match(index)) {
        value = _autoClearHistoryStorageTimeInDays;
        return true;
      }
      if (Meta.EventLogRoot.IsLoggingEnabledGlobal.Match(index)) {
        value = _isLoggingEnabledGlobal;
        return true;
      }
      if (Meta.EventLogRoot.IsAutoClearEnabled.Match(index)) {
        value = _isAutoClearEnabled;
        return true;
      }
      return false;
    }

    #endregion
  }
}
