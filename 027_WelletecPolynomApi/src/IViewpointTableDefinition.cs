namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Interface IViewpointTableDefinition
    /// </summary>
    public interface IViewpointTableDefinition : IPropertyOwner, IPropertyValueOwner, IAbleToHaveId, IDeleteableApiObject
    {
        /// <summary>
        /// Returns the ElementFactory which owns the ViewpointTableDefinition
        /// </summary>
        IElementFactory ElementFactory { get; }
    }
}
