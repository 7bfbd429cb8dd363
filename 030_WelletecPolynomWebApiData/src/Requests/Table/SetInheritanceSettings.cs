/*
 * Pairs a structure item with an Inherit flag; the flag defaults to false, so a request that never
 * sets it carries false.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Table;
public class SetInheritanceSettings : ISetInheritanceSettings {
    public IIdentifiableObject StructureItem { get; set; }

    public bool Inherit { get; set; }
}
