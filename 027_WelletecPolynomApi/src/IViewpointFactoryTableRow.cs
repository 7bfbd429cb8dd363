namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Interface IViewpointFactoryTableRow
    /// </summary>
    public interface IViewpointFactoryTableRow : IPropertyOwner, IPropertyValueOwner, IAbleToHaveId, IDeleteableApiObject, ICodeableApiObject, IAbsoluteCodeableApiObject
    {
        /// <summary>
        /// Returns viewpoint factory table which owns the viewpoint factory table row
        /// </summary>
        IViewpointFactoryTable ViewpointFactoryTable { get; }
    }
}
