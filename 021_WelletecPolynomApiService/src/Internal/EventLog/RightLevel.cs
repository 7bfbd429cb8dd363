namespace Welletec.Polynom.Api.Service.Internal.EventLog
{
    /// <summary>
    /// Уровень доступа роли к элементу иерархии, как его пишет журнал событий.
    /// </summary>
    public enum RightLevel
    {
        None,
        Read,
        ReadWrite,
        CreatingDeleting
    }
}
