using System.Text;

namespace Welletec.Extensions
{
    /// <summary>
    /// Чтение и запись значений в двоичном виде (little-endian, как <see cref="BinaryWriter"/>).
    /// Строка: Int32 длина в байтах (-1 для null), затем байты UTF-16.
    /// </summary>
    public static class StreamExtensions
    {
        public static void Write(this Stream stream, byte value) => stream.WriteByte(value);
        public static void Write(this Stream stream, bool value) => stream.WriteByte(value ? (byte)1 : (byte)0);
        public static void Write(this Stream stream, short value) => stream.Write(BitConverter.GetBytes(value));
        public static void Write(this Stream stream, ushort value) => stream.Write(BitConverter.GetBytes(value));
        public static void Write(this Stream stream, int value) => stream.Write(BitConverter.GetBytes(value));
        public static void Write(this Stream stream, uint value) => stream.Write(BitConverter.GetBytes(value));
        public static void Write(this Stream stream, long value) => stream.Write(BitConverter.GetBytes(value));
        public static void Write(this Stream stream, float value) => stream.Write(BitConverter.GetBytes(value));
        public static void Write(this Stream stream, double value) => stream.Write(BitConverter.GetBytes(value));

        public static void Write(this Stream stream, decimal value)
        {
            foreach (var part in decimal.GetBits(value))
            {
                stream.Write(part);
            }
        }

        public static void Write(this Stream stream, string value)
        {
            if (value == null)
            {
                stream.Write(-1);
                return;
            }

            var data = Encoding.Unicode.GetBytes(value);
            stream.Write(data.Length);
            stream.Write(data);
        }

        /// <summary>
        /// Читает ровно count байт.
        /// </summary>
        /// <exception cref="EndOfStreamException">Поток закончился раньше.</exception>
        public static byte[] ReadBytes(this Stream stream, int count)
        {
            var data = new byte[count];
            stream.ReadExactly(data, 0, count);
            return data;
        }

        public static bool ReadBoolean(this Stream stream) => stream.ReadBytes(1)[0] != 0;
        public static short ReadInt16(this Stream stream) => BitConverter.ToInt16(stream.ReadBytes(2), 0);
        public static ushort ReadUInt16(this Stream stream) => BitConverter.ToUInt16(stream.ReadBytes(2), 0);
        public static int ReadInt32(this Stream stream) => BitConverter.ToInt32(stream.ReadBytes(4), 0);
        public static uint ReadUInt32(this Stream stream) => BitConverter.ToUInt32(stream.ReadBytes(4), 0);
        public static long ReadInt64(this Stream stream) => BitConverter.ToInt64(stream.ReadBytes(8), 0);
        public static float ReadSingle(this Stream stream) => BitConverter.ToSingle(stream.ReadBytes(4), 0);
        public static double ReadDouble(this Stream stream) => BitConverter.ToDouble(stream.ReadBytes(8), 0);

        public static decimal ReadDecimal(this Stream stream)
        {
            return new decimal(new[] { stream.ReadInt32(), stream.ReadInt32(), stream.ReadInt32(), stream.ReadInt32() });
        }

        public static string ReadString(this Stream stream)
        {
            var length = stream.ReadInt32();
            return length < 0 ? null : Encoding.Unicode.GetString(stream.ReadBytes(length));
        }
    }
}
