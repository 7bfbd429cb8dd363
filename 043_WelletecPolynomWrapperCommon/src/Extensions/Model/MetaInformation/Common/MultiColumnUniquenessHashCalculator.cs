/*
 * Turns an ordered sequence of objects into a pair of hashes, a 32-bit value from
 * Fnv1A.ComputeHash32 and a Guid from FastMd5.CalculateToGuid, both computed over the same bytes;
 * MultiColumnUniquenessHash treats two results as equal only when both parts match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    public struct MultiColumnUniquenessHash(int hash, Guid bigHash) : IEquatable<MultiColumnUniquenessHash>
    {
        public int Hash { get; } = hash;
        public Guid BigHash { get; } = bigHash;

        public bool Equals(MultiColumnUniquenessHash other)
        {
            return Hash == other.Hash && BigHash == other.BigHash;
        }
    }

    public static class MultiColumnUniquenessHashCalculator
    {
        public static MultiColumnUniquenessHash GetMultiColumnsUniquenessHash(IEnumerable<object> objects)
        {
            var allBytes = ObjectsToBytes(objects);
            var hash32 = Fnv1A.ComputeHash32(allBytes);
            var bigHash = FastMd5.CalculateToGuid(allBytes);
            return new MultiColumnUniquenessHash(hash32, bigHash);
        }

        private static byte[] ObjectsToBytes(IEnumerable<object> objects)
        {
            using var bytesStream = new MemoryStream();
            // leaveOpen keeps the stream usable after the writer is disposed, and disposing the
            // writer flushes everything before ToArray reads it.
            using (var writer = new BinaryWriter(bytesStream, Encoding.UTF8, leaveOpen: true))
            {
                foreach (var obj in objects)
                {
                    byte[] bytes;
                    string str;
                    // Identifiers go in as raw bytes with no length prefix, strings through
                    // BinaryWriter.Write(string) with a length prefix, and any other object, null
                    // included, adds nothing; reordering the inputs changes the bytes being
                    // hashed.
                    if (obj is CoreObjectIdentifier id)
                    {
                        bytes = id.ToByteArray();
                        writer.Write(bytes);
                        continue;
                    }
                    str = obj as string;
                    if (str == null) continue;
                    writer.Write(str);
                }
            }

            return bytesStream.ToArray();
        }
    }
}
