/*
 * Holds one agent registration message: ten fields covering the agent's identity, host, platform,
 * state and its change, software version, two flags and a nested SHORT_INFO, plus any unrecognized
 * wire fields kept from input. Data enters through the property setters, the copy constructor,
 * MergeFrom(REGISTER), or parsing, where MergeFrom(CodedInputStream) reaches InternalMergeFrom
 * through the library's ReadRawMessage. For output, WriteTo reaches InternalWriteTo the same way,
 * and CalculateSize must predict the exact byte count that path produces. Writing, sizing, hashing
 * and merging all treat a field equal to its default (empty string, zero, false, Green, null
 * message) as absent.
 */
#pragma warning disable 0612, 1591, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Welletec.GARVANEX.Grpc {

  #region Messages
  /// <summary>
  /// The debugger display shows the JSON text from ToString; IMessage serves the general protobuf
  /// API, while IBufferMessage supplies the context-based read and write paths further down.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class REGISTER : pb::IMessage<REGISTER>
      , pb::IBufferMessage
  {
    /// <summary>
    /// One shared parser for every caller; its factory builds a fresh empty REGISTER, which is then
    /// filled by MergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<REGISTER> _parser = new pb::MessageParser<REGISTER>(() => new REGISTER());
    /// <summary>
    /// Holds fields read from the wire whose tags this message does not recognize; it stays null
    /// until one arrives and is carried through clone, equality, hash, write, size and merge, so
    /// such fields survive a read and write round trip.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<REGISTER> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up this message's descriptor by position 1 in the file-level reflection descriptor;
      // the index must match this message's position among the file's message types.
      get { return global::Welletec.GARVANEX.Grpc.GarvanexReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public REGISTER() {
    }

    /// <summary>
    /// Strings, ints, the enum and the bools are copied directly, while the two nested messages are
    /// cloned, so edits to the copy's Timestamp or SHORT_INFO do not reach the source; a null
    /// nested message stays null.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public REGISTER(REGISTER other) : this() {
      agentId_ = other.agentId_;
      hostName_ = other.hostName_;
      platformID_ = other.platformID_;
      state_ = other.state_;
      stateChangeReason_ = other.stateChangeReason_;
      stateChangeAt_ = other.stateChangeAt_ != null ? other.stateChangeAt_.Clone() : null;
      versionCurrent_ = other.versionCurrent_;
      onStarup_ = other.onStarup_;
      fake_ = other.fake_;
      shortInfo_ = other.shortInfo_ != null ? other.shortInfo_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public REGISTER Clone() {
      return new REGISTER(this);
    }

    /// <summary>Имя агента наблюдения(новое/обновленное)</summary>
    public const int AgentIdFieldNumber = 1;
    /// <summary>
    /// Strings start as empty rather than null, and every string setter rejects null through
    /// CheckNotNull, so the Length checks in the methods below never meet a null.
    /// </summary>
    private string agentId_ = "";

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string AgentId {
      get { return agentId_; }
      set {
        agentId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Полное имя хоста наблюдения</summary>
    public const int HostNameFieldNumber = 2;
    private string hostName_ = "";

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string HostName {
      get { return hostName_; }
      set {
        hostName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Тип ОС сервера</summary>
    public const int PlatformIDFieldNumber = 3;
    private int platformID_;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int PlatformID {
      get { return platformID_; }
      set {
        platformID_ = value;
      }
    }

    /// <summary>Состояние агента наблюдения</summary>
    public const int StateFieldNumber = 4;
    /// <summary>
    /// Green is this field's default, so a State of Green is never written and a reader cannot tell
    /// an explicit Green from an unset state.
    /// </summary>
    private global::Welletec.GARVANEX.Grpc.HostState state_ = global::Welletec.GARVANEX.Grpc.HostState.Green;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Welletec.GARVANEX.Grpc.HostState State {
      get { return state_; }
      set {
        state_ = value;
      }
    }

    /// <summary>Причина изменения состояния</summary>
    public const int StateChangeReasonFieldNumber = 5;
    private string stateChangeReason_ = "";

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string StateChangeReason {
      get { return stateChangeReason_; }
      set {
        stateChangeReason_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Время смены состояния агента</summary>
    public const int StateChangeAtFieldNumber = 6;
    /// <summary>
    /// A null Timestamp means the field is absent; the setter has no null check, so assigning null
    /// clears the field.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp stateChangeAt_;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Google.Protobuf.WellKnownTypes.Timestamp StateChangeAt {
      get { return stateChangeAt_; }
      set {
        stateChangeAt_ = value;
      }
    }

    /// <summary>Текущая версия ПО агента(пока работает на локаланом компе)</summary>
    public const int VersionCurrentFieldNumber = 7;
    private string versionCurrent_ = "";

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string VersionCurrent {
      get { return versionCurrent_; }
      set {
        versionCurrent_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Удаленный или локальный хоста</summary>
    public const int OnStarupFieldNumber = 8;
    /// <summary>
    /// Both bools default to false and are written only when true.
    /// </summary>
    private bool onStarup_;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool OnStarup {
      get { return onStarup_; }
      set {
        onStarup_ = value;
      }
    }

    /// <summary>Физический или виртуальный хост</summary>
    public const int FakeFieldNumber = 9;
    private bool fake_;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Fake {
      get { return fake_; }
      set {
        fake_ = value;
      }
    }

    /// <summary>Short info</summary>
    public const int ShortInfoFieldNumber = 10;
    /// <summary>
    /// Like StateChangeAt, null means absent, and the nested message is written, sized, hashed and
    /// merged only when set.
    /// </summary>
    private global::Welletec.GARVANEX.Grpc.SHORT_INFO shortInfo_;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Welletec.GARVANEX.Grpc.SHORT_INFO ShortInfo {
      get { return shortInfo_; }
      set {
        shortInfo_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as REGISTER);
    }

    /// <summary>
    /// Compares fields in declaration order and returns at the first difference; the nested
    /// messages go through object.Equals, so two nulls are equal but null against a set message is
    /// not, and the unknown fields must match as well.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(REGISTER other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (AgentId != other.AgentId) return false;
      if (HostName != other.HostName) return false;
      if (PlatformID != other.PlatformID) return false;
      if (State != other.State) return false;
      if (StateChangeReason != other.StateChangeReason) return false;
      if (!object.Equals(StateChangeAt, other.StateChangeAt)) return false;
      if (VersionCurrent != other.VersionCurrent) return false;
      if (OnStarup != other.OnStarup) return false;
      if (Fake != other.Fake) return false;
      if (!object.Equals(ShortInfo, other.ShortInfo)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only non-default fields and any unknown fields, so a message with
      // every field at its default and no unknown fields hashes to 1.
      int hash = 1;
      if (AgentId.Length != 0) hash ^= AgentId.GetHashCode();
      if (HostName.Length != 0) hash ^= HostName.GetHashCode();
      if (PlatformID != 0) hash ^= PlatformID.GetHashCode();
      if (State != global::Welletec.GARVANEX.Grpc.HostState.Green) hash ^= State.GetHashCode();
      if (StateChangeReason.Length != 0) hash ^= StateChangeReason.GetHashCode();
      if (stateChangeAt_ != null) hash ^= StateChangeAt.GetHashCode();
      if (VersionCurrent.Length != 0) hash ^= VersionCurrent.GetHashCode();
      if (OnStarup != false) hash ^= OnStarup.GetHashCode();
      if (Fake != false) hash ^= Fake.GetHashCode();
      if (shortInfo_ != null) hash ^= ShortInfo.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Produces JSON through the library's diagnostic formatter, the same text the debugger
      // display shows.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // The library prepares a write context and then calls InternalWriteTo below.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each field is preceded by its tag, the field number shifted left three bits and ORed with
      // the wire type: AgentId is field 1 with length-delimited type 2, so (1 << 3) | 2 = 10;
      // PlatformID is field 3 with varint type 0, giving 24.
      if (AgentId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(AgentId);
      }
      if (HostName.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(HostName);
      }
      if (PlatformID != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(PlatformID);
      }
      // The enum is written as its integer value in varint form under tag 32, that is (4 << 3) |
      // 0.
      if (State != global::Welletec.GARVANEX.Grpc.HostState.Green) {
        output.WriteRawTag(32);
        output.WriteEnum((int) State);
      }
      if (StateChangeReason.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(StateChangeReason);
      }
      // Nested messages are written length-prefixed under a length-delimited tag, here (6 << 3) |
      // 2 = 50.
      if (stateChangeAt_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(StateChangeAt);
      }
      if (VersionCurrent.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(VersionCurrent);
      }
      if (OnStarup != false) {
        output.WriteRawTag(64);
        output.WriteBool(OnStarup);
      }
      if (Fake != false) {
        output.WriteRawTag(72);
        output.WriteBool(Fake);
      }
      if (shortInfo_ != null) {
        output.WriteRawTag(82);
        output.WriteMessage(ShortInfo);
      }
      // Unknown fields are written after every known field, keeping the bytes they were read with.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Mirrors InternalWriteTo condition for condition; any change to when a field is written
      // must be made here too, or the length prefix a parent message writes will not match the
      // bytes that follow. Each tag fits in one byte because every tag value here is below 128,
      // hence the leading 1.
      int size = 0;
      if (AgentId.Length != 0) {
        // ComputeStringSize counts the length prefix plus the UTF-8 bytes, so AgentId "abc" adds 1
        // tag + 1 length + 3 bytes = 5.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(AgentId);
      }
      if (HostName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(HostName);
      }
      if (PlatformID != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PlatformID);
      }
      if (State != global::Welletec.GARVANEX.Grpc.HostState.Green) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) State);
      }
      if (StateChangeReason.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(StateChangeReason);
      }
      if (stateChangeAt_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StateChangeAt);
      }
      if (VersionCurrent.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(VersionCurrent);
      }
      if (OnStarup != false) {
        // A bool costs one tag byte plus one varint byte, so OnStarup set to true adds 2.
        size += 1 + 1;
      }
      if (Fake != false) {
        size += 1 + 1;
      }
      if (shortInfo_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ShortInfo);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(REGISTER other) {
      if (other == null) {
        return;
      }
      if (other.AgentId.Length != 0) {
        AgentId = other.AgentId;
      }
      if (other.HostName.Length != 0) {
        HostName = other.HostName;
      }
      if (other.PlatformID != 0) {
        PlatformID = other.PlatformID;
      }
      if (other.State != global::Welletec.GARVANEX.Grpc.HostState.Green) {
        State = other.State;
      }
      if (other.StateChangeReason.Length != 0) {
        StateChangeReason = other.StateChangeReason;
      }
      if (other.stateChangeAt_ != null) {
        if (stateChangeAt_ == null) {
          StateChangeAt = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        StateChangeAt.MergeFrom(other.StateChangeAt);
      }
      if (other.VersionCurrent.Length != 0) {
        VersionCurrent = other.VersionCurrent;
      }
      if (other.OnStarup != false) {
        OnStarup = other.OnStarup;
      }
      if (other.Fake != false) {
        Fake = other.Fake;
      }
      if (other.shortInfo_ != null) {
        if (shortInfo_ == null) {
          ShortInfo = new global::Welletec.GARVANEX.Grpc.SHORT_INFO();
        }
        ShortInfo.MergeFrom(other.ShortInfo);
      }
      // Unknown fields from both sides are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // The library wraps the stream in a parse context and then calls InternalMergeFrom below;
      // fields already set on this instance are kept unless the input overwrites them.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current length-limited message, which
      // ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        // The low three bits of a tag hold the wire type, and type 4 closes a group.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            // Any tag not listed below is stored in _unknownFields rather than dropped, including
            // a known field number arriving with a different wire type, for example field 1 as a
            // varint with tag 8.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            AgentId = input.ReadString();
            break;
          }
          case 18: {
            HostName = input.ReadString();
            break;
          }
          case 24: {
            PlatformID = input.ReadInt32();
            break;
          }
          case 32: {
            // The cast keeps any integer read, so a value with no named HostState member is stored
            // as its raw number rather than rejected.
            State = (global::Welletec.GARVANEX.Grpc.HostState) input.ReadEnum();
            break;
          }
          case 42: {
            StateChangeReason = input.ReadString();
            break;
          }
          case 50: {
            // A repeated field 6 merges into the existing Timestamp instead of replacing it,
            // whereas repeated string, int and bool fields simply keep the last value read.
            if (stateChangeAt_ == null) {
              StateChangeAt = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(StateChangeAt);
            break;
          }
          case 58: {
            VersionCurrent = input.ReadString();
            break;
          }
          case 64: {
            OnStarup = input.ReadBool();
            break;
          }
          case 72: {
            Fake = input.ReadBool();
            break;
          }
          case 82: {
            // Same merge-into-existing rule as the Timestamp above: a second SHORT_INFO on the
            // wire is merged into the first.
            if (shortInfo_ == null) {
              ShortInfo = new global::Welletec.GARVANEX.Grpc.SHORT_INFO();
            }
            input.ReadMessage(ShortInfo);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
