/*
 * Declares the two conversions a package factory supplies: building a package from stored fields
 * and a byte body, and encoding a body as bytes.
 */
using System;
using Welletec.Polynom.Engine.Concurrency.Session;

namespace Welletec.Polynom.Engine.Concurrency.Package
{
    public abstract class UpdatePackageFactory
    {
        public abstract UpdatePackage Create(Guid packetId, Guid ownerId, Guid sessionId, DateTime createTime, Guid storageHash, byte[] dataBody, ConcurrencyMode concurrencyMode);

        public abstract byte[] BodyToByte(IUpdatePackageBody body);
    }
}
