/*
 * Converts API data objects, events, primitive values and collections to and from a compact tagged
 * binary stream. Write hands the value to WriteObject, which picks a writer by runtime type;
 * almost every value is preceded by a one-byte ApiDataType marker, integers use a 7-bit
 * variable-length encoding, and strings travel as UTF-16 byte arrays. Read mirrors this:
 * ReadObject reads a marker and calls the matching reader, so each writer and reader pair must
 * emit and consume the same fields in the same order. Some nested fields carry no marker and are
 * read by position, while the "Typed" readers consume a marker first to test for Null. Serialized
 * FaultException values are thrown again on read, not returned.
 */
namespace Welletec.Polynom.Api.DataContract
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.DataContract.Struct;
    using Welletec.Polynom.Api.Enums;
    using Welletec.Polynom.Api.Events;
    using Welletec.Polynom.Common;
    using Welletec.Polynom.Common.Internator;
    using Welletec.Polynom.Common.ManagedRef;
    using Welletec.Polynom.Common.Security;
    using Welletec.Polynom.Common.Values;
    using Welletec.Polynom.Tools.Config;
    using Welletec.Polynom.Tools.User;

    /// <summary>
    /// Класс для работы с Api классами.
    /// </summary>
    public static partial class ApiDataSerializer
    {
        #region Public methods
        /// <summary>
        /// Сериализует данные в поток.
        /// </summary>
        /// <param name="data">Данные.</param>
        /// <param name="stream">Поток.</param>
        /// <returns> Количество записанных байтов. </returns>
        public static int Write(object data, Stream stream)
        {   
            // Начальная позиция в потоке
            var startLength = stream.Position;

            // leaveOpen: true lets disposing the writer at the end of the block flush it without
            // closing the caller's stream. The UTF8 encoding only affects char values; strings are
            // encoded separately as UTF-16 byte arrays.
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, leaveOpen: true))
            {
                WriteObject(data, writer);
            }

            // The count is the position delta taken after the writer has been disposed and
            // flushed, so the stream must support Position; starting at 10 and ending at 17
            // returns 7. The long difference is cast to int.
            return (int)(stream.Position - startLength);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Layout: ApiObjectData marker, header, optional attribute array, optional parameter
        /// array, then the EndOfApiObjectData marker. ReadApiObjectData relies on the end marker to
        /// know that no further optional section follows.
        /// </summary>
        private static void WriteApiObjectData(ApiObjectData objectData, BinaryWriter writer)
        {
            // A null object is written as a lone Null marker, which ReadTypedApiObjectData and
            // ReadObject both turn back into null.
            if (WriteNull(objectData, writer))
            {
                return;
            }

            WriteDataType(ApiDataType.ApiObjectData, writer);
            WriteApiObjectDataHeader(objectData, writer);
            WriteApiObjectAttributes(objectData, writer);
            WriteParameters(objectData, writer);
            WriteApiObjectDataEnd(writer);
        }

        /// <summary>
        /// The end marker closes the optional sections; ReadApiObjectData throws if the byte after
        /// them is anything else.
        /// </summary>
        private static void WriteApiObjectDataEnd(BinaryWriter writer)
        {
            WriteDataType(ApiDataType.EndOfApiObjectData, writer);
        }

        /// <summary>
        /// The header carries no markers and is read back by position in this order: ObjectType as
        /// a 7-bit int, the identifier as two 7-bit ints, then ObjectInfo, OperationIndex and
        /// Options as single bytes.
        /// </summary>
        private static void WriteApiObjectDataHeader(ApiObjectData objectData, BinaryWriter writer)
        {
            WriteObjectType(objectData.ObjectType, writer);
            WriteApiObjectIdentifier(objectData.Identifier, writer);
            WriteByte(objectData.ObjectInfo, writer);
            WriteByte(objectData.OperationIndex, writer);
            WriteByte(objectData.Options, writer);
        }

        private static void WriteApiObjectAttributes(ApiObjectData objectData, BinaryWriter writer)
        {
            // When InnerAttributes is null nothing is written, not even a Null marker: at this
            // point ReadApiObjectData accepts only the attribute array, the parameter array or the
            // end marker, so a Null byte would make it throw.
            if (objectData?.InnerAttributes == null)
            {
                return;
            }

            WriteArrayOfApiObjectAttribute(objectData.InnerAttributes, writer);
        }

        /// <summary>
        /// Writes the attribute body only: index byte, then the tagged value. A standalone
        /// attribute needs the ApiObjectAttribute marker written first, as WriteObject does; inside
        /// an attribute array no per-item marker is used.
        /// </summary>
        private static void WriteApiObjectAttribute(ApiObjectAttribute attribute, BinaryWriter writer)
        {
            WriteByte(attribute.Index, writer);
            WriteObject(attribute.Value, writer);
        }

        /// <summary>
        /// Object type first, then id, both as 7-bit ints; ReadApiObjectIdentifier reads them in
        /// the same order.
        /// </summary>
        private static void WriteApiObjectIdentifier(ApiObjectIdentifier identifier, BinaryWriter writer)
        {
            WriteInt((int)identifier.ObjectType, writer);
            WriteInt(identifier.ObjectId, writer);
        }

        /// <summary>
        /// Holds WriteApiObjectAttribute as a delegate, created once when the class is initialized,
        /// and passed as the item writer for attribute arrays.
        /// </summary>
        private static readonly Action<ApiObjectAttribute, BinaryWriter> WriteApiObjectAttributeAction = WriteApiObjectAttribute;

        private static void WriteArrayOfApiObjectAttribute(IReadOnlyList<ApiObjectAttribute> attributes, BinaryWriter writer)
        {
            // A null list never reaches the count, because WriteArrayOf writes a Null marker
            // first; the 0 only satisfies the parameter.
            WriteArrayOf(ApiDataType.ArrayOfApiObjectAttribute, writer, attributes, attributes?.Count ?? 0, WriteApiObjectAttributeAction);
        }

        private static void WriteArrayOfApiObjectIdentifier(IReadOnlyList<ApiObjectIdentifier> identifiers, BinaryWriter writer)
        {
            WriteArrayOf(ApiDataType.ArrayOfApiObjectIdentifier, writer, identifiers, identifiers?.Count ?? 0, WriteApiObjectIdentifier);
        }

        /// <summary>
        /// Each element goes through WriteObject and so carries its own marker, which lets one
        /// array hold values of mixed types.
        /// </summary>
        private static void WriteArrayOfObject(IReadOnlyList<object> objects, BinaryWriter writer)
        {
            WriteArrayOf(ApiDataType.ArrayOfObject, writer, objects, objects?.Count ?? 0, WriteObject);
        }

        /// <summary>
        /// Central dispatcher used for the top-level value and for every nested value whose type is
        /// not fixed by its position.
        /// </summary>
        private static void WriteObject(object obj, BinaryWriter writer)
        {
            if (WriteNull(obj, writer))
            {
                return;
            }

            // Boxed value types match only their exact type. Some cases write the marker here and
            // call a body-only helper; others call a helper that writes its own marker. ReadObject
            // expects exactly one marker either way, so a new case must follow one of the two
            // patterns.
            switch (obj)
            {
                case ApiObjectData objectData:
                    WriteApiObjectData(objectData, writer);
                    break;
                case ApiObjectAttribute attribute:
                    WriteDataType(ApiDataType.ApiObjectAttribute, writer);
                    WriteApiObjectAttribute(attribute, writer);
                    break;
                case ApiPropValueData apiPropValueData:
                    WriteApiPropValueData(apiPropValueData, writer);
                    break;
                case ApiDataCollection apiDataCollection:
                    WriteApiDataCollection(apiDataCollection, writer);
                    break;
                case SessionDefinition sessionDefinition:
                    WriteSessionDefinition(sessionDefinition, writer);
                    break;
                case ApiResponse apiResponse:
                    WriteDataType(ApiDataType.ApiResponse, writer);
                    WriteApiResponse(apiResponse, writer);
                    break;
                case CollectionApiEvent collectionApiEvent:
                    WriteCollectionApiEvent(collectionApiEvent, writer);
                    break;
                case CallbackApiEvent callbackApiEvent:
                    WriteCallbackApiEvent(callbackApiEvent, writer);
                    break;
                case ObjectStateApiEvent objectStateApiEvent:
                    WriteObjectStateApiEvent(objectStateApiEvent, writer);
                    break;
                case PropertyApiEvent propertyApiEvent:
                    WritePropertyApiEvent(propertyApiEvent, writer);
                    break;
                case AsyncOperationApiEvent asyncOperationApiEvent:
                    WriteAsyncOperationApiEvent(asyncOperationApiEvent, writer);
                    break;
                // A boxed enum is not an int, so PropertyType and ObjectType values reach their
                // own cases below. The value 5 is written as the Int marker followed by the single
                // byte 0x05.
                case int integer:
                    WriteDataType(ApiDataType.Int, writer);
                    WriteInt(integer, writer);
                    break;
                case ulong unsignedLong:
                    WriteDataType(ApiDataType.Ulong, writer);
                    WriteUlong(unsignedLong, writer);
                    break;
                case long longInteger:
                    WriteDataType(ApiDataType.Long, writer);
                    WriteLong(longInteger, writer);
                    break;
                // WriteString writes its own String marker, or a Null marker.
                case string str:
                    WriteString(str, writer);
                    break;
                case char charValue:
                    WriteDataType(ApiDataType.Char, writer);
                    WriteChar(charValue, writer);
                    break;
                case double dbl:
                    WriteDataType(ApiDataType.Double, writer);
                    WriteDouble(dbl, writer);
                    break;
                case DateTime dateTime:
                    WriteDataType(ApiDataType.DateTime, writer);
                    WriteDateTime(dateTime, writer);
                    break;
                case ushort usho:
                    WriteDataType(ApiDataType.Ushort, writer);
                    WriteUshort(usho, writer);
                    break;
                case Guid guid:
                    WriteDataType(ApiDataType.Guid, writer);
                    WriteGuid(guid, writer);
                    break;
                case ApiObjectIdentifier apiObjectIdentifier:
                    WriteDataType(ApiDataType.ApiObjectIdentifier, writer);
                    WriteApiObjectIdentifier(apiObjectIdentifier, writer);
                    break;
                case byte by:
                    WriteDataType(ApiDataType.Byte, writer);
                    WriteByte(by, writer);
                    break;
                case bool b:
                    WriteDataType(ApiDataType.Bool, writer);
                    WriteBool(b, writer);
                    break;
                case PropertyType propertyType:
                    WriteDataType(ApiDataType.PropertyType, writer);
                    WritePropertyType(propertyType, writer);
                    break;
                case ObjectType objectType:
                    WriteDataType(ApiDataType.ObjectType, writer);
                    WriteObjectType(objectType, writer);
                    break;
                // The colour travels as its ARGB int; any alpha of 0x80 or more makes the int
                // negative, which takes five bytes in the 7-bit encoding.
                case Color color:
                    WriteDataType(ApiDataType.Color, writer);
                    WriteColor(color, writer);
                    break;
                case DoubleValueData doubleValueData:
                    WriteDataType(ApiDataType.DoubleValueData, writer);
                    WriteDoubleValueData(doubleValueData, writer);
                    break;
                case EnumItemData enumItemData:
                    WriteDataType(ApiDataType.EnumItemData, writer);
                    WriteEnumItemData(enumItemData, writer);
                    break;
                case EnumBoolItemData enumBoolItemData:
                    WriteDataType(ApiDataType.EnumBoolItemData, writer);
                    WriteEnumBoolItemData(enumBoolItemData, writer);
                    break;
                case EnumDoubleItemData enumDoubleItemData:
                    WriteDataType(ApiDataType.EnumDoubleItemData, writer);
                    WriteEnumDoubleItemData(enumDoubleItemData, writer);
                    break;
                case EnumIntItemData enumIntItemData:
                    WriteDataType(ApiDataType.EnumIntItemData, writer);
                    WriteEnumIntItemData(enumIntItemData, writer);
                    break;
                case EnumStringItemData enumStringItemData:
                    WriteDataType(ApiDataType.EnumStringItemData, writer);
                    WriteEnumStringItemData(enumStringItemData, writer);
                    break;
                case OpticValueData opticValueData:
                    WriteDataType(ApiDataType.OpticValueData, writer);
                    WriteOpticValueData(opticValueData, writer);
                    break;
                case DateTimeValueData dateTimeValueData:
                    WriteDataType(ApiDataType.DateTimeValueData, writer);
                    WriteDateTimeValueData(dateTimeValueData, writer);
                    break;
                case ClientConnectionInfo clientConnectionInfo:
                    WriteClientConnectionInfo(clientConnectionInfo, writer);
                    break;
                case UserAccount userAccount:
                    WriteUserAccount(userAccount, writer);
                    break;
                case PasswordHash passwordHash:
                    WritePasswordHash(passwordHash, writer);
                    break;
                // Value-type lists match only their exact element type, so these cases are
                // separate from the object list case further down.
                case IReadOnlyList<int> ints:
                    WriteArrayOfInt(ints, writer);
                    break;
                case IReadOnlyList<double> doubles:
                    WriteArrayOfDouble(doubles, writer);
                    break;
                case IReadOnlyList<Guid> guids:
                    WriteArrayOfGuid(guids, writer);
                    break;
                case IReadOnlyList<ApiObjectIdentifier> apiObjectIdentifiers:
                    WriteArrayOfApiObjectIdentifier(apiObjectIdentifiers, writer);
                    break;
                // A byte[] matches this case. WriteArrayOf casts the list to byte[] for the bulk
                // write, so a byte list must be an array at run time.
                case IReadOnlyList<byte> bytes:
                    WriteArrayOfByte(bytes, bytes.Count, writer);
                    break;
                case IReadOnlyList<string> strings:
                    WriteArrayOfString(strings, writer);
                    break;
                case IReadOnlyList<ApiObjectAttribute> attributes:
                    WriteArrayOfApiObjectAttribute(attributes, writer);
                    break;
                case IReadOnlyList<ApiObjectData> apiObjectDatas:
                    WriteArrayOfApiObjectData(apiObjectDatas, writer);
                    break;
                case IReadOnlyList<ApiEvent> apiEvents:
                    WriteArrayOfApiEvent(apiEvents, writer);
                    break;
                case IReadOnlyList<SessionDefinition> sessionDefinitions:
                    WriteArrayOfSessionDefinition(sessionDefinitions, writer);
                    break;
                case IReadOnlyList<UserFromSqlData> userFromSqlDatas:
                    WriteArrayOfUserFromSqlData(userFromSqlDatas, writer);
                    break;
                case IReadOnlyList<UserAccount> userAccounts:
                    WriteArrayOfUserAccountData(userAccounts, writer);
                    break;
                // IReadOnlyList<T> is covariant for reference types, so lists of strings,
                // ApiObjectData or events would also match here. The typed list cases must stay
                // above this one to keep their specific markers.
                case IReadOnlyList<object> objects:
                    WriteArrayOfObject(objects, writer);
                    break;
                // IDictionary<,> is invariant: only dictionaries declared with object keys and
                // values match, and a Dictionary<string, object> falls to the default case.
                case IDictionary<object, object> dictionary:
                    WriteDictionary(dictionary, writer);
                    break;
                // Only the exact KeyValuePair<object, object> struct type matches; pairs with
                // other type arguments fall to the default case.
                case KeyValuePair<object, object> keyValuePair:
                    WriteKeyValuePair(keyValuePair, writer);
                    break;
                // Also matches the generic FaultException<T> subclasses, which WriteFaultException
                // tells apart.
                case FaultException fault:
                    WriteFaultException(fault, writer);
                    break;
                // Bytes already written for enclosing values stay in the stream when this throws.
                default:
                    throw new InvalidOperationException(
                        $"{nameof(ApiDataSerializer)}: Unknown type \"{obj.GetType().Name}\".");
            }
        }

        private static void WriteLong(long lng, BinaryWriter writer)
        {
            writer.Write(lng);
        }

        /// <summary>
        /// BinaryWriter encodes the char with the writer's UTF-8 encoding, so it takes one to three
        /// bytes; ReadChar decodes it with the reader's UTF-8 encoding.
        /// </summary>
        private static void WriteChar(char ch, BinaryWriter writer)
        {
            writer.Write(ch);
        }

        /// <summary>
        /// Two layouts: FaultExceptionT marker, detail type name, detail message and exception
        /// message; or FaultException marker and the message alone. ReadFaultException rebuilds the
        /// exception from these strings and throws it.
        /// </summary>
        private static void WriteFaultException(FaultException exception, BinaryWriter writer)
        {
            var exceptionType = exception.GetType();

            // A generic type here means FaultException<TDetail>, whose detail object must also be
            // carried.
            if (exceptionType.IsGenericType)
            {
                WriteDataType(ApiDataType.FaultExceptionT, writer);
                // The detail type is not known at compile time, so its public Detail property is
                // read through reflection.
                var property = exceptionType.GetProperty("Detail", BindingFlags.Instance | BindingFlags.Public);
                if (property == null)
                {
                    throw new ArgumentNullException("Detail");
                }

                // The detail must derive from ApiFault, or this cast throws InvalidCastException;
                // the reading side also accepts only ApiFault types.
                var value = (ApiFault)property.GetValue(exception);
                // The assembly-qualified name is written so Type.GetType can resolve the detail
                // type on the reading side.
                WriteString(value.GetType().AssemblyQualifiedName, writer);
                WriteString(value.Message, writer);
                WriteString(exception.Message, writer);
            }
            else
            {
                WriteDataType(ApiDataType.FaultException, writer);
                WriteString(exception.Message, writer);
            }
        }

        private static void WriteKeyValuePair(KeyValuePair<object, object> keyValuePair, BinaryWriter writer)
        {
            // Marker, then key and value, each with its own marker, so either may be null or of
            // any supported type.
            WriteDataType(ApiDataType.KeyValuePair, writer);
            WriteObject(keyValuePair.Key, writer);
            WriteObject(keyValuePair.Value, writer);
        }

        /// <summary>
        /// Layout: marker, enumerator identifier, IsAll flag, then the object array or a Null
        /// marker. ReadApiDataCollection consumes that array marker through ReadNull.
        /// </summary>
        private static void WriteApiDataCollection(ApiDataCollection apiDataCollection, BinaryWriter writer)
        {
            WriteDataType(ApiDataType.ApiDataCollection, writer);
            WriteApiObjectIdentifier(apiDataCollection.EnumeratorId, writer);
            WriteBool(apiDataCollection.IsAll, writer);
            WriteArrayOfObject(apiDataCollection.Objects, writer);
        }

        /// <summary>
        /// Layout: marker, entry count as a 7-bit int, then alternating tagged keys and values;
        /// ReadDictionary reads them back with the same pattern.
        /// </summary>
        private static void WriteDictionary(IDictionary<object, object> dictionary, BinaryWriter writer)
        {
            WriteDataType(ApiDataType.Dictionary, writer);
            WriteInt(dictionary.Count, writer);
            // The stream order follows the dictionary's enumeration order; the reader adds entries
            // by key, so lookups do not depend on it.
            foreach (KeyValuePair<object, object> keyValuePair in dictionary)
            {
                WriteObject(keyValuePair.Key, writer);
                WriteObject(keyValuePair.Value, writer);
            }
        }

        /// <summary>
        /// Layout: marker, PropertyType as two bytes, ValueHash, then the tagged value.
        /// </summary>
        private static void WriteApiPropValueData(ApiPropValueData apiPropValueData, BinaryWriter writer)
        {
            if (WriteNull(apiPropValueData, writer))
            {
                return;
            }

            WriteDataType(ApiDataType.ApiPropValueData, writer);
            WritePropertyType(apiPropValueData.PropertyType, writer);
            WriteValueHash(apiPropValueData.Hash, writer);
            WriteObject(apiPropValueData.ValueData, writer);
        }

        /// <summary>
        /// Hash as a 7-bit int followed by the 16-byte signature; ReadValueHash reads them in the
        /// same order.
        /// </summary>
        private static void WriteValueHash(ValueHash valueHash, BinaryWriter writer)
        {
            WriteInt(valueHash.Hash, writer);
            WriteGuid(valueHash.Signature, writer);
        }

        /// <summary>
        /// No marker of its own: the body starts with the String marker of Name.
        /// ReadTypedUserFromSqlData consumes that marker through ReadNull, and ReadUserFromSqlData
        /// then continues at the ArrayOfByte marker.
        /// </summary>
        private static void WriteUserFromSqlData(UserFromSqlData userFromSqlData, BinaryWriter writer)
        {
            if (WriteNull(userFromSqlData, writer))
            {
                return;
            }

            WriteString(userFromSqlData.Name, writer);
            WriteBool(userFromSqlData.IsWindowsAutorization, writer);
        }

        private static void WriteObjectType(ObjectType objectType, BinaryWriter writer)
        {
            // Enum value cast to int and 7-bit encoded; ReadObjectType decodes it with the same
            // scheme.
            WriteInt((int)objectType, writer);
        }

        private static void WriteColor(Color color, BinaryWriter writer)
        {
            // ToArgb packs alpha into the high byte, so an opaque colour is a negative int.
            WriteInt(color.ToArgb(), writer);
        }

        private static void WritePropertyType(PropertyType propertyType, BinaryWriter writer)
        {
            // Fixed two bytes, not 7-bit; ReadPropertyType reads it with ReadUInt16.
            WriteUshort((ushort)propertyType, writer);
        }

        private static void WriteBool(bool b, BinaryWriter writer)
        {
            writer.Write(b);
        }

        private static void WriteUlong(ulong value, BinaryWriter writer)
        {
            writer.Write(value);
        }

        /// <summary>
        /// Body only; WriteObject writes the ApiResponse marker. Layout: State byte, events array
        /// or Null marker, then the tagged RetVal.
        /// </summary>
        private static void WriteApiResponse(ApiResponse apiResponse, BinaryWriter writer)
        {
            if (WriteNull(apiResponse, writer))
            {
                return;
            }

            WriteByte(apiResponse.State, writer);
            WriteArrayOfApiEvent(apiResponse.Events, writer);
            WriteObject(apiResponse.RetVal, writer);
        }

        private static void WriteAsyncOperationApiEvent(AsyncOperationApiEvent asyncOperationApiEvent, BinaryWriter writer)
        {
            if (WriteNull(asyncOperationApiEvent, writer))
            {
                return;
            }

            // Every event writer follows the same start: its own marker, then the identifier, then
            // event-specific fields.
            WriteDataType(ApiDataType.AsyncOperationApiEvent, writer);
            WriteApiObjectIdentifier(asyncOperationApiEvent.Identifier, writer);
            // OperationState and Percent each take one byte after the cast;
            // ReadAsyncOperationApiEvent reads two bytes back.
            WriteByte((byte)asyncOperationApiEvent.OperationState, writer);
            WriteByte((byte)asyncOperationApiEvent.Percent, writer);
        }

        private static void WritePropertyApiEvent(PropertyApiEvent propertyApiEvent, BinaryWriter writer)
        {
            if (WriteNull(propertyApiEvent, writer))
            {
                return;
            }

            WriteDataType(ApiDataType.PropertyApiEvent, writer);
            WriteApiObjectIdentifier(propertyApiEvent.Identifier, writer);
            // AttributeUid is a fixed two-byte value.
            WriteUshort(propertyApiEvent.AttributeUid, writer);
        }

        private static void WriteObjectStateApiEvent(ObjectStateApiEvent objectStateApiEvent, BinaryWriter writer)
        {
            if (WriteNull(objectStateApiEvent, writer))
            {
                return;
            }

            WriteDataType(ApiDataType.ObjectStateApiEvent, writer);
            WriteApiObjectIdentifier(objectStateApiEvent.Identifier, writer);
            // State is cast to one byte; ReadObjectStateApiEvent reads it as a byte.
            WriteByte((byte)objectStateApiEvent.State, writer);
        }

        private static void WriteCallbackApiEvent(CallbackApiEvent callbackApiEvent, BinaryWriter writer)
        {
            if (WriteNull(callbackApiEvent, writer))
            {
                return;
            }

            WriteDataType(ApiDataType.CallbackApiEvent, writer);
            WriteApiObjectIdentifier(callbackApiEvent.Identifier, writer);
            // The callback string is tagged (String or Null), matching ReadTypedString on the
            // reading side.
            WriteString(callbackApiEvent.Callback, writer);
        }

        private static void WriteCollectionApiEvent(CollectionApiEvent collectionApiEvent, BinaryWriter writer)
        {
            if (WriteNull(collectionApiEvent, writer))
            {
                return;
            }

            WriteDataType(ApiDataType.CollectionApiEvent, writer);
            WriteApiObjectIdentifier(collectionApiEvent.Identifier, writer);
            WriteByte((byte)collectionApiEvent.Action, writer);
            // New items then old items, each a Null marker or an ArrayOfApiObjectData. The two
            // indices follow as 7-bit ints; a negative index such as -1 takes five bytes.
            WriteArrayOfApiObjectData(collectionApiEvent.NewItems, writer);
            WriteArrayOfApiObjectData(collectionApiEvent.OldItems, writer);
            WriteInt(collectionApiEvent.NewIndex, writer);
            WriteInt(collectionApiEvent.OldIndex, writer);
        }

        private static void WriteSessionDefinition(SessionDefinition sessionDefinition, BinaryWriter writer)
        {
            if (WriteNull(sessionDefinition, writer))
            {
                return;
            }

            WriteDataType(ApiDataType.SessionDefinition, writer);
            // The connection is stored as the string returned by Connection.Write; the reader
            // passes that string to ConnectionDto.Read.
            WriteString(sessionDefinition.Connection.Write(), writer);
            WriteGuid(sessionDefinition.StorageId, writer);
            WriteString(sessionDefinition.DisplayName, writer);
            WriteString(sessionDefinition.ServiceName, writer);
            // A null configuration becomes a Null marker; otherwise the whole array is written and
            // read back as byte[].
            WriteArrayOfByte(sessionDefinition.CustomConfiguration, sessionDefinition.CustomConfiguration?.Length ?? 0, writer);
        }

        /// <summary>
        /// Six doubles, eight bytes each, no markers; ReadOpticValueData must read them in this
        /// same order.
        /// </summary>
        private static void WriteOpticValueData(OpticValueData opticValueData, BinaryWriter writer)
        {
            WriteDouble(opticValueData.Ambient, writer);
            WriteDouble(opticValueData.Diffuse, writer);
            WriteDouble(opticValueData.Emission, writer);
            WriteDouble(opticValueData.Shininess, writer);
            WriteDouble(opticValueData.Specularity, writer);
            WriteDouble(opticValueData.Transparency, writer);
        }

        private static void WriteEnumItemData(EnumItemData enumItemData, BinaryWriter writer)
        {
            // Only the value string is written, tagged as String or Null.
            WriteString(enumItemData.Value, writer);
        }

        private static void WriteEnumBoolItemData(EnumBoolItemData enumBoolItemData, BinaryWriter writer)
        {
            // Value first, then the tagged description; the other enum item writers below keep the
            // same value-then-description order.
            WriteBool(enumBoolItemData.Value, writer);
            WriteString(enumBoolItemData.Description, writer);
        }

        private static void WriteEnumDoubleItemData(EnumDoubleItemData enumDoubleItemData, BinaryWriter writer)
        {
            WriteDouble(enumDoubleItemData.Value, writer);
            WriteString(enumDoubleItemData.Description, writer);
        }

        private static void WriteEnumIntItemData(EnumIntItemData enumIntItemData, BinaryWriter writer)
        {
            WriteInt(enumIntItemData.Value, writer);
            WriteString(enumIntItemData.Description, writer);
        }

        private static void WriteEnumStringItemData(EnumStringItemData enumStringItemData, BinaryWriter writer)
        {
            WriteString(enumStringItemData.Value, writer);
            WriteString(enumStringItemData.Description, writer);
        }

        /// <summary>
        /// Date as the ToBinary long, then the UseTime flag.
        /// </summary>
        private static void WriteDateTimeValueData(DateTimeValueData dateTimeValueData, BinaryWriter writer)
        {
            WriteDateTime(dateTimeValueData.Value, writer);
            WriteBool(dateTimeValueData.UseTime, writer);
        }

        /// <summary>
        /// Layout: mode byte, the doubles that this mode uses, then the measure-unit identifier.
        /// </summary>
        private static void WriteDoubleValueData(DoubleValueData doubleValueData, BinaryWriter writer)
        {
            // Mode is cast to byte before the switch so the branch chosen matches exactly the byte
            // that is written.
            var mode = (DoublePropertyMode)(byte)doubleValueData.Mode;

            WriteByte((byte)doubleValueData.Mode, writer);
            // For Range the output is the mode byte, MinValue and MaxValue: 1 + 16 bytes before
            // the identifier. Simple writes one double; Tolerance and NumberInRange write three.
            switch (mode)
            {
                case DoublePropertyMode.Simple:
                    WriteDouble(doubleValueData.Value, writer);
                    break;
                case DoublePropertyMode.Range:
                    WriteDouble(doubleValueData.MinValue, writer);
                    WriteDouble(doubleValueData.MaxValue, writer);
                    break;
                case DoublePropertyMode.Tolerance:
                case DoublePropertyMode.NumberInRange:
                    WriteDouble(doubleValueData.Value, writer);
                    WriteDouble(doubleValueData.MinValue, writer);
                    WriteDouble(doubleValueData.MaxValue, writer);
                    break;
                default:
                    // An unknown mode throws after its mode byte has already been written.
                    throw new ArgumentOutOfRangeException();
            }

            // The unit identifier follows the doubles in every mode.
            WriteApiObjectIdentifier(doubleValueData.MeasureUnitGuid, writer);
        }

        private static void WriteClientConnectionInfo(ClientConnectionInfo clientConnectionInfo, BinaryWriter writer)
        {
            // Writes its own marker; UserName, MachineName and ProcessName are tagged strings and
            // ProcessId is a 7-bit int.
            WriteDataType(ApiDataType.ClientConnectionInfo, writer);
            WriteString(clientConnectionInfo.UserName, writer);
            WriteString(clientConnectionInfo.MachineName, writer);
            WriteInt(clientConnectionInfo.ProcessId, writer);
            WriteString(clientConnectionInfo.ProcessName, writer);
        }

        private static void WriteUserAccount(UserAccount userAccount, BinaryWriter writer)
        {
            // Layout: marker, RoleId, RoleName, IntegratedSecurity, PasswordData, UserName, then
            // the password hash with its own PasswordHash marker.
            WriteDataType(ApiDataType.UserAccount, writer);
            WriteGuid(userAccount.RoleId, writer);
            WriteString(userAccount.RoleName, writer);
            WriteBool(userAccount.IntegratedSecurity, writer);
            WriteString(userAccount.PasswordData, writer);
            WriteString(userAccount.UserName, writer);
            WritePasswordHash(userAccount.PasswordHash, writer);
        }

        private static void WritePasswordHash(PasswordHash passwordHash, BinaryWriter writer)
        {
            // Layout: marker, hash bytes, salt bytes (each an ArrayOfByte or a Null marker), then
            // iteration count and algorithm code as 7-bit ints.
            WriteDataType(ApiDataType.PasswordHash, writer);
            WriteArrayOfByte(passwordHash.Hash, passwordHash.Hash?.Length ?? 0, writer);
            WriteArrayOfByte(passwordHash.Salt, passwordHash.Salt?.Length ?? 0, writer);
            WriteInt(passwordHash.IterationsCount, writer);
            WriteInt((int)passwordHash.HashAlgorithmTypeCode, writer);
        }

        private static void WriteArrayOfApiObjectData(IReadOnlyList<ApiObjectData> apiObjectDatas, BinaryWriter writer)
        {
            // Each item goes through WriteApiObjectData, so it starts with either a Null or an
            // ApiObjectData marker, as ReadTypedApiObjectData expects.
            WriteArrayOf(ApiDataType.ArrayOfApiObjectData, writer, apiObjectDatas, apiObjectDatas?.Count ?? 0, WriteApiObjectData);
        }

        private static void WriteArrayOfApiEvent(IReadOnlyList<ApiEvent> apiEvents, BinaryWriter writer)
        {
            // Each item is written through WriteApiEvent, which picks the writer from EventType.
            WriteArrayOf(ApiDataType.ArrayOfApiEvent, writer, apiEvents, apiEvents?.Count ?? 0, WriteApiEvent);
        }

        private static void WriteArrayOfSessionDefinition(IReadOnlyList<SessionDefinition> sessionDefinitions, BinaryWriter writer)
        {
            // Items are tagged SessionDefinition or Null, matching ReadTypedSessionDefinition.
            WriteArrayOf(ApiDataType.ArrayOfSessionDefinition, writer, sessionDefinitions, sessionDefinitions?.Count ?? 0, WriteSessionDefinition);
        }

        private static void WriteArrayOfUserFromSqlData(IReadOnlyList<UserFromSqlData> userFromSqlDatas, BinaryWriter writer)
        {
            // Items have no marker of their own and start with the Name string's marker; see
            // WriteUserFromSqlData.
            WriteArrayOf(ApiDataType.ArrayOfUserFromSqlData, writer, userFromSqlDatas, userFromSqlDatas?.Count ?? 0, WriteUserFromSqlData);
        }

        private static void WriteArrayOfUserAccountData(IReadOnlyList<UserAccount> userAccounts, BinaryWriter writer)
        {
            // Each account is written with its UserAccount marker; the reader reads the items back
            // through ReadObject.
            WriteArrayOf(ApiDataType.ArrayOfUserAccounts, writer, userAccounts, userAccounts?.Count ?? 0, WriteUserAccount);
        }

        private static void WriteApiEvent(ApiEvent apiEvent, BinaryWriter writer)
        {
            if (WriteNull(apiEvent, writer))
            {
                return;
            }

            // The event is cast to the class matching its EventType; if the runtime class differs,
            // the cast throws InvalidCastException.
            switch (apiEvent.EventType)
            {
                case ApiEventType.CollectionChanged:
                    WriteCollectionApiEvent((CollectionApiEvent)apiEvent, writer);
                    break;
                case ApiEventType.PropertyChanged:
                    WritePropertyApiEvent((PropertyApiEvent)apiEvent, writer);
                    break;
                case ApiEventType.AsyncStateChanged:
                    WriteAsyncOperationApiEvent((AsyncOperationApiEvent)apiEvent, writer);
                    break;
                case ApiEventType.Callback:
                    WriteCallbackApiEvent((CallbackApiEvent)apiEvent, writer);
                    break;
                case ApiEventType.ObjectStateChanged:
                    WriteObjectStateApiEvent((ObjectStateApiEvent)apiEvent, writer);
                    break;
                // A None event carries no data and is written as a Null marker, so the array
                // count still matches the items on the wire.
                case ApiEventType.None:
                    WriteDataType(ApiDataType.Null, writer);
                    return;
                // CoreExit and any unlisted type throw ArgumentOutOfRangeException.
                case ApiEventType.CoreExit:
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static void WriteArrayOfString(IReadOnlyList<string> strings, BinaryWriter writer)
        {
            // Each string is written tagged (String or Null); ReadArrayOfString reads each with
            // ReadTypedString.
            WriteArrayOf(ApiDataType.ArrayOfString, writer, strings, strings?.Count ?? 0, WriteString);
        }

        private static void WriteArrayOfDouble(IReadOnlyList<double> doubles, BinaryWriter writer)
        {
            // Doubles are written raw, eight bytes each, with no per-item markers.
            WriteArrayOf(ApiDataType.ArrayOfDouble, writer, doubles, doubles?.Count ?? 0, WriteDouble);
        }

        /// <summary>
        /// Returns true after writing a Null marker so callers can return early, and false without
        /// writing anything. Its reading counterpart ReadNull always consumes one byte.
        /// </summary>
        private static bool WriteNull(object obj, BinaryWriter writer)
        {
            if (obj != null)
            {
                return false;
            }

            WriteDataType(ApiDataType.Null, writer);
            return true;
        }

        /// <summary>
        /// A null list becomes a Null marker. Otherwise the output is the array marker, the count
        /// as a 7-bit int, then the items. The count is passed separately so a caller can write
        /// fewer items than the list holds, as WriteString does with its buffer.
        /// </summary>
        private static void WriteArrayOf<T>(ApiDataType dataType, BinaryWriter writer, IReadOnlyList<T> list, int count, Action<T, BinaryWriter> writeItem)
        {
            if (WriteNull(list, writer))
            {
                return;
            }

            WriteDataType(dataType, writer);
            WriteInt(count, writer);
            // Byte lists are written as one block through a byte[] cast; the count must not exceed
            // the array length, or BinaryWriter throws.
            if (typeof(T) == typeof(byte))
            {
                writer.Write((byte[])(object)list, 0, count);
            }
            else
            {
                // Items are written in index order, and the reader appends them in the same order.
                for (var i = 0; i < count; i++)
                {
                    var item = list[i];
                    writeItem.Invoke(item, writer);
                }
            }
        }

        /// <summary>
        /// The caller has already consumed the array marker; this reads the count and then the
        /// items.
        /// </summary>
        private static IReadOnlyList<T> ReadArrayOf<T>(BinaryReader reader, Func<BinaryReader, T> readItem)
        {
            var count = ReadInt(reader);
            // A negative count, as produced by a five-byte encoding with the top bit set, is
            // rejected before any allocation.
            if (count < 0)
            {
                throw new InvalidOperationException(nameof(ReadArrayOf));
            }

            IReadOnlyList<T> list;
            // Bytes are read in bulk by ReadByteArray, and the resulting byte[] is returned as
            // IReadOnlyList<T>; readItem is not used on this path.
            if (typeof(T) == typeof(byte))
            {
                var bytes = ReadByteArray(reader, count);

                list = (IReadOnlyList<T>)(object)bytes;
            }
            else
            {
                // The list grows as items arrive instead of being sized up front from the count.
                var result = new List<T>();
                for (var i = 0; i < count; i++)
                {
                    result.Add(readItem(reader));
                }

                list = result;
            }

            return list;
        }

        /// <summary>
        /// Returns exactly count bytes or throws InvalidOperationException.
        /// </summary>
        private static byte[] ReadByteArray(BinaryReader reader, int count)
        {
            var stream = reader.BaseStream;
            if (stream.CanSeek)
            {
                // On a seekable stream the count is checked against the remaining length before
                // allocating: Length 100, Position 90 and count 20 throw.
                if (count > stream.Length - stream.Position)
                {
                    throw new InvalidOperationException(nameof(ReadArrayOf));
                }

                var bytes = new byte[count];
                // A single Read must return every byte; a short read throws.
                if (reader.Read(bytes, 0, count) != count)
                {
                    throw new InvalidOperationException(nameof(ReadArrayOf));
                }

                return bytes;
            }

            // On a non-seekable stream the bytes arrive in chunks of at most 81920, so memory
            // grows with data actually received rather than with the declared count. A count of
            // 200000 reads 81920, 81920, then 36160.
            using (var buffer = new MemoryStream())
            {
                var remaining = count;
                while (remaining > 0)
                {
                    var chunk = reader.ReadBytes(Math.Min(remaining, 81920));
                    // ReadBytes returns an empty array at end of stream; throwing here stops the
                    // loop from spinning.
                    if (chunk.Length == 0)
                    {
                        throw new InvalidOperationException(nameof(ReadArrayOf));
                    }

                    buffer.Write(chunk, 0, chunk.Length);
                    remaining -= chunk.Length;
                }

                return buffer.ToArray();
            }
        }

        private static void WriteArrayOfByte(IReadOnlyList<byte> bytes, int count, BinaryWriter writer)
        {
            // The explicit count lets callers write only a prefix of the array.
            WriteArrayOf(ApiDataType.ArrayOfByte, writer, bytes, count, WriteByte);
        }

        private static void WriteArrayOfGuid(IReadOnlyList<Guid> guids, BinaryWriter writer)
        {
            // Each GUID is written as 16 raw bytes, with no per-item markers.
            WriteArrayOf(ApiDataType.ArrayOfGuid, writer, guids, guids?.Count ?? 0, WriteGuid);
        }

        private static void WriteArrayOfInt(IReadOnlyList<int> ints, BinaryWriter writer)
        {
            // Each int is 7-bit encoded, so items take one to five bytes each.
            WriteArrayOf(ApiDataType.ArrayOfInt, writer, ints, ints?.Count ?? 0, WriteInt);
        }

        private static void WriteDateTime(DateTime dateTime, BinaryWriter writer)
        {
            // ToBinary packs the ticks and the Kind into one long; ReadDateTime reverses it with
            // FromBinary.
            writer.Write(dateTime.ToBinary());
        }

        private static void WriteDouble(double dbl, BinaryWriter writer)
        {
            writer.Write(dbl);
        }

        /// <summary>
        /// Layout: String marker, ArrayOfByte marker, byte count, then UTF-16 little-endian bytes.
        /// "Ab" becomes String, ArrayOfByte, 0x04, 41 00 62 00.
        /// </summary>
        private static void WriteString(string str, BinaryWriter writer)
        {
            if (WriteNull(str, writer))
            {
                return;
            }

            WriteDataType(ApiDataType.String, writer);

            // The byte count is computed first so the buffer can be created at that size.
            var length = Encoding.Unicode.GetByteCount(str);
            // The buffer comes from ManagedArray<byte>.Create with clear: true and is disposed
            // once the bytes are written.
            using (var bytes = ManagedArray<byte>.Create(length, clear: true))
            {
                // Only the first length bytes of the buffer are passed on, through the explicit
                // count.
                Encoding.Unicode.GetBytes(str, 0, str.Length, bytes.Array, 0);
                WriteArrayOfByte(bytes.Array, length, writer);
            }
        }

        /// <summary>
        /// Writes seven bits per byte, low bits first, with the high bit set on every byte except
        /// the last. 300 becomes 0xAC 0x02; -1 becomes FF FF FF FF 0F.
        /// </summary>
        private static void Write7BitEncodedInt(int value, BinaryWriter writer)
        {
            // The cast to uint makes the shift logical, so negative values also end after at most
            // five bytes.
            var uValue = (uint)value;

            while (uValue > 0x7Fu)
            {
                // OR with ~0x7F sets the continuation bit; the byte cast keeps that bit and the
                // low seven data bits.
                writer.Write((byte)(uValue | ~0x7Fu));
                uValue >>= 7;
            }

            writer.Write((byte)uValue);
        }

        private static void WriteInt(int value, BinaryWriter writer)
        {
            Write7BitEncodedInt(value, writer);
        }

        /// <summary>
        /// Parameters are only written when present, for the same reason as attributes, and always
        /// after them, because ReadApiObjectData checks for attributes first.
        /// </summary>
        private static void WriteParameters(ApiObjectData objectData, BinaryWriter writer)
        {
            if (objectData?.Parameters == null)
            {
                return;
            }

            WriteArrayOfObject(objectData.Parameters, writer);
        }

        private static void WriteGuid(Guid guid, BinaryWriter writer)
        {
            // ToByteArray gives 16 bytes, which ReadGuid passes to the Guid(byte[]) constructor.
            WriteBytes(guid.ToByteArray(), writer);
        }

        private static void WriteBytes(byte[] bytes, BinaryWriter writer)
        {
            // Raw bytes with no length prefix, so the reader must already know the size.
            writer.Write(bytes);
        }

        private static void WriteUshort(ushort value, BinaryWriter writer)
        {
            writer.Write(value);
        }

        private static void WriteByte(byte value, BinaryWriter writer)
        {
            writer.Write(value);
        }

        private static void WriteDataType(ApiDataType dataType, BinaryWriter writer)
        {
            // Every marker is a single byte, so ApiDataType values must fit in a byte.
            WriteByte((byte)dataType, writer);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Десериализует поток.
        /// </summary>
        /// <param name="stream">Поток.</param>
        /// <returns> Десериализованный объект. </returns>
        public static object Read(Stream stream)
        {
            // leaveOpen keeps the caller's stream open; UTF8 matches the writer's encoding for
            // char values.
            using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, leaveOpen: true))
            {
                // Reads exactly one top-level value and leaves the stream just after its last
                // byte. A truncated stream makes BinaryReader throw EndOfStreamException, and a
                // serialized FaultException is thrown instead of returned.
                return ReadObject(reader);
            }
        }
        #endregion

        #region Private methods
        private static ApiDataType ReadDataType(BinaryReader reader)
        {
            // The byte is cast without validation; unknown values reach the default branches of
            // the readers' switches.
            return (ApiDataType)reader.ReadByte();
        }

        private static ApiObjectData ReadTypedApiObjectData(BinaryReader reader)
        {
            // Used for items of ApiObjectData arrays: ReadNull consumes the item's marker either
            // way, and ReadApiObjectData starts just after it.
            return ReadNull(reader) ? null : ReadApiObjectData(reader);
        }

        /// <summary>
        /// The ApiObjectData marker has already been consumed; the header fields are read by
        /// position.
        /// </summary>
        private static ApiObjectData ReadApiObjectData(BinaryReader reader)
        {
            var objectType = ReadObjectType(reader);
            var identifier = ReadApiObjectIdentifier(reader);
            var objectInfo = ReadByte(reader);
            var operationIndex = ReadByte(reader);
            var options = ReadByte(reader);
            // This marker decides which optional sections follow. For an object with parameters
            // but no attributes it is ArrayOfObject, so attributes are skipped, parameters are
            // read, and the next marker must be the end marker.
            var dataType = ReadDataType(reader);
            IReadOnlyList<ApiObjectAttribute> attributes = null;
            if (dataType == ApiDataType.ArrayOfApiObjectAttribute)
            {
                attributes = ReadArrayOfApiObjectDataAttribute(reader);
                // After the attribute array, the next marker is read for the parameter check.
                dataType = ReadDataType(reader);
            }

            IReadOnlyList<object> parameters = null;
            if (dataType == ApiDataType.ArrayOfObject)
            {
                parameters = ReadApiObjectDataParameters(reader);
                // After the parameter array, the next marker must be the end marker.
                dataType = ReadDataType(reader);
            }

            // Only the end marker is accepted here; unknown sections are not skipped.
            if (dataType != ApiDataType.EndOfApiObjectData)
            {
                throw new InvalidOperationException(nameof(ReadApiObjectData));
            }

            // The constructor takes its arguments in a different order than the stream holds them,
            // so the values are read into locals first to keep the stream order.
            return new ApiObjectData(
                objectType,
                identifier,
                parameters,
                operationIndex,
                options,
                attributes,
                objectInfo);
        }

        /// <summary>
        /// Called once a String marker has been consumed; the ArrayOfByte marker must follow. A
        /// null string never gets here, because WriteString writes a Null marker instead of String.
        /// </summary>
        private static string ReadString(BinaryReader reader)
        {
            if (ReadDataType(reader) != ApiDataType.ArrayOfByte)
            {
                throw new ArgumentException("dataType");
            }

            var bytes = ReadArrayOf(reader, ReadByte);
            // The byte path of ReadArrayOf returns a byte[], so the as-cast normally succeeds; the
            // bytes are decoded as UTF-16 little-endian.
            var str = Encoding.Unicode.GetString(bytes as byte[] ?? bytes.ToArray());
            
            // The value returned by StringInternator.Instance.Add is returned in place of the
            // freshly decoded string.
            return StringInternator.Instance.Add(str);
        }

        private static string ReadTypedString(BinaryReader reader)
        {
            // Used for strings written directly with WriteString, whose first byte is either a
            // Null or a String marker.
            return ReadNull(reader) ? null : ReadString(reader);
        }

        private static bool ReadNull(BinaryReader reader)
        {
            // Always consumes one byte. When it returns false, that byte was the value's marker,
            // so the following reader must start after the marker.
            return ReadDataType(reader) == ApiDataType.Null;
        }

        private static DateTime ReadDateTime(BinaryReader reader)
        {
            // Reverses WriteDateTime's ToBinary, restoring the ticks and the Kind.
            return DateTime.FromBinary(reader.ReadInt64());
        }

        private static double ReadDouble(BinaryReader reader)
        {
            return reader.ReadDouble();
        }

        /// <summary>
        /// Decodes the output of Write7BitEncodedInt and is used by every int-valued field.
        /// </summary>
        public static int Read7BitEncodedInt(BinaryReader reader)
        {
            uint result = 0;

            // Читаем не больше пяти байт.
            for (var shift = 0; shift < 4 * 7; shift += 7)
            {
                // The first four bytes carry bits 0 to 27, seven at a time; a byte of 0x7F or less
                // has no continuation bit and ends the value.
                var byteValue = reader.ReadByte();
                result |= (byteValue & 0x7Fu) << shift;

                if (byteValue <= 0x7F)
                {
                    return (int)result;
                }
            }

            // Последний байт.
            uint byteReadJustNow = reader.ReadByte();
            // The fifth byte can only supply bits 28 to 31, so anything above 0x0F would not fit
            // in 32 bits and throws ArgumentException.
            if (byteReadJustNow > 0xF)
            {
                throw new ArgumentException(nameof(byteReadJustNow));
            }

            // For -1, four 0xFF bytes give 0x0FFFFFFF and the fifth byte 0x0F adds 0xF0000000,
            // giving 0xFFFFFFFF, which the cast turns into -1.
            result |= byteReadJustNow << 4 * 7;
            return (int)result;
        }

        private static int ReadInt(BinaryReader reader)
        {
            return Read7BitEncodedInt(reader);
        }

        private static IReadOnlyList<ApiObjectAttribute> ReadArrayOfApiObjectDataAttribute(BinaryReader reader)
        {
            // Items have no per-item marker: each is an index byte followed by a tagged value.
            return ReadArrayOf(reader, ReadApiObjectDataAttribute);
        }

        private static ApiObjectAttribute ReadApiObjectDataAttribute(BinaryReader reader)
        {
            // C# evaluates constructor arguments left to right, so the index byte is read before
            // the value, matching WriteApiObjectAttribute.
            return new ApiObjectAttribute(ReadByte(reader), ReadObject(reader));
        }

        private static IReadOnlyList<object> ReadArrayOfObject(BinaryReader reader)
        {
            // Each element is read through ReadObject, so elements may be of mixed types or null.
            return ReadArrayOf(reader, ReadObject);
        }

        private static object ReadObject(BinaryReader reader)
        {
            // Each branch below starts reading just after this marker.
            var dataType = ReadDataType(reader);
            switch (dataType)
            {
                case ApiDataType.Null:
                    return null;

                case ApiDataType.ApiObjectData:
                    return ReadApiObjectData(reader);
                
                case ApiDataType.ApiObjectAttribute:
                    return ReadApiObjectDataAttribute(reader);
                
                case ApiDataType.ApiPropValueData:
                    return ReadApiPropValueData(reader);
                
                case ApiDataType.ApiDataCollection:
                    return ReadApiDataCollection(reader);
                
                case ApiDataType.SessionDefinition:
                    return ReadSessionDefinition(reader);
                
                case ApiDataType.ApiResponse:
                    return ReadApiResponse(reader);
                
                case ApiDataType.CollectionApiEvent:
                    return ReadCollectionApiEvent(reader);
                
                case ApiDataType.CallbackApiEvent:
                    return ReadCallbackApiEvent(reader);
                
                case ApiDataType.ObjectStateApiEvent:
                    return ReadObjectStateApiEvent(reader);
                
                case ApiDataType.PropertyApiEvent:
                    return ReadPropertyApiEvent(reader);
                
                case ApiDataType.AsyncOperationApiEvent:
                    return ReadAsyncOperationApiEvent(reader);
                
                case ApiDataType.Int:
                    // Returns the decoded 7-bit value as a boxed int.
                    return ReadInt(reader);
                
                case ApiDataType.Double:
                    return ReadDouble(reader);
                
                case ApiDataType.DateTime:
                    return ReadDateTime(reader);
                
                case ApiDataType.String:
                    // The String marker is consumed here; ReadString then expects the ArrayOfByte
                    // marker.
                    return ReadString(reader);
                
                case ApiDataType.Ushort:
                    return ReadUshort(reader);
                
                case ApiDataType.Ulong:
                    return ReadUlong(reader);
                
                case ApiDataType.Long:
                    return ReadLong(reader);
                
                case ApiDataType.Char:
                    return ReadChar(reader);
                
                case ApiDataType.Guid:
                    return ReadGuid(reader);
                
                case ApiDataType.ApiObjectIdentifier:
                    return ReadApiObjectIdentifier(reader);
                
                case ApiDataType.Byte:
                    return ReadByte(reader);
                
                case ApiDataType.Bool:
                    return ReadBool(reader);
                
                case ApiDataType.PropertyType:
                    return ReadPropertyType(reader);
                
                case ApiDataType.ObjectType:
                    return ReadObjectType(reader);
                
                case ApiDataType.Color:
                    return ReadColor(reader);
                
                case ApiDataType.DoubleValueData:
                    return ReadDoubleValueData(reader);
                
                case ApiDataType.EnumItemData:
                    return ReadEnumItemData(reader);
                
                case ApiDataType.EnumBoolItemData:
                    return ReadEnumBoolItemData(reader);
                
                case ApiDataType.EnumDoubleItemData:
                    return ReadEnumDoubleItemData(reader);
                
                case ApiDataType.EnumIntItemData:
                    return ReadEnumIntItemData(reader);
                
                case ApiDataType.EnumStringItemData:
                    return ReadEnumStringItemData(reader);
                
                case ApiDataType.OpticValueData:
                    return ReadOpticValueData(reader);
                
                case ApiDataType.DateTimeValueData:
                    return ReadDateTimeValueData(reader);
                
                case ApiDataType.ClientConnectionInfo:
                    return ReadClientConnectionInfo(reader);
                
                case ApiDataType.UserAccount:
                    return ReadUserAccount(reader);
                
                case ApiDataType.PasswordHash:
                    return ReadPasswordHash(reader);
                
                case ApiDataType.ArrayOfInt:
                    return ReadArrayOfInt(reader);
                
                case ApiDataType.ArrayOfGuid:
                    return ReadArrayOfGuid(reader);
                
                case ApiDataType.ArrayOfByte:
                    // Returns the byte[] from ReadByteArray typed as IReadOnlyList<byte>.
                    return ReadArrayOfByte(reader);
                
                case ApiDataType.ArrayOfDouble:
                    return ReadArrayOfDouble(reader);
                
                case ApiDataType.ArrayOfString:
                    return ReadArrayOfString(reader);
                
                case ApiDataType.ArrayOfApiObjectAttribute:
                    return ReadArrayOfApiObjectAttribute(reader);
                
                case ApiDataType.ArrayOfApiObjectIdentifier:
                    return ReadArrayOfApiObjectIdentifier(reader);
                
                case ApiDataType.ArrayOfObject:
                    return ReadArrayOfObject(reader);
                
                case ApiDataType.ArrayOfApiObjectData:
                    return ReadArrayOfApiObjectData(reader);
                
                case ApiDataType.ArrayOfApiEvent:
                    return ReadArrayOfApiEvent(reader);
                
                case ApiDataType.ArrayOfSessionDefinition:
                    return ReadArrayOfSessionDefinition(reader);
                
                case ApiDataType.ArrayOfUserFromSqlData:
                    return ReadArrayOfUserFromSqlData(reader);
                
                case ApiDataType.ArrayOfUserAccounts:
                    return ReadArrayOfUserAccounts(reader);
                
                case ApiDataType.Dictionary:
                    return ReadDictionary(reader);
                
                case ApiDataType.KeyValuePair:
                    return ReadKeyValuePair(reader);
                
                case ApiDataType.FaultException:
                case ApiDataType.FaultExceptionT:
                    // ReadFaultException always throws, so a serialized fault anywhere in the
                    // graph ends the whole Read with that exception.
                    return ReadFaultException(reader, dataType);
                
                default:
                    // Any marker without a reader throws ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static char ReadChar(BinaryReader reader)
        {
            // Decodes one char with the reader's UTF-8 encoding.
            return reader.ReadChar();
        }

        private static long ReadLong(BinaryReader reader)
        {
            return reader.ReadInt64();
        }

        /// <summary>
        /// Rebuilds the serialized exception and throws it; it never returns normally.
        /// </summary>
        private static FaultException ReadFaultException(BinaryReader reader, ApiDataType dataType)
        {
            if (dataType == ApiDataType.FaultException)
            {
                // The plain form carries only a tagged message string.
                throw new FaultException(ReadTypedString(reader));    
            }

            if (dataType != ApiDataType.FaultExceptionT)
            {
                throw new ArgumentOutOfRangeException(nameof(dataType));
            }

            // The detail type's assembly-qualified name, as written by WriteFaultException.
            var faultTypeString = ReadTypedString(reader);
            // Type.GetType returns null when the type cannot be resolved.
            var faultType = Type.GetType(faultTypeString);
            // Only types deriving from ApiFault are accepted, so reflection creates nothing else.
            if (faultType == null || !typeof(ApiFault).IsAssignableFrom(faultType))
            {
                throw new ArgumentOutOfRangeException(faultTypeString);
            }

            // The detail is created through a constructor taking one string, the detail message;
            // Activator throws MissingMethodException if the type has none.
            var fault = Activator.CreateInstance(
                faultType,
                ReadTypedString(reader));

            // FaultException<T> is closed over the detail type so catch blocks for that specific
            // generic type match the thrown exception.
            var faultInfoType = typeof(FaultException<>).MakeGenericType(faultType);

            // The (detail, message) pair is passed to the generic exception's constructor, and the
            // new exception is thrown.
            object[] parameters = { fault, ReadTypedString(reader) };
            throw (FaultException)Activator.CreateInstance(faultInfoType, parameters);
        }

        private static KeyValuePair<object, object> ReadKeyValuePair(BinaryReader reader)
        {
            // Key and value are each tagged, so both go through ReadObject in stream order.
            var key = ReadObject(reader);
            var value = ReadObject(reader);

            return new KeyValuePair<object, object>(key, value);
        }

        private static ApiDataCollection ReadApiDataCollection(BinaryReader reader)
        {
            // Fields are read in stream order: identifier, IsAll, then the array.
            var enumeratorId = ReadApiObjectIdentifier(reader);
            var isAll = ReadBool(reader);
            // ReadNull consumes the array marker; any non-null marker is followed by reading the
            // count and items.
            var objects = ReadNull(reader) ? null : ReadArrayOfObject(reader);

            return new ApiDataCollection(enumeratorId, objects, isAll);
        }

        private static ApiObjectIdentifier ReadApiObjectIdentifier(BinaryReader reader)
        {
            // Arguments are evaluated left to right, so the object type is read before the id,
            // matching WriteApiObjectIdentifier.
            return new ApiObjectIdentifier((ObjectType)ReadInt(reader), ReadInt(reader));
        }

        private static IDictionary<object, object> ReadDictionary(BinaryReader reader)
        {
            // A negative count makes the loop skip and yields an empty dictionary.
            var count = ReadInt(reader);
            var dictionary = new Dictionary<object, object>();

            for (var i = 0; i < count; ++i)
            {
                var key = ReadObject(reader);
                var value = ReadObject(reader);

                // Dictionary.Add throws on a duplicate key and on a null key.
                dictionary.Add(key, value);
            }

            return dictionary;
        }

        private static ApiPropValueData ReadApiPropValueData(BinaryReader reader)
        {
            // Values are read into locals in stream order: property type, hash, then the tagged
            // value.
            var propertyType = ReadPropertyType(reader);
            var valueHash = ReadValueHash(reader);
            var value = ReadObject(reader);

            return new ApiPropValueData(propertyType, valueHash, value);
        }

        private static ValueHash ReadValueHash(BinaryReader reader)
        {
            // The hash is read as a 7-bit int, then the 16-byte signature.
            return new ValueHash(ReadInt(reader), ReadGuid(reader));
        }

        private static object ReadUserFromSqlData(BinaryReader reader)
        {
            // The caller's ReadNull has already consumed the String marker of Name, so ReadString
            // starts at the ArrayOfByte marker; the flag follows.
            return new UserFromSqlData(
                ReadString(reader), 
                ReadBool(reader));
        }

        private static ObjectType ReadObjectType(BinaryReader reader)
        {
            // Decodes the 7-bit int written by WriteObjectType.
            return (ObjectType)Read7BitEncodedInt(reader);
        }

        private static object ReadColor(BinaryReader reader)
        {
            // FromArgb gives a Color with the same components; a named colour's name is not
            // carried.
            return Color.FromArgb(Read7BitEncodedInt(reader));
        }

        private static PropertyType ReadPropertyType(BinaryReader reader)
        {
            // Two fixed bytes, matching WritePropertyType.
            return (PropertyType)reader.ReadUInt16();
        }

        private static bool ReadBool(BinaryReader reader)
        {
            return reader.ReadBoolean();
        }

        private static object ReadUlong(BinaryReader reader)
        {
            return reader.ReadUInt64();
        }

        private static ApiResponse ReadApiResponse(BinaryReader reader)
        {
            // Arguments are evaluated left to right, matching the writer: State byte, events array
            // or Null, then the tagged RetVal.
            return new ApiResponse(
                ReadByte(reader),
                (IReadOnlyList<ApiEvent>)ReadTypedArrayOfApiEvent(reader),
                ReadObject(reader));
        }

        private static AsyncOperationApiEvent ReadAsyncOperationApiEvent(BinaryReader reader)
        {
            // Identifier, then OperationState and Percent, one byte each.
            return new AsyncOperationApiEvent(
                ReadApiObjectIdentifier(reader),
                ReadByte(reader),
                ReadByte(reader));
        }

        private static PropertyApiEvent ReadPropertyApiEvent(BinaryReader reader)
        {
            // Identifier, then the two-byte AttributeUid.
            return new PropertyApiEvent(
                ReadApiObjectIdentifier(reader),
                ReadUshort(reader));
        }

        private static ObjectStateApiEvent ReadObjectStateApiEvent(BinaryReader reader)
        {
            // Identifier, then the state byte.
            return new ObjectStateApiEvent(
                ReadApiObjectIdentifier(reader),
                ReadByte(reader));
        }

        private static CallbackApiEvent ReadCallbackApiEvent(BinaryReader reader)
        {
            // Identifier, then the tagged callback string.
            return new CallbackApiEvent(
                ReadApiObjectIdentifier(reader),
                ReadTypedString(reader));
        }

        private static CollectionApiEvent ReadCollectionApiEvent(BinaryReader reader)
        {
            // Arguments follow the stream order: identifier, action byte, new items, old items,
            // new index, old index.
            return new CollectionApiEvent(
                ReadApiObjectIdentifier(reader),
                (NotifyCollectionChangedActionEnum)ReadByte(reader),
                (IReadOnlyList<ApiObjectData>)ReadTypedArrayOfApiObjectData(reader),
                (IReadOnlyList<ApiObjectData>)ReadTypedArrayOfApiObjectData(reader),
                ReadInt(reader),
                ReadInt(reader));
        }

        private static object ReadTypedArrayOfApiObjectData(BinaryReader reader)
        {
            // Returns object, so callers cast the result to the list type.
            return ReadNull(reader) ? null : ReadArrayOfApiObjectData(reader);
        }

        private static IReadOnlyList<ApiObjectData> ReadArrayOfApiObjectData(BinaryReader reader)
        {
            // Each item starts with a Null or an ApiObjectData marker, which
            // ReadTypedApiObjectData consumes.
            return ReadArrayOf(reader, ReadTypedApiObjectData);
        }

        private static IReadOnlyList<ApiEvent> ReadArrayOfApiEvent(BinaryReader reader)
        {
            // A None event, written as a Null marker, comes back as a null element.
            return ReadArrayOf(reader, ReadTypedApiEvent);
        }

        private static IReadOnlyList<SessionDefinition> ReadArrayOfSessionDefinition(BinaryReader reader)
        {
            // Each item is either a Null marker or a SessionDefinition marker with its fields.
            return ReadArrayOf(reader, ReadTypedSessionDefinition);
        }

        private static IReadOnlyList<UserFromSqlData> ReadArrayOfUserFromSqlData(BinaryReader reader)
        {
            return ReadArrayOf(reader, ReadTypedUserFromSqlData);
        }

        private static IReadOnlyList<UserAccount> ReadArrayOfUserAccounts(BinaryReader reader)
        {
            // The items are read as a plain object array; OfType drops nulls and anything not a
            // UserAccount, so the list can be shorter than the written count.
            return ReadArrayOfObject(reader).OfType<UserAccount>().ToList();
        }

        private static UserFromSqlData ReadTypedUserFromSqlData(BinaryReader reader)
        {
            // ReadNull here consumes the String marker of Name; see ReadUserFromSqlData.
            return (UserFromSqlData)(ReadNull(reader) ? null : ReadUserFromSqlData(reader));
        }

        private static SessionDefinition ReadTypedSessionDefinition(BinaryReader reader)
        {
            // ReadNull consumes the SessionDefinition marker, and ReadSessionDefinition reads the
            // fields after it.
            return (SessionDefinition)(ReadNull(reader) ? null : ReadSessionDefinition(reader));
        }

        private static object ReadTypedArrayOfApiEvent(BinaryReader reader)
        {
            return ReadNull(reader) ? null : ReadArrayOfApiEvent(reader);
        }

        private static ApiEvent ReadTypedApiEvent(BinaryReader reader)
        {
            // Only Null and the five event markers are accepted; Null yields a null event and any
            // other marker throws.
            switch (ReadDataType(reader))
            {
                case ApiDataType.Null:
                    return null;

                case ApiDataType.CallbackApiEvent:
                    return ReadCallbackApiEvent(reader);

                case ApiDataType.CollectionApiEvent:
                    return ReadCollectionApiEvent(reader);

                case ApiDataType.ObjectStateApiEvent:
                    return ReadObjectStateApiEvent(reader);

                case ApiDataType.PropertyApiEvent:
                    return ReadPropertyApiEvent(reader);

                case ApiDataType.AsyncOperationApiEvent:
                    return ReadAsyncOperationApiEvent(reader);

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static object ReadSessionDefinition(BinaryReader reader)
        {
            // Object initializers run in textual order, so the fields are read in the order
            // WriteSessionDefinition wrote them. The strings are tagged, and the configuration
            // cast works because the byte-array reader returns a byte[].
            return new SessionDefinition
            {
                Connection = ConnectionDto.Read((string)ReadObject(reader)),
                StorageId = ReadGuid(reader),
                DisplayName = (string)ReadObject(reader),
                ServiceName = (string)ReadObject(reader),
                CustomConfiguration = (byte[])ReadObject(reader),
            };
        }

        private static IReadOnlyList<ApiObjectAttribute> ReadArrayOfApiObjectAttribute(BinaryReader reader)
        {
            // Same reading as ReadArrayOfApiObjectDataAttribute; this one is called from
            // ReadObject for a standalone attribute array.
            return ReadArrayOf(reader, ReadApiObjectDataAttribute);
        }

        private static IReadOnlyList<ApiObjectIdentifier> ReadArrayOfApiObjectIdentifier(BinaryReader reader)
        {
            // Each identifier is two 7-bit ints, with no per-item markers.
            return ReadArrayOf(reader, ReadApiObjectIdentifier);
        }

        private static OpticValueData ReadOpticValueData(BinaryReader reader)
        {
            // The six doubles are read in the same order as WriteOpticValueData.
            return new OpticValueData()
            {
                Ambient = ReadDouble(reader),
                Diffuse = ReadDouble(reader),
                Emission = ReadDouble(reader),
                Shininess = ReadDouble(reader),
                Specularity = ReadDouble(reader),
                Transparency = ReadDouble(reader),
            };
        }

        private static EnumItemData ReadEnumItemData(BinaryReader reader)
        {
            // Only the value string is read, through ReadObject, so it may be null.
            return new EnumItemData()
            {
                Value = (string)ReadObject(reader),
            };
        }

        private static EnumBoolItemData ReadEnumBoolItemData(BinaryReader reader)
        {
            // Value first, then the tagged description; the following enum item readers use the
            // same order.
            return new EnumBoolItemData()
            {
                Value = ReadBool(reader),
                Description = (string)ReadObject(reader),
            };
        }

        private static EnumDoubleItemData ReadEnumDoubleItemData(BinaryReader reader)
        {
            return new EnumDoubleItemData()
            {
                Value = ReadDouble(reader),
                Description = (string)ReadObject(reader),
            };
        }

        private static EnumIntItemData ReadEnumIntItemData(BinaryReader reader)
        {
            return new EnumIntItemData()
            {
                Value = ReadInt(reader),
                Description = (string)ReadObject(reader),
            };
        }

        private static EnumStringItemData ReadEnumStringItemData(BinaryReader reader)
        {
            return new EnumStringItemData()
            {
                Value = (string)ReadObject(reader),
                Description = (string)ReadObject(reader),
            };
        }

        private static DateTimeValueData ReadDateTimeValueData(BinaryReader reader)
        {
            // The date first, then the UseTime flag.
            return new DateTimeValueData()
            {
                Value = ReadDateTime(reader),
                UseTime = ReadBool(reader),
            };
        }

        private static DoubleValueData ReadDoubleValueData(BinaryReader reader)
        {
            var mode = ReadByte(reader);
            // An unknown mode throws before any object is created.
            var doublePropertyMode = (DoublePropertyMode)mode;
            DoubleValueData doubleValueData;

            switch (doublePropertyMode)
            {
                case DoublePropertyMode.Simple:
                    // Mode keeps the raw byte as read.
                    doubleValueData = new DoubleValueData()
                    {
                        Mode = mode,
                        Value = ReadDouble(reader),
                    };
                    break;

                case DoublePropertyMode.Range:
                    doubleValueData = new DoubleValueData()
                    {
                        Mode = mode,
                        MinValue = ReadDouble(reader),
                        MaxValue = ReadDouble(reader),
                    };
                    break;

                case DoublePropertyMode.Tolerance:
                case DoublePropertyMode.NumberInRange:
                    doubleValueData = new DoubleValueData()
                    {
                        Mode = mode,
                        Value = ReadDouble(reader),
                        MinValue = ReadDouble(reader),
                        MaxValue = ReadDouble(reader),
                    };
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The unit identifier follows the doubles in every mode.
            doubleValueData.MeasureUnitGuid = ReadApiObjectIdentifier(reader);

            return doubleValueData;
        }

        private static object ReadClientConnectionInfo(BinaryReader reader)
        {
            // The initializer reads in stream order: UserName, MachineName, ProcessId,
            // ProcessName.
            return new ClientConnectionInfo
            {
                UserName = (string)ReadObject(reader),
                MachineName = (string)ReadObject(reader),
                ProcessId = ReadInt(reader),
                ProcessName = (string)ReadObject(reader),  
            };
        }

        private static UserAccount ReadUserAccount(BinaryReader reader)
        {
            // Called after the UserAccount marker; the initializer reads the fields in the
            // writer's order.
            var userAccount = new UserAccount
            {
                RoleId = ReadGuid(reader),
                RoleName = (string)ReadObject(reader),
                IntegratedSecurity = ReadBool(reader),
                PasswordData = (string)ReadObject(reader),
                UserName = (string)ReadObject(reader)
            };

            // If the next byte is not the PasswordHash marker, PasswordHash stays unset and that
            // byte is still consumed.
            if (ReadDataType(reader) == ApiDataType.PasswordHash)
            {
                userAccount.PasswordHash = ReadPasswordHash(reader);
            }

            return userAccount;
        }

        private static PasswordHash ReadPasswordHash(BinaryReader reader)
        {
            // Each of the two arrays is either an ArrayOfByte or a Null marker.
            var dataType = ReadDataType(reader);
            byte[] hash = null;

            // Any other marker, such as Null, leaves the hash null.
            if (dataType == ApiDataType.ArrayOfByte)
            {
                hash = (byte[])ReadArrayOfByte(reader);
            }

            dataType = ReadDataType(reader);
            byte[] salt = null;

            if (dataType == ApiDataType.ArrayOfByte)
            {
                salt = (byte[])ReadArrayOfByte(reader);
            }

            // The iteration count comes before the algorithm code, both as 7-bit ints.
            var iterationsCount = ReadInt(reader);
            var hashAlgorithmCodeType = ReadInt(reader);

            // The constructor takes salt, algorithm and iteration count; Hash is assigned
            // afterwards.
            return new PasswordHash(
                salt,
                (PasswordHashAlgorithmType)hashAlgorithmCodeType,
                iterationsCount)
            {
                Hash = hash
            };
        }

        private static IReadOnlyList<string> ReadArrayOfString(BinaryReader reader)
        {
            // Each string is read with ReadTypedString, so null entries survive.
            return ReadArrayOf(reader, ReadTypedString);
        }

        private static IReadOnlyList<double> ReadArrayOfDouble(BinaryReader reader)
        {
            // Raw eight-byte doubles, matching WriteArrayOfDouble.
            return ReadArrayOf(reader, ReadDouble);
        }

        private static IReadOnlyList<byte> ReadArrayOfByte(BinaryReader reader)
        {
            // Takes the bulk byte path of ReadArrayOf, so the result is a byte[].
            return ReadArrayOf(reader, ReadByte);
        }

        private static IReadOnlyList<Guid> ReadArrayOfGuid(BinaryReader reader)
        {
            return ReadArrayOf(reader, ReadGuid);
        }

        private static IReadOnlyList<int> ReadArrayOfInt(BinaryReader reader)
        {
            return ReadArrayOf(reader, ReadInt);
        }

        private static IReadOnlyList<object> ReadApiObjectDataParameters(BinaryReader reader)
        {
            // Parameters are an ordinary object array, read after its ArrayOfObject marker.
            return ReadArrayOfObject(reader);
        }

        private static Guid ReadGuid(BinaryReader reader)
        {
            // Reads the 16 bytes written by WriteGuid; if the stream ends early, fewer bytes come
            // back and the Guid constructor throws ArgumentException.
            return new Guid(reader.ReadBytes(16));
        }

        private static ushort ReadUshort(BinaryReader reader)
        {
            return reader.ReadUInt16();
        }

        private static byte ReadByte(BinaryReader reader)
        {
            return reader.ReadByte();
        }
        #endregion
    }
}
