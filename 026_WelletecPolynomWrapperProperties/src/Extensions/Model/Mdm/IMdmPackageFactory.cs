namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Mdm
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using System;

    /// <summary>
    /// Фабрика объектов MDM.
    /// </summary>
	public interface IMdmPackageFactory : Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObjectsFactory, System.IDisposable
	{
        /// <summary>
        /// Создать реализацию логики MDM.
        /// </summary>
        IMdmManager CreateMdmManager();
	}
}
