namespace Welletec.Polynom.Api
{
    /// <summary>
    /// API object for managing process task
    /// </summary>
    public interface IUserTask : IBusinessProcessItem
    {
        /// <summary>
        /// Returns the stored business process display items
        /// </summary>
        IApiReadOnlyCollection<IBusinessProcessDisplayItemStored> BusinessProcessDisplayStoredItems { get; }
    }
}
