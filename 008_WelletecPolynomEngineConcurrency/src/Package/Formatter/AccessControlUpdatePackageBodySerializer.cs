/*
 * Converts an access-control update package body to and from a binary stream, using matching pairs
 * of BinaryWriter and BinaryReader extension methods. Serialize writes a version string and then
 * six rights collections, and Deserialize reads them back in the same order into the body's
 * existing dictionaries. Each dictionary level is written as an int32 entry count followed by
 * key/value pairs. Each value is passed to the overload for the next level down, until a single
 * right or link-right record is reached. Identifier and Guid keys go through
 * UpdatePackageBodySerializer, so both sides depend on its encoding. The stream carries no field
 * tags, so any change to a Write method needs the same change in its Read method.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using System;
using System.Collections.Generic;
using System.IO;

namespace Welletec.Polynom.Engine.Concurrency.Package.Formatter
{
    public static class AccessControlUpdatePackageBodySerializer
    {
        //---СЕрИАлИЗАцИя---

        public static void Write(this BinaryWriter writer, RightChangeData right)
        {
            // ReadRight takes this value back with ReadByte, so it must be written as exactly one
            // byte, or every field after it is read out of place.
            writer.Write(right.Right.Value);
            // The change type is written as the int32 value of its enum, to match ReadInt32 in
            // ReadRight. For example, one entry in the int-keyed dictionary costs 4 bytes of
            // count, 4 of key, 1 of right and 4 of type, 13 bytes in all.
            writer.Write((int)right.Type);
        }

        public static void Write(this BinaryWriter writer, Dictionary<int, RightChangeData> collection)
        {
            // The count comes first so the reader knows how many pairs to take. An empty
            // dictionary writes only an int32 zero, and the matching read loop then runs no times.
            writer.Write(collection.Count);
            foreach (var pair in collection)
            {
                writer.Write(pair.Key);
                // The compiler picks Write(RightChangeData) here from the value's static type. The
                // nested overloads below chain the same way, one dictionary level per call.
                writer.Write(pair.Value);
            }
        }

        public static void Write(this BinaryWriter writer, Dictionary<short, Dictionary<int, RightChangeData>> collection)
        {
            writer.Write(collection.Count);
            foreach (var pair in collection)
            {
                // The short key takes two bytes, which ReadInt16 reads back in the matching Read.
                writer.Write(pair.Key);
                writer.Write(pair.Value);
            }
        }

        public static void Write(this BinaryWriter writer, Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, RightChangeData>>> collection)
        {
            writer.Write(collection.Count);
            foreach (var pair in collection)
            {
                // The CoreObjectIdentifier key is written by UpdatePackageBodySerializer, and its
                // ReadIdentifier must consume exactly these bytes.
                UpdatePackageBodySerializer.Write(writer, pair.Key);
                writer.Write(pair.Value);
            }
        }

        public static void Write(this BinaryWriter writer, Dictionary<string, RightChangeData> collection)
        {
            writer.Write(collection.Count);
            foreach (var pair in collection)
            {
                // String keys use BinaryWriter's length-prefixed form, which ReadString expects on
                // the read side.
                writer.Write(pair.Key);
                writer.Write(pair.Value);
            }
        }

        public static void Write(this BinaryWriter writer, Dictionary<int, Dictionary<string, RightChangeData>> collection)
        {
            writer.Write(collection.Count);
            foreach (var pair in collection)
            {
                writer.Write(pair.Key);
                writer.Write(pair.Value);
            }
        }

        public static void Write(this BinaryWriter writer, Dictionary<short, Dictionary<int, Dictionary<string, RightChangeData>>> collection)
        {
            writer.Write(collection.Count);
            foreach (var pair in collection)
            {
                writer.Write(pair.Key);
                writer.Write(pair.Value);
            }
        }

        /// <summary>
        /// This has the same layout as the identifier-keyed overload above, with one more level
        /// that ends in string-keyed rights.
        /// </summary>
        public static void Write(this BinaryWriter writer, Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Dictionary<string, RightChangeData>>>> collection)
        {
            writer.Write(collection.Count);
            foreach (var pair in collection)
            {
                UpdatePackageBodySerializer.Write(writer, pair.Key);
                writer.Write(pair.Value);
            }
        }

        public static void Write(this BinaryWriter writer, Dictionary<Guid, Dictionary<int, RightChangeData>> collection)
        {
            writer.Write(collection.Count);
            foreach (var pair in collection)
            {
                // Guid keys also go through UpdatePackageBodySerializer, and ReadGuid reads them
                // back.
                UpdatePackageBodySerializer.Write(writer, pair.Key);
                writer.Write(pair.Value);
            }
        }

        public static void Write(this BinaryWriter writer, Dictionary<short, Dictionary<Guid, Dictionary<int, RightChangeData>>> collection)
        {
            writer.Write(collection.Count);
            foreach (var pair in collection)
            {
                writer.Write(pair.Key);
                // Resolves to the Guid-keyed overload above, so each short key is followed by its
                // own count and Guid entries.
                writer.Write(pair.Value);
            }
        }

        public static void Write(this BinaryWriter writer, Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<Guid, Dictionary<int, RightChangeData>>>> collection)
        {
            writer.Write(collection.Count);
            foreach (var pair in collection)
            {
                UpdatePackageBodySerializer.Write(writer, pair.Key);
                writer.Write(pair.Value);
            }
        }

        public static void Write(this BinaryWriter writer, LinkRightChangeData right)
        {
            // The source identifier comes first and the tag second. ReadLinkRight reads an
            // identifier and then a Guid, so the tag must use the Guid encoding.
            UpdatePackageBodySerializer.Write(writer, right.Right.SourceIdentifier);
            UpdatePackageBodySerializer.Write(writer, right.Right.Tag);
            writer.Write((int)right.Type);
        }

        public static void Write(this BinaryWriter writer, Dictionary<Guid, LinkRightChangeData> collection)
        {
            writer.Write(collection.Count);
            foreach (var pair in collection)
            {
                UpdatePackageBodySerializer.Write(writer, pair.Key);
                // Each Guid key is followed by a full link-right record with no count of its own.
                writer.Write(pair.Value);
            }
        }

        public static void Write(this BinaryWriter writer, Dictionary<Guid, Dictionary<Guid, LinkRightChangeData>> collection)
        {
            writer.Write(collection.Count);
            foreach (var pair in collection)
            {
                UpdatePackageBodySerializer.Write(writer, pair.Key);
                // The outer Guid key is followed by the inner dictionary, which carries its own
                // count.
                writer.Write(pair.Value);
            }
        }

        public static void Serialize(this BinaryWriter writer, AccessControlUpdatePackageBody body)
        {
            // version сохраняем в тело первой
            writer.Write(body.Version);
            // The six collections follow in a fixed order, and Deserialize reads them in that same
            // order. Any reordering or added collection here must be repeated there, or the two
            // sides no longer line up.
            writer.Write(body.Rights);
            writer.Write(body.MemberRights);
            writer.Write(body.DefaultRights);
            writer.Write(body.DefaultMemberRights);
            writer.Write(body.SourceLinkRights);
            writer.Write(body.LinkRights);
        }

        //---ДЕСЕРИАлИЗАцИя---

        public static RightChangeData ReadRight(this BinaryReader reader)
        {
            // Reads the one-byte right value and then the int32 type written by
            // Write(RightChangeData). The int is cast to RightChangeType as it is.
            var sourceValue = reader.ReadByte();
            var rightType = reader.ReadInt32();
            return new RightChangeData(new Right(sourceValue), (RightChangeType)rightType);
        }

        public static void Read(this BinaryReader reader, Dictionary<int, RightChangeData> collection)
        {
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var key = reader.ReadInt32();
                var value = reader.ReadRight();
                // Dictionary.Add throws ArgumentException if the key is already present. A
                // duplicate key in the stream, or one already in the caller's collection, stops
                // the read partway through.
                collection.Add(key, value);
            }
        }

        public static void Read(this BinaryReader reader, Dictionary<short, Dictionary<int, RightChangeData>> collection)
        {
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var key = reader.ReadInt16();
                // Each inner dictionary is created fresh and filled by the overload one level down
                // before it is added.
                var value = new Dictionary<int, RightChangeData>();
                reader.Read(value);
                collection.Add(key, value);
            }
        }

        public static void Read(this BinaryReader reader, Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, RightChangeData>>> collection)
        {
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // ReadIdentifier must consume exactly the bytes that
                // UpdatePackageBodySerializer.Write produced for the key.
                var key = UpdatePackageBodySerializer.ReadIdentifier(reader);
                var value = new Dictionary<short, Dictionary<int, RightChangeData>>();
                reader.Read(value);
                collection.Add(key, value);
            }
        }

        public static void Read(this BinaryReader reader, Dictionary<string, RightChangeData> collection)
        {
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // ReadString reads the length prefix written by BinaryWriter.Write(string).
                var key = reader.ReadString();
                var value = reader.ReadRight();
                collection.Add(key, value);
            }
        }

        public static void Read(this BinaryReader reader, Dictionary<int, Dictionary<string, RightChangeData>> collection)
        {
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var key = reader.ReadInt32();
                var value = new Dictionary<string, RightChangeData>();
                reader.Read(value);
                collection.Add(key, value);
            }
        }

        public static void Read(this BinaryReader reader, Dictionary<short, Dictionary<int, Dictionary<string, RightChangeData>>> collection)
        {
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var key = reader.ReadInt16();
                var value = new Dictionary<int, Dictionary<string, RightChangeData>>();
                reader.Read(value);
                collection.Add(key, value);
            }
        }

        public static void Read(this BinaryReader reader, Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Dictionary<string, RightChangeData>>>> collection)
        {
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var key = UpdatePackageBodySerializer.ReadIdentifier(reader);
                var value = new Dictionary<short, Dictionary<int, Dictionary<string, RightChangeData>>>();
                reader.Read(value);
                collection.Add(key, value);
            }
        }

        public static void Read(this BinaryReader reader, Dictionary<Guid, Dictionary<int, RightChangeData>> collection)
        {
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var key = UpdatePackageBodySerializer.ReadGuid(reader);
                var value = new Dictionary<int, RightChangeData>();
                // Reuses the int-keyed read, so the Guid key is followed by that dictionary's
                // count and entries.
                reader.Read(value);
                collection.Add(key, value);
            }
        }

        public static void Read(this BinaryReader reader, Dictionary<short, Dictionary<Guid, Dictionary<int, RightChangeData>>> collection)
        {
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var key = reader.ReadInt16();
                var value = new Dictionary<Guid, Dictionary<int, RightChangeData>>();
                reader.Read(value);
                collection.Add(key, value);
            }
        }

        public static void Read(this BinaryReader reader, Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<Guid, Dictionary<int, RightChangeData>>>> collection)
        {
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var key = UpdatePackageBodySerializer.ReadIdentifier(reader);
                var value = new Dictionary<short, Dictionary<Guid, Dictionary<int, RightChangeData>>>();
                reader.Read(value);
                collection.Add(key, value);
            }
        }

        public static LinkRightChangeData ReadLinkRight(this BinaryReader reader)
        {
            // The field order matches Write(LinkRightChangeData): identifier, then Guid, then
            // type.
            var sourceType = UpdatePackageBodySerializer.ReadIdentifier(reader);
            var id = UpdatePackageBodySerializer.ReadGuid(reader);
            var rightType = reader.ReadInt32();
            // The LinkRight constructor takes the Guid before the identifier. This ordering
            // affects only the call, not the stream.
            return new LinkRightChangeData(new LinkRight(id, sourceType), (RightChangeType)rightType);
        }

        public static void Read(this BinaryReader reader, Dictionary<Guid, LinkRightChangeData> collection)
        {
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var key = UpdatePackageBodySerializer.ReadGuid(reader);
                // There is no nested count here, because each Guid key carries exactly one
                // link-right record.
                var value = reader.ReadLinkRight();
                collection.Add(key, value);
            }
        }

        public static void Read(this BinaryReader reader, Dictionary<Guid, Dictionary<Guid, LinkRightChangeData>> collection)
        {
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var key = UpdatePackageBodySerializer.ReadGuid(reader);
                var value = new Dictionary<Guid, LinkRightChangeData>();
                // A fresh inner dictionary is filled with its own counted entries, then stored
                // under the outer Guid.
                reader.Read(value);
                collection.Add(key, value);
            }
        }

        public static void Deserialize(this BinaryReader reader, AccessControlUpdatePackageBody body)
        {
            // The version is read first as a length-prefixed string. The body's six collections
            // must already exist, because each Read only adds entries to the dictionary it is
            // given.
            body.Version = reader.ReadString();
            reader.Read(body.Rights);
            reader.Read(body.MemberRights);
            reader.Read(body.DefaultRights);
            reader.Read(body.DefaultMemberRights);
            reader.Read(body.SourceLinkRights);
            // If the stream ends early, BinaryReader throws EndOfStreamException. The body then
            // keeps whatever collections were filled before that point.
            reader.Read(body.LinkRights);
        }
    }
}
