using System;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sessions;

namespace Welletec.Polynom.Web.Api.Data.Models.Sessions;

/// <inheritdoc cref="IStorageInfo"/>
public class StorageInfo: IStorageInfo
{
    /// <inheritdoc cref="IStorageInfo.StorageId" />
    public Guid StorageId { get; set; }

    /// <inheritdoc cref="IStorageInfo.Name" />
    public string Name { get; set; }

    /// <inheritdoc cref="IStorageInfo.DateOfCreation" />
    public DateTime DateOfCreation { get; set; }

    /// <inheritdoc cref="IStorageInfo.Version" />
    public string Version { get; set; }
}
