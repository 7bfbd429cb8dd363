/*
 * Holds a storage's Guid identifier and its display name as plain settable properties behind the
 * IStorageDefinition interface, with no logic of its own.
 */
using System;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sessions;

namespace Welletec.Polynom.Web.Api.Data.Models.Sessions;

public class StorageDefinition : IStorageDefinition
{
    /// <inheritdoc cref="IStorageDefinition.StorageId" />
    public Guid StorageId { get; set; }

    /// <inheritdoc cref="IStorageDefinition.DisplayName" />
    public string DisplayName { get; set; }
}
