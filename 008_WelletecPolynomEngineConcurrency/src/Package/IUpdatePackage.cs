/*
 * Declares the members an update package exposes: emptiness, Id and OwnerId are read-only, while
 * session, creation time and storage hash are settable.
 */
using System;

namespace Welletec.Polynom.Engine.Concurrency.Package
{
    public interface IUpdatePackage
    {
        public bool IsEmpty { get; }
        public Guid Id { get; }
        public Guid OwnerId { get; }          
        public Guid SessionId { get; set; }
        public DateTime CreateTime { get; set; }
        public Guid StorageHash { get; set; }
    }
}
