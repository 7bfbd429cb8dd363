/*
 * Result of comparing a storage's version with the build version.
 * StorageRepository.CheckStorageVersion sets all three values, and AreEqual comes from
 * Version.Equals on the other two.
 */
using System;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage
{
    public class CheckStorageVersion : ICheckStorageVersion
    {
        /// <inheritdoc/>
        public bool AreEqual { get; set; }
        
        /// <inheritdoc/>
        public Version StorageVersion { get; set; }
        
        /// <inheritdoc/>
        public Version BuildVersion { get; set; }
    }
}
