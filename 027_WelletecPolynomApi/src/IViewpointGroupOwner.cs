namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Interface IViewpointGroupOwner
    /// </summary>
    public interface IViewpointGroupOwner : IBaseGroupOwner
    {
        /// <summary>
        /// Returns contained viewpoint groups
        /// </summary>
        IApiReadOnlyCollection<IViewpointGroup> ViewpointGroups { get; }
    }
}
