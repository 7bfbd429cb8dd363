namespace Welletec.Common.Web.Server;

/// <summary>
/// Элементы системы Welletec.
/// </summary>
internal static class SystemElements
{
    /// <summary>
    /// Проверяет, является ли указанный <paramref name="id"/> идентификатором роли системы.<br/>
    /// Идентификаторами ролей системы считаются, например, <see cref="SystemElements.AdministratorsRoleId"/>, <see cref="SystemElements.CommonTasksReferenceBookAdministratorsRoleId"/>.
    /// </summary>
    /// <param name="id">Проверяемый идентификатор.</param>
    /// <returns>Значение <paramref name="id"/> является идентификатором роли системы?</returns>
    public static bool IsSystemRoleId(Guid id) => id == SystemElements.AdministratorsRoleId
                                               || id == SystemElements.ExpertsRoleId
                                               || id == SystemElements.UsersRoleId
                                               || id == SystemElements.DocumentsMarkersRoleId
                                               || id == SystemElements.CommonTasksReferenceBookAdministratorsRoleId
                                               || id == SystemElements.SyncWizardRoleId
                                               || id == SystemElements.RequestsAdminsRoleId
                                               || id == SystemElements.VerticalAdminsRoleId
                                               || id == SystemElements.VerticalReportsEditorsRoleId
                                               || id == SystemElements.CalculationsAdminsRoleId
                                               || id == SystemElements.QualityManagementUsersRoleId;

    /// <summary>
    /// Идентификатор системной роли "Администратора".
    /// </summary>
    public const string AdministratorsRoleName = Welletec.Common.Web.Security.AuthorizationRoles.Admin;

    public const string UserRoleName = Welletec.Common.Web.Security.AuthorizationRoles.User;

    public static readonly Guid AdministratorsRoleId = new("8606E7B8-47E4-4CB6-AA29-F757E03492E8");

    /// <summary>
    /// Идентификатор роли "Эксперты".
    /// </summary>
    public static readonly Guid ExpertsRoleId = new("C19BF2A2-F4A3-43C7-BA31-5F7ADE29321F");

    /// <summary>
    /// Идентификатор роли "Пользователи".
    /// </summary>
    public static readonly Guid UsersRoleId = new("C5F10B80-0AE9-4592-88BF-0179CEFCBD87");

    /// <summary>
    /// Идентификатор системной роли "Маркирующие документы".
    /// </summary>
    public static readonly Guid DocumentsMarkersRoleId = new("3229854E-E033-4F11-9F71-5B79EE682990");
    
    /// <summary>
    /// Идентификатор системной роли "Администраторы общего справочника заданий".
    /// </summary>
    public static readonly Guid CommonTasksReferenceBookAdministratorsRoleId = new("11676F74-F231-41B0-A725-28739F4AE8EB");

    /// <summary>
    /// Идентификатор системной роли "Пользователи мастера синхронизации".
    /// </summary>
    public static readonly Guid SyncWizardRoleId = new("E4EEE9E8-AD70-4141-A082-0CE5964A667F"); 
    
    /// <summary>
    /// Идентификатор системной роли "Администраторы заявок".
    /// </summary>
    public static readonly Guid RequestsAdminsRoleId = new("F4E72FD7-6F66-4C74-B3C1-8180A420E1B5");  
    
    /// <summary>
    /// Идентификатор системной роли "Администраторы Вертикаль".
    /// </summary>
    public static readonly Guid VerticalAdminsRoleId = new("9BF4C648-C3D1-4787-B9C9-2A4391A82565");  
    
    /// <summary>
    /// Идентификатор системной роли "Редакторы отчетов Вертикаль".
    /// </summary>
    public static readonly Guid VerticalReportsEditorsRoleId = new("C30B59CF-CD62-4ADD-8741-9A2448B3CEDD");  

    /// <summary>
    /// Идентификатор роли "Администраторы расчетов".
    /// </summary>
    public static readonly Guid CalculationsAdminsRoleId = new("01AE56B8-0CB3-434F-B090-D0C054F3FE71");
    
    /// <summary>
    /// Идентификатор роли "Пользователи управления качеством".
    /// </summary>
    public static readonly Guid QualityManagementUsersRoleId = new("6D5201CD-0DF3-4DE9-A33A-74A571665A82");
}
