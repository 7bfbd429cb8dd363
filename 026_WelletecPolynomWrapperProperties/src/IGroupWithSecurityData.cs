/*
 * Declares a securable structure item with an id and a settable security storage object, the
 * reverse of IGroupSecurityStorableData.SecuritableCatalogNode.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IGroupWithSecurityData : IStructureItemWithSecurityData, IAbleToHaveIdData
    {
        IGroupSecurityStorableData Security {get; set;}

    }
}
