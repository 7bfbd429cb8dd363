/*
 * Reads and writes attributes, script functions, length-prefixed strings and tagged variant values
 * in a binary stream. Each Write method emits the layout its matching Read method consumes.
 * Strings carry a 4-byte length, and in Unicode form the length includes a two-byte zero
 * terminator. Before looping over a count read from the stream, the readers call EnsureAvailable
 * to reject counts that need more bytes than remain. Primitive reads and writes go through
 * extension methods from Welletec.Extensions.
 */
using System.Text;
using Welletec.Extensions;

namespace Welletec.Reports
{
  /// <summary>
  /// Реализует методы расширения для потоков.
  /// </summary>
  internal static class StreamExtensions
  {
    /// <summary>
    /// Реадет атрибут.
    /// </summary>
    /// <param name="stream">Поток данных.</param>
    /// <param name="version">Версия хранилища.</param>
    public static DataModels.Attribute ReadAttribute(this Stream stream, int version)
    {
      var attribute = new DataModels.Attribute();
      // Layout: name, display name, one type byte, IsSystem byte and IsReadOnly byte, then a
      // payload that depends on the type.
      attribute.Name = ReadString(stream, true);
      attribute.DisplayName = ReadString(stream, true);
      // A type value with no case reads no payload, and the attribute is returned with only its
      // header set.
      attribute.ValueType = (AttributeValueType)stream.ReadByte();
      attribute.IsSystem = (stream.ReadByte() == 1);
      attribute.IsReadOnly = (stream.ReadByte() == 1);

      switch (attribute.ValueType)
      {
        case AttributeValueType.None:
          attribute.Value = ReadString(stream, true);
          break;
        case AttributeValueType.Boolean:
          // The attribute Boolean is one byte, unlike the variant Boolean, which is a ushort.
          attribute.Value = (stream.ReadByte() == 1);
          break;
        case AttributeValueType.Integer:
          attribute.Value = stream.ReadInt32();
          attribute.MinValue = stream.ReadInt32();
          attribute.MaxValue = stream.ReadInt32();
          // The count is widened to long before multiplying so that a large count cannot overflow
          // int before the size check.
          var intCount = stream.ReadInt32();
          EnsureAvailable(stream, (long)intCount * sizeof(int));
          for (var i = 0; i < intCount; i++)
            attribute.AllowableValues.Add(stream.ReadInt32());
          break;
        case AttributeValueType.Double:
          attribute.Value = stream.ReadDouble();
          attribute.MinValue = stream.ReadDouble();
          attribute.MaxValue = stream.ReadDouble();
          var doubleCount = stream.ReadInt32();
          EnsureAvailable(stream, (long)doubleCount * sizeof(double));
          for (var i = 0; i < doubleCount; i++)
            attribute.AllowableValues.Add(stream.ReadDouble());
          break;
        case AttributeValueType.String:
          attribute.Value = ReadString(stream, true);
          // String attributes have no min and max on the stream; Write omits them and the reader
          // sets both to empty strings.
          attribute.MinValue = string.Empty;
          attribute.MaxValue = string.Empty;
          var strCount = stream.ReadInt32();
          // Each string takes at least its 4-byte length, so the count times 4 is a lower bound on
          // the bytes needed.
          EnsureAvailable(stream, (long)strCount * sizeof(int));
          for (var i = 0; i < strCount; i++)
            attribute.AllowableValues.Add(ReadString(stream, true));
          break;
        case AttributeValueType.Binary:
          var bytesLen = stream.ReadInt32();
          // A negative length is rejected outright; zero gives an empty array without reading.
          if (bytesLen < 0)
            throw new InvalidDataException();
          EnsureAvailable(stream, bytesLen);
          if (bytesLen == 0)
            attribute.Value = new byte[0];
          else
            attribute.Value = stream.ReadBytes(bytesLen);
          break;
      }

      return attribute;
    }

    /// <summary>
    /// Реадет скриптовую функцию.
    /// </summary>
    /// <param name="stream">Поток данных.</param>
    /// <param name="version">Версия хранилища.</param>
    public static DataModels.ScriptFunction ReadScriptFunction(this Stream stream, int version)
    {
      var function = new DataModels.ScriptFunction();
      // The identifier is the 16 bytes written by Guid.ToByteArray.
      function.Id = new Guid(stream.ReadBytes(16));
      function.Name = ReadString(stream, true);
      function.ReturnType = ReadString(stream, true);

      var argsCount = stream.ReadInt32();
      // Each argument is a name and type string pair, at least 8 bytes of length prefixes. A
      // negative count passes the check and the loop runs zero times.
      EnsureAvailable(stream, (long)argsCount * 2 * sizeof(int));
      for (int i = 0; i < argsCount; i++)
      {
        var pair = new Tuple<string, string>(ReadString(stream, true), ReadString(stream, true));
        function.Arguments.Add(pair);
      }

      function.Body = ReadString(stream, true);

      // Streams older than this storage version carry no IsSystem byte, so none is read and the
      // flag defaults to false.
      if (version < Globals.StorageVersion_AddIsSystemPropertyToScriptFunction)
        function.IsSystem = false;
      else
        function.IsSystem = stream.ReadByte() == 1;

      return function;
    }

    /// <summary>
    /// Читает строку.
    /// </summary>
    /// <param name="stream">Поток данных.</param>
    /// <param name="isUnicode">Признак юникодности значений.</param>
    public static string ReadString(this Stream stream, bool isUnicode)
    {
      var len = stream.ReadInt32();
      // Zero or negative length means an empty string with no payload; WriteString writes 0 for
      // both null and empty, so null comes back as empty.
      if (len <= 0)
        return string.Empty;

      EnsureAvailable(stream, len);

      if (isUnicode)
      {
        // The length includes the terminator: "ab" is stored as length 6, then 4 UTF-16 bytes,
        // then 0x0000. The reader takes 4 bytes and discards the final ushort.
        var data = stream.ReadBytes(len - 2);
        stream.ReadUInt16();
        return Encoding.Unicode.GetString(data);
      }

      // In CP1251 form the length is the exact byte count, with no terminator.
      var data1 = stream.ReadBytes(len);
      return Globals.Cp1251Encoding.GetString(data1);
    }

    /// <summary>
    /// Проверяет, что в потоке осталось не меньше указанного числа байтов.
    /// </summary>
    /// <param name="stream">Поток данных.</param>
    /// <param name="size">Требуемое число байтов.</param>
    private static void EnsureAvailable(Stream stream, long size)
    {
      // Only seekable streams can report how much remains, so a non-seekable stream skips the
      // check.
      if (stream.CanSeek && size > stream.Length - stream.Position)
        throw new InvalidDataException();
    }

    /// <summary>
    /// Считывает вариант.
    /// </summary>
    /// <param name="stream">Поток данных.</param>
    /// <param name="isUnicode">Признак юникодности значений.</param>
    public static object ReadVariant(this Stream stream, bool isUnicode = true)
    {
      // Each variant begins with a ushort type tag.
      var type = (VariantType)stream.ReadUInt16();
      switch (type)
      {
        case VariantType.Empty:
        case VariantType.Null:
          return null;
        case VariantType.Array:
        case VariantType.User:
          throw new NotImplementedException();
        case VariantType.Byte:
        case VariantType.SByte:
          // Stream.ReadByte returns an int, so the boxed result is an int, and it is -1 at end of
          // stream.
          return stream.ReadByte();
        case VariantType.Char:
        case VariantType.UShort:
          return stream.ReadUInt16();
        case VariantType.Boolean:
          // The variant Boolean is stored as a ushort, and any non-zero value counts as true.
          return stream.ReadUInt16() != 0;
        case VariantType.Short:
        case VariantType.Int:
        case VariantType.Error:
        case VariantType.UInt:
        case VariantType.Long:
        case VariantType.ULong:
          // All of these tags read a 4-byte integer.
          return stream.ReadInt32();
        case VariantType.Int64:
        case VariantType.UInt64:
          return stream.ReadInt64();
        case VariantType.Currency:
        case VariantType.Double:
          // Currency is read as 8 bytes interpreted as a double, like Double.
          return BitConverter.ToDouble(stream.ReadBytes(sizeof(double)), 0);
        case VariantType.Date:
          // Dates are stored as an OLE Automation date double.
          return DateTime.FromOADate(BitConverter.ToDouble(stream.ReadBytes(sizeof(double)), 0));
        case VariantType.String:
          return stream.ReadString(isUnicode);
        default:
          throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Считывает вариант в бинарном виде.
    /// </summary>
    /// <param name="stream">Поток данных.</param>
    /// <param name="isUnicode">Признак юникодности значений.</param>
    public static byte[] ReadVariantAsByteArray(this Stream stream, bool isUnicode)
    {
      var type = (VariantType)stream.ReadUInt16();
      switch (type)
      {
        case VariantType.Empty:
        case VariantType.Null:
          return null;

        case VariantType.Array:
        case VariantType.User:
          throw new NotImplementedException();

        case VariantType.Byte:
        case VariantType.SByte:
          return new byte[] { (byte)stream.ReadByte() };

        case VariantType.Char:
        case VariantType.UShort:
          return BitConverter.GetBytes(stream.ReadUInt16());

        case VariantType.Boolean:
          // BitConverter.GetBytes(bool) yields a single byte.
          return BitConverter.GetBytes((stream.ReadUInt16() != 0));

        case VariantType.Short:
        case VariantType.Int:
        case VariantType.Error:
        case VariantType.UInt:
        case VariantType.Long:
        case VariantType.ULong:
          return BitConverter.GetBytes(stream.ReadInt32());

        case VariantType.Int64:
        case VariantType.UInt64:
          return BitConverter.GetBytes(stream.ReadInt64());

        case VariantType.Currency:
        case VariantType.Double:
          return stream.ReadBytes(sizeof(double));

        case VariantType.Date:
          // Returns the raw 8 bytes of the OLE date double, without converting to DateTime.
          return stream.ReadBytes(sizeof(double));

        case VariantType.String:
          // The decoded string is always re-encoded as UTF-16, even when it was read as CP1251.
          return Encoding.Unicode.GetBytes(stream.ReadString(isUnicode));
        default:
          throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Преобразует поток в массив байтов.
    /// </summary>
    /// <param name="stream">Поток данных.</param>
    public static byte[] ToByteArray(this Stream stream)
    {
      // For a MemoryStream, ToArray returns the whole content whatever the Position; for other
      // streams CopyTo copies from the current position to the end.
      if (stream is MemoryStream memoryStream)
        return memoryStream.ToArray();

      using (memoryStream = new MemoryStream())
      {
        stream.CopyTo(memoryStream);
        return memoryStream.ToArray();
      }
    }

    /// <summary>
    /// Записывает скриптовую функцию.
    /// </summary>
    /// <param name="stream">Поток данных.</param>
    /// <param name="script">Скрипт.</param>
    public static void Write(this Stream stream, DataModels.ScriptFunction script)
    {
      stream.Write(script.Id.ToByteArray());
      stream.WriteString(script.Name, true);
      // A null return type is written as an empty string, so it reads back as empty rather than
      // null.
      if (script.ReturnType != null)
        stream.WriteString(script.ReturnType, true);
      else
        stream.WriteString(string.Empty, true);

      stream.Write(script.Arguments.Count);
      foreach (var tuple in script.Arguments)
      {
        stream.WriteString(tuple.Item1, true);
        stream.WriteString(tuple.Item2, true);
      }

      stream.WriteString(script.Body, true);

      // The IsSystem byte is always written, so output uses the newer layout that
      // ReadScriptFunction expects once the version reaches the IsSystem threshold.
      stream.Write((byte)(script.IsSystem ? 1 : 0));
    }

    /// <summary>
    /// Записывает атрибут.
    /// </summary>
    /// <param name="stream">Поток данных.</param>
    /// <param name="attribute">Атрибут.</param>
    public static void Write(this Stream stream, DataModels.Attribute attribute)
    {
      stream.WriteString(attribute.Name, true);
      stream.WriteString(attribute.DisplayName, true);
      stream.Write((byte)attribute.ValueType);
      stream.Write((byte)(attribute.IsSystem ? 1 : 0));
      stream.Write((byte)(attribute.IsReadOnly ? 1 : 0));

      switch (attribute.ValueType)
      {
        case AttributeValueType.None:
          // A value that is not a string is written as an empty string.
          var value = attribute.Value as string ?? string.Empty;
          stream.WriteString(value, true);
          break;
        case AttributeValueType.Boolean:
          stream.Write((byte)((bool)(attribute.Value ?? false) ? 1 : 0));
          break;
        case AttributeValueType.Integer:
          stream.Write((int)(attribute.Value ?? 0));
          // Min and max are unboxed directly, so they must be boxed ints here (doubles in the
          // Double case).
          stream.Write((int)attribute.MinValue);
          stream.Write((int)attribute.MaxValue);
          stream.Write(attribute.AllowableValues.Count);
          foreach (var item in attribute.AllowableValues)
            stream.Write((int)item);
          break;
        case AttributeValueType.Double:
          stream.Write((double)(attribute.Value ?? 0.0));
          stream.Write((double)attribute.MinValue);
          stream.Write((double)attribute.MaxValue);
          stream.Write(attribute.AllowableValues.Count);
          foreach (var item in attribute.AllowableValues)
            stream.Write((double)item);
          break;
        case AttributeValueType.String:
          // Unlike the numeric cases, no min and max are written, matching the reader.
          stream.WriteString((string)attribute.Value ?? string.Empty, true);
          stream.Write(attribute.AllowableValues.Count);
          foreach (var item in attribute.AllowableValues)
            stream.WriteString((string)item, true);
          break;
        case AttributeValueType.Binary:
          var bytes = attribute.Value as byte[] ?? Array.Empty<byte>();
          if (bytes.Length == 0)
          {
            // An empty or non-byte-array value writes a zero length and no bytes; ReadAttribute
            // turns that into an empty array.
            stream.Write(0);
            return;
          }

          stream.Write(bytes.Length);
          stream.Write(bytes);

          break;
      }
    }

    /// <summary>
    /// Записывает строку.
    /// </summary>
    /// <param name="stream">Поток данных.</param>
    /// <param name="str">Строка.</param>
    /// <param name="isUnicode">Признак юникодности значений.</param>
    public static void WriteString(this Stream stream, string str, bool isUnicode = true)
    {
      // Null and empty strings are both written as a bare zero length.
      if (string.IsNullOrEmpty(str))
      {
        stream.Write(0);
        return;
      }

      if (isUnicode)
      {
        var data = Encoding.Unicode.GetBytes(str);
        // The written length counts the two-byte terminator that follows the data.
        stream.Write(data.Length + 2);
        stream.Write(data);
        stream.Write((ushort)0);
        return;
      }

      var data1 = Globals.Cp1251Encoding.GetBytes(str);
      stream.Write(data1.Length);
      stream.Write(data1);
    }

    /// <summary>
    /// Записывает вариант.
    /// </summary>
    /// <param name="stream">Поток данных.</param>
    /// <param name="data">Данные для записи.</param>
    /// <param name="isUnicode">Признак юникодности значений.</param>
    public static void WriteVariant(this Stream stream, object data, bool isUnicode)
    {
      if (data == null)
      {
        stream.Write((ushort)VariantType.Empty);
        return;
      }

      // Matches exact boxed types only; any other type, such as float, short or decimal, reaches
      // NotSupportedException.
      if (data is byte)
      {
        stream.Write((ushort)VariantType.Byte);
        stream.Write((byte)data);
      }
      else if (data is ushort)
      {
        stream.Write((ushort)VariantType.UShort);
        stream.Write((ushort)data);
      }
      else if (data is bool)
      {
        stream.Write((ushort)VariantType.Boolean);
        stream.Write((bool)data ? (ushort)1 : (ushort)0);
      }
      else if (data is int)
      {
        stream.Write((ushort)VariantType.Int);
        stream.Write((int)data);
      }
      else if (data is long)
      {
        stream.Write((ushort)VariantType.Int64);
        stream.Write((long)data);
      }
      else if (data is double)
      {
        stream.Write((ushort)VariantType.Double);
        stream.Write(BitConverter.GetBytes((double)data));
      }
      else if (data is string)
      {
        stream.Write((ushort)VariantType.String);
        stream.WriteString((string)data, isUnicode);
      }
      else if (data is DateTime)
      {
        stream.Write((ushort)VariantType.Date);
        // Dates go through ToOADate, the reverse of the DateTime.FromOADate call in ReadVariant.
        stream.Write(BitConverter.GetBytes(((DateTime)data).ToOADate()));
      }
      else
      {
        throw new NotSupportedException();
      }
    }
  }
}
