using System;

namespace Welletec.Common.Web.Repositories.DataModels;

/// <summary>
/// DataModel of the Unit
/// </summary>
public record Unit
{
    /// <summary>
    /// Unit identifier
    /// </summary>
    public Guid Id { get; set; } = Guid.Empty;

    /// <summary>
    /// Unit name
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Unit description
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// Unit parent identifier
    /// </summary>
    public Guid? ParentId { get; set; } = Guid.Empty;

    /// <summary>
    /// Unit code
    /// </summary>
    public string? Code { get; set; }

    /// <summary>
    /// Unit phone
    /// </summary>
    public string? Phone { get; set; }

    /// <summary>
    /// Unit web page
    /// </summary>
    public string? WebPage { get; set; }
}
