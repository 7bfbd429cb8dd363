/*
 * Extension methods that write and read the sequence section of an update package. The layout is a
 * version string followed by the created, deleted and changed maps. Each map is an Int32 count
 * followed by that many pairs of a Guid, as a 32-hex-digit string, and a UInt64 value. The map
 * order in Serialize and Deserialize must match.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Welletec.Polynom.Engine.Concurrency.Package.Formatter
{
    public static class SequenceUpdatePackageBodySerializer
    {
        public static void Serialize(this BinaryWriter writer, SequenceUpdatePackageBody body)
        {
            writer.Write(body.Version);

            // These calls resolve to the dictionary overload of Write below, since BinaryWriter
            // has no built-in overload for a dictionary.
            writer.Write(body.CreatedSequences);
            writer.Write(body.DeletedSequences);
            writer.Write(body.ChangedSequences);
        }

        public static void Write(this BinaryWriter writer, Dictionary<Guid, ulong> sequences)
        {
            // The count is written first so that ReadSequences knows how many pairs follow; an
            // empty map writes only 0.
            writer.Write(sequences.Count);
            foreach (var pair in sequences)
            {
                // The "N" format gives 32 hex digits without hyphens, which ReadGuid parses back
                // with Guid.Parse.
                writer.Write(pair.Key.ToString("N"));
                writer.Write(pair.Value);
            }
        }

        public static void Deserialize(this BinaryReader reader, SequenceUpdatePackageBody body)
        {
            body.Version = reader.ReadString();

            body.CreatedSequences = ReadSequences(reader);
            body.DeletedSequences = ReadSequences(reader);
            body.ChangedSequences = ReadSequences(reader);
        }

        public static Dictionary<Guid, ulong> ReadSequences(this BinaryReader reader)
        {
            // A negative count makes the loop read nothing and yields an empty map.
            var count = reader.ReadInt32();
            var sequences = new Dictionary<Guid, ulong>();
            for (var i = 0; i < count; i++)
            {
                // The key is read before the value, matching the writer; Dictionary.Add throws if
                // the same Guid occurs twice.
                sequences.Add(UpdatePackageBodySerializer.ReadGuid(reader), reader.ReadUInt64());
            }

            return sequences;
        }
    }
}
