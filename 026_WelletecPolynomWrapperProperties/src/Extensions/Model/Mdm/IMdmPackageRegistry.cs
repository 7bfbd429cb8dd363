namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Mdm
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;

    /// <summary>
    /// Реестр объектов MDM.
    /// </summary>
	public interface IMdmPackageRegistry : Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelRegistry
	{
        /// <summary>
        /// Фабрика объектов MDM.
        /// </summary>
		IMdmPackageFactory ModelObjectsFactory { get; }

        /// <summary>
        /// Реализация логики MDM.
        /// </summary>
		IMdmManager MdmManager { get; }

	}
}
