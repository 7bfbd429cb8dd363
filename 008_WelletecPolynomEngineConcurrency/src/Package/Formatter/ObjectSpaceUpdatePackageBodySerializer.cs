/*
 * Converts an object space update package body to and from bytes. The layout is the version string
 * followed by the core object, access control and sequence sections, in that order. Deserialize
 * reads in exactly that order into the existing section objects of a new body, so both methods
 * must change together.
 */
using System.IO;
using System.Text;

namespace Welletec.Polynom.Engine.Concurrency.Package.Formatter
{
    public class ObjectSpaceUpdatePackageBodySerializer
    {
        public static byte[] Serialize(ObjectSpaceUpdatePackageBody body)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream, Encoding.UTF8, false))
                {
                    // The version comes first because Deserialize reads it before any section.
                    writer.Write(body.Version);
                    CoreObjectUpdatePackageBodySerializer.Serialize(writer, body.CoreObjectBody);
                    AccessControlUpdatePackageBodySerializer.Serialize(writer, body.AccessControlBody);
                    SequenceUpdatePackageBodySerializer.Serialize(writer, body.SequenceBody);
                    return stream.ToArray();
                }
            }
        }

        public static ObjectSpaceUpdatePackageBody Deserialize(byte[] bytes)
        {
            var body = new ObjectSpaceUpdatePackageBody();

            using (var stream = new MemoryStream(bytes))
            {
                using (var reader = new BinaryReader(stream, Encoding.UTF8, false))
                {
                    body.Version = reader.ReadString();
                    // The section deserializers receive the body's own section objects and fill
                    // them in place instead of returning new ones.
                    CoreObjectUpdatePackageBodySerializer.Deserialize(reader, body.CoreObjectBody);
                    AccessControlUpdatePackageBodySerializer.Deserialize(reader, body.AccessControlBody);
                    SequenceUpdatePackageBodySerializer.Deserialize(reader, body.SequenceBody);
                    return body;
                }
            }
        }
    }
}
