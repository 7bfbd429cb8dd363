namespace Welletec.Polynom.Api
{
    /// <summary>
    /// User's table settings
    /// </summary>
    public interface IUserTableSettings : ITableSettings
    {
        /// <summary>
        /// The structureItem, which user's table settings display on
        /// </summary>
        IStructureItemWithTableSettings StructureItem { get; }
    }
}
