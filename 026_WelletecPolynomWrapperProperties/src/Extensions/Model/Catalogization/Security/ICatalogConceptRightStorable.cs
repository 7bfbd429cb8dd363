using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <summary>
    /// Право для представления концепта, указанного в представлении элемента справочника.
    /// </summary>
    public interface ICatalogConceptRightStorable : IStructureConceptRightStorable
    {
        /// <summary>
        /// Свойства.
        /// </summary>
        ICatalogConceptRightStorableData Data { get; }
    }
}
