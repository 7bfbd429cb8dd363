/*
 * Refines the table settings contract for hierarchical tables by adding a getter for the
 * wrapper-layer hierarchical table settings.
 */
using System.CodeDom.Compiler;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

internal interface IHierarchicalTableSettingsImpl : ITableSettingsImpl
{
    IHierarchicalTableSettings HierarchicalTableSettings { get; }
}
