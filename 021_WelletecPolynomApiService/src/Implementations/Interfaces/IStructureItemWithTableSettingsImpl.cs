/*
 * Declares the contract for structure items that have table settings, exposing the
 * IStructureItemWithTableSettings.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IStructureItemWithTableSettingsImpl : IObjectImpl
	{
		IStructureItemWithTableSettings StructureItemWithTableSettings { get; }
	}
}
