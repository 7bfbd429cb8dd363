namespace Welletec.Common.Web.Repositories.DataModels;

/// <summary>
/// Представляет должность в оргштатной структуре.
/// </summary>
public record Post
{
    /// <summary>
    /// Id.
    /// </summary>
    public Guid Id { get; set; }
    
    /// <summary>
    /// Id проекции подразделения.
    /// </summary>
    public Guid OrgUnitId { get; set; }
    
    /// <summary>
    /// Наименование.
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    /// Описание.
    /// </summary>
    public string? Description { get; set; }
    
    /// <summary>
    /// Код должности.
    /// </summary>
    public string? Code { get; set; }
    
    /// <summary>
    /// Признак руководителя.
    /// </summary>
    public bool IsManagerial { get; set; }
    
    /// <summary>
    /// Признак наличия замов.
    /// </summary>
    public bool CanHaveDeputies { get; set; }

    /// <summary>
    /// Code stays null, while Description becomes empty, so the two nullable strings start
    /// differently.
    /// </summary>
    public Post()
    {
        // Guid.Empty is already the default. Both ids stay empty until assigned.
        Id = Guid.Empty;
        OrgUnitId = Guid.Empty;
        Name = string.Empty;
        // Value equality treats "" and null as different, so a new Post differs from one loaded
        // with null Description.
        Description = string.Empty;
    }
}
