/*
 * Declares structure security storage tied back to one settable securable group.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IGroupSecurityStorableData : IStructureSecurityData
    {
        IGroupWithSecurityData SecuritableCatalogNode {get; set;}

    }
}
