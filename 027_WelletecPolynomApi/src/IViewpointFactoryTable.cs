namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Interface IViewpointFactoryTable
    /// </summary>
    public interface IViewpointFactoryTable : IConceptAppointer, IAbleToHaveId, IDeleteableApiObject, IPropertyOwnerScope
    {
        /// <summary>
        /// Returns the ElementFactoryTableRow which owns the ViewpointTableDefinition
        /// </summary>
        IElementFactoryTableRow ElementFactoryTableRow { get; }
        /// <summary>
        /// Returns viewpoint factory table rows
        /// </summary>
        IApiReadOnlyCollection<IViewpointFactoryTableRow> ViewpointFactoryTableRows { get; }
        /// <summary>
        /// Creates viewpoint factory table row
        /// </summary>
        /// <returns></returns>
        IViewpointFactoryTableRow CreateViewpointFactoryTableRow();
    }
}
