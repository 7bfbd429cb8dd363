/*
 * Carries a storage's Guid identifier and its display name.
 */
using System;

namespace Welletec.Polynom.Web.Api.Models.Login
{
    public class StorageDefinitionResponse
    {
        public Guid StorageId { get; set; }

        public string DisplayName { get; set; }
    }
}
