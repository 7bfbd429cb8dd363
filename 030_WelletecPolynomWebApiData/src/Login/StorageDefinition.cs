/*
 * Pairs a storage identifier with the name shown for it.
 */
#region using

using System;

#endregion

namespace Welletec.Polynom.Web.Api.Data.Login;

public class StorageDefinition
{
    public Guid StorageId { get; set; }

    public string DisplayName { get; set; } = null!;
}
