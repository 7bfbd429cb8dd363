/*
 * Shared binary helpers for update packages. Guids are written as "N" strings, and identifiers are
 * written as TypeId followed by ObjectId. ReadIdentifier expects a 16-bit type id and then a
 * 32-bit object id, so the written fields must have those sizes.
 */
using System;
using System.IO;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;


namespace Welletec.Polynom.Engine.Concurrency.Package.Formatter
{
    public static class UpdatePackageBodySerializer
    {
        public static void Write(this BinaryWriter writer, Guid id)
        {
            writer.Write(id.ToString("N"));
        }

        public static void Write(this BinaryWriter writer, CoreObjectIdentifier identifier)
        {
            writer.Write(identifier.TypeId);
            writer.Write(identifier.ObjectId);
        }

        /// <summary>
        /// Writes the same layout as the CoreObjectIdentifier overload, so either can be read back
        /// with ReadIdentifier.
        /// </summary>
        public static void Write(this BinaryWriter writer, IIdentificable identifier)
        {
            writer.Write(identifier.TypeId);
            writer.Write(identifier.ObjectId);
        }

        public static CoreObjectIdentifier ReadIdentifier(this BinaryReader reader)
        {
            var typeId = reader.ReadInt16();
            var objectId = reader.ReadInt32();
            return CoreObjectIdentifier.Create(typeId, objectId);
        }

        public static Guid ReadGuid(this BinaryReader reader)
        {
            // Guid.Parse throws FormatException if the string read is not a valid Guid.
            return Guid.Parse(reader.ReadString());
        }


    }
}
