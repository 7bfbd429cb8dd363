/*
 * Builds object-space packages, either fresh or from stored fields plus a byte body. It converts
 * bodies by serializing with ObjectSpaceUpdatePackageBodySerializer and then compressing, and
 * reads them back by decompressing and then deserializing, so the two paths must stay mirror
 * images. Null or empty bytes map to a null body, and a null body maps to an empty array.
 */
using System;
using Welletec.Polynom.Common.Compress;
using Welletec.Polynom.Engine.Concurrency.Package.Formatter;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Concurrency.Package
{
    public class ObjectSpaceUpdatePackageFactory : UpdatePackageFactory
    {
        /// <summary>
        /// Static overload for new packages: the body starts as a fresh, empty object-space body,
        /// and CreateTime comes from the base constructor.
        /// </summary>
        public static ObjectSpaceUpdatePackage Create(Guid packetId, Guid ownerId, Guid sessionId, ConcurrencyMode concurrencyMode)
        {
            return new ObjectSpaceUpdatePackage(packetId, ownerId, sessionId, concurrencyMode);
        }

        public override UpdatePackage Create(Guid packetId, Guid ownerId, Guid sessionId, DateTime createTime, Guid storageHash, byte[] dataBody, ConcurrencyMode concurrencyMode)
        {
            // The constructor's fresh body is replaced by the decoded one. An empty dataBody sets
            // the body to null, so the inherited IsEmpty becomes true, and a decoded body of
            // another type makes the cast throw.
            var package = new ObjectSpaceUpdatePackage(packetId, ownerId, sessionId, concurrencyMode) { CreateTime = createTime, StorageHash = storageHash };
            package.SetBody((ObjectSpaceUpdatePackageBody)ByteToBody(dataBody));
            return package;
        }

        /// <summary>
        /// Empty input yields an empty array; a compressor failure is logged and rethrown.
        /// </summary>
        private static byte[] Compress(byte[] data)
        {
            if (data == null || data.Length == 0)
                return Array.Empty<byte>();
            byte[] compressedData = null;
            try { compressedData = Compressor.Compress(data); }
            catch (Exception e) { Logger.Current.Error(e); throw; }
            return compressedData;
        }

        /// <summary>
        /// Empty in, empty out; failure is logged and yields null, which is
        /// passed on to the deserializer.
        /// </summary>
        private static byte[] Decompress(byte[] data)
        {
            if (data == null || data.Length == 0)
                return Array.Empty<byte>();
            byte[] decompressedData = null;
            try { decompressedData = Compressor.Decompress(data); }
            catch (Exception e) { Logger.Current.Error(e); }
            return decompressedData;
        }

        public static IUpdatePackageBody ByteToBody(byte[] data)
        {
            if (data == null || data.Length == 0)
                return null;
            return ObjectSpaceUpdatePackageBodySerializer.Deserialize(Decompress(data));
        }

        public override byte[] BodyToByte(IUpdatePackageBody body)
        {
            // If serialization yields an empty array, Compress returns an empty array without
            // calling the compressor.
            return body == null ? Array.Empty<byte>() : Compress(ObjectSpaceUpdatePackageBodySerializer.Serialize((ObjectSpaceUpdatePackageBody)body));
        }
    }
}
