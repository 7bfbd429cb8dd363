/*
 * Provides static helpers for two separate jobs: clearing an object's event handlers by
 * reflection, and turning a 22-character text identifier into a Guid. ClearEventInvocations finds
 * the backing field through GetEventField, which climbs the type hierarchy, and nulls that field
 * on the given object. StringIdToGuid maps each character to a 6-bit value with DecodeInt, packs
 * the values into four 32-bit integers and builds the Guid from their 16 bytes.
 */
using System.Linq;
using System.Reflection;
using System.Text;

namespace Welletec.Reports.Environment
{
    internal static class Globals
    {
        public static readonly Guid VerticalProfileId = new Guid("2199e8d6-5567-48e8-ac22-a70830571240");

        public static void ClearEventInvocations(this object obj, string eventName)
        {
            var eventField = GetEventField(obj.GetType(), eventName);
            // If no type in the hierarchy has a matching field, the call does nothing and raises
            // no error.
            if (eventField == null)
                return;

            eventField.SetValue(obj, null);
        }

        // Функция получения FieldInfo для события объекта
        private static FieldInfo? GetEventField(this Type type, string eventName)
        {
            FieldInfo? field = null;
            // Each type is searched in turn because GetField with these flags skips private fields
            // declared on base types; the loop returns null once BaseType runs past object.
            while (type != null)
            {
                field = type.GetField(eventName, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic);
                // A same-named field counts only if it holds a delegate; && binds tighter than ||,
                // so each half tests for null before reading FieldType.
                if (field is not null && field.FieldType == typeof(MulticastDelegate) || field is not null && field.FieldType.IsSubclassOf(typeof(MulticastDelegate)))
                    break;

                // The fallback is a field named EVENT_ plus the upper-cased event name, for
                // example Click gives EVENT_CLICK, and any field type is accepted.
                field = type.GetField("EVENT_" + eventName.ToUpper(), BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic);
                if (field is not null)
                    break;

                type = type.BaseType!;
            }
            return field;
        }

        public static int DecodeInt(int incoming)
        {
            // The '.' and '_' tests must run first, because the range tests below would misread
            // both characters. Results span 0..63: for example 'c' gives 2, 'C' gives 28 and '7'
            // gives 55.
            if (incoming == '.')
                return 63;
            if (incoming == '_')
                return 62;
            if (incoming >= 'a')
                return (incoming - 'a');
            if (incoming >= 'A')
                return (incoming - 'A') + 26;
            // 0-9
            return (incoming - '0') + 52;
        }

        public static Guid StringIdToGuid(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException("Значение не может быть null или пустой строкой.", nameof(id));
            if (id.Length != 22)
                throw new ArgumentException("Значение должно быть 22 символа длиной.", nameof(id));

            // Twenty-two characters of 6 bits give 132 bits, but only 128 are kept, so the top 4
            // bits of character 21 are dropped.
            byte[] incomingBytes = Encoding.ASCII.GetBytes(id);

            // Five characters fill the top 30 bits of each 32-bit part: the fifth is shifted left by
            // 2, leaving the final 2 bits to characters 20 and 21.
            int value1 = (DecodeInt(incomingBytes[0]) << 26) | (DecodeInt(incomingBytes[1]) << 20) | (DecodeInt(incomingBytes[2]) << 14) | (DecodeInt(incomingBytes[3]) << 8) | (DecodeInt(incomingBytes[4]) << 2);
            int value2 = (DecodeInt(incomingBytes[5]) << 26) | (DecodeInt(incomingBytes[6]) << 20) | (DecodeInt(incomingBytes[7]) << 14) | (DecodeInt(incomingBytes[8]) << 8) | (DecodeInt(incomingBytes[9]) << 2);
            int value3 = (DecodeInt(incomingBytes[10]) << 26) | (DecodeInt(incomingBytes[11]) << 20) | (DecodeInt(incomingBytes[12]) << 14) | (DecodeInt(incomingBytes[13]) << 8) | (DecodeInt(incomingBytes[14]) << 2);
            int value4 = (DecodeInt(incomingBytes[15]) << 26) | (DecodeInt(incomingBytes[16]) << 20) | (DecodeInt(incomingBytes[17]) << 14) | (DecodeInt(incomingBytes[18]) << 8) | (DecodeInt(incomingBytes[19]) << 2);
            // Character 20 holds the final 2 bits of value1, value2 and value3, highest first; the
            // low 2 bits of character 21 fill the final bits of value4.
            value1 |= (DecodeInt(incomingBytes[20]) >> 4) & 0x3;
            value2 |= (DecodeInt(incomingBytes[20]) >> 2) & 0x3;
            value3 |= DecodeInt(incomingBytes[20]) & 0x3;
            value4 |= DecodeInt(incomingBytes[21]) & 0x3;

            // BitConverter writes each int in machine byte order, and the four ints yield the 16
            // bytes the Guid constructor needs.
            List<byte> bytes = [];
            bytes.AddRange(BitConverter.GetBytes(value1));
            bytes.AddRange(BitConverter.GetBytes(value2));
            bytes.AddRange(BitConverter.GetBytes(value3));
            bytes.AddRange(BitConverter.GetBytes(value4));

            return new Guid(bytes.ToArray());
        }
    }
}
