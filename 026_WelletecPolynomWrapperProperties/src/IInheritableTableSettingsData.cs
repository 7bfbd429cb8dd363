/*
 * Declares table settings with an Inherit flag and a settable reference to the structure item they
 * belong to.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface IInheritableTableSettingsData : ITableSettingsData
    {
        bool Inherit {get; set;}

        IStructureItemWithTableSettingsData StructureItem {get; set;}

    }
}
