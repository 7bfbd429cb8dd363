namespace Welletec.Polynom.Api.DataContract
{
    public static partial class ApiDataSerializer
    {
        /// <summary>Сериализует данные в массив байтов.</summary>
        public static byte[] Serialize(object data)
        {
            using var stream = new MemoryStream();
            Write(data, stream);
            return stream.ToArray();
        }

        /// <summary>Десериализует массив байтов.</summary>
        public static object Deserialize(byte[] bytes)
        {
            using var stream = new MemoryStream(bytes);
            return Read(stream);
        }
    }
}
