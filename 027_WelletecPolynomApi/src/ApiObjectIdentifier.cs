using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Идентификатор объекта.
    /// </summary>
    public readonly struct ApiObjectIdentifier : IEquatable<ApiObjectIdentifier>
    {
        /// <summary>
        /// Тип объекта.
        /// </summary>
        public readonly ObjectType ObjectType;

        /// <summary>
        /// Идентификатор объекта.
        /// </summary>
        public readonly int ObjectId;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="objectType">Тип объекта.</param>
        /// <param name="objectId">Идентификатор типа объекта.</param>
        public ApiObjectIdentifier(ObjectType objectType, int objectId)
        {
            // An object id of 0 always gets type 0, so every zero id equals Empty whatever type
            // was passed.
            ObjectType = objectId == 0 ? 0 : objectType;
            ObjectId = objectId;
        }
        
        /// <summary>
        /// Конструктор массива байт.
        /// </summary>
        /// <param name="bytes">Массив байт.</param>
        public ApiObjectIdentifier(byte[] bytes)
        {
            // Reads two 4-byte integers in machine byte order, so at least 8 bytes are needed;
            // bytes written by ToByteArray on a machine of the same order read back unchanged.
            // This path does not reset the type when the id is 0.
            ObjectType = (ObjectType) BitConverter.ToInt32(bytes, 0);
            ObjectId = BitConverter.ToInt32(bytes, 4);
        }

        /// <summary>
        /// Признак пустного идентификатора объекта.
        /// </summary>
        public bool IsEmpty => ObjectId == 0;

        /// <summary>
        /// Пустой идентификатор объекта.
        /// </summary>
        public static ApiObjectIdentifier Empty => new ApiObjectIdentifier(0, 0);

        /// <summary>
        /// Сравнивает с другим идентификатором объекта.
        /// </summary>
        /// <param name="other">Идентификатор объекта.</param>
        /// <returns>Результат сравнения.</returns>
        public bool Equals(ApiObjectIdentifier other)
        {
            return ObjectType == other.ObjectType && ObjectId == other.ObjectId;
        }

        /// <summary>
        /// Получить хеш-код.
        /// </summary>
        /// <returns>Хеш-код.</returns>
        public override int GetHashCode()
        {
            // Example: id 5 with type 2 gives 13*5 + 2 = 67.
            return 13*ObjectId.GetHashCode() + ObjectType.GetHashCode();
        }

        /// <summary>
        /// Приводит идентификатор к строковому представлению.
        /// </summary>
        public override string ToString()
        {
            // Example: type named New with value 3 and id 7 gives "New:3:7"; parsing reads only
            // the last two parts.
            return ObjectType + ":" + (int) ObjectType + ":" + ObjectId;
        }

        /// <summary>
        /// Преобразование строкового представления в идентификатор.
        /// </summary>
        public static bool TryParse(string id, out ApiObjectIdentifier identifier)
        {
            // Every failed parse leaves the output as Empty.
            identifier = Empty;
            if (string.IsNullOrEmpty(id))
                return false;
            var strings = id.Split(':');
            // Needs exactly three parts, so a name containing ':' is rejected.
            if (strings.Length != 3)
                return false;
            // The first part, the type name, is never checked; only the numeric type and id count.
            if (!int.TryParse(strings[1], out var typeId) || !int.TryParse(strings[2], out var objectId))
                return false;
            // The numeric type is cast without checking that it is a defined ObjectType.
            identifier = new ApiObjectIdentifier((ObjectType) typeId, objectId);
            return true;
        }

        /// <summary>
        /// Преобразование строкового представления в идентификатор.
        /// </summary>
        public static ApiObjectIdentifier Parse(string id)
        {
            // Failure is not reported; an unreadable string gives Empty.
            TryParse(id, out ApiObjectIdentifier identifier);
            return identifier;
        }

        /// <summary>
        /// Приведение к массиву байт.
        /// </summary>
        public byte[] ToByteArray()
        {
            // Layout: bytes 0–3 hold the type, bytes 4–7 hold the id, in machine byte order, which
            // is what the byte-array constructor reads.
            var buf = new byte[8];
            BitConverter.GetBytes((int) ObjectType).CopyTo(buf, 0);
            BitConverter.GetBytes(ObjectId).CopyTo(buf, 4);
            return buf;
        }

        /// <summary>
        /// Выполняет создание идентификатора объекта.
        /// </summary>
        /// <param name="objectId">Идентификатор объекта.</param>
        /// <param name="typeId">Тип объекта.</param>
        /// <returns>Идентификатор объекта.</returns>
        public static ApiObjectIdentifier Create(int objectId, int typeId)
        {
            // Only values defined in ObjectType are accepted, unlike TryParse and the other Create
            // overload.
            if (!Enum.IsDefined(typeof (ObjectType), typeId))
            {
                throw new IndexOutOfRangeException(nameof(typeId));
            }
            return new ApiObjectIdentifier((ObjectType) typeId, objectId);
        }

        /// <summary>
        /// No check: any ObjectType value, defined or not, passes through.
        /// </summary>
        public static ApiObjectIdentifier Create(int objectId, ObjectType typeId)
        {
            return new ApiObjectIdentifier(typeId, objectId);
        }

        /// <summary>
        /// Создать идентификатор нового объекта.
        /// </summary>
        /// <returns>Новый идентификатор объекта.</returns>
        public static ApiObjectIdentifier NewIdentifier()
        {
            // The shared random source gives 1 to int.MaxValue - 1, so the id is never 0 (Empty).
            return new ApiObjectIdentifier(ObjectType.None, Random.Shared.Next(1, int.MaxValue));
        }
    }
}
