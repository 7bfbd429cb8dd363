#nullable enable
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization
{
    /// <summary>
    /// Фабрика объектов-элементов сгенерированного пакета каталогизации.
    /// </summary>
    public partial interface ICatalogizationPackageFactory : Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObjectsFactory, System.IDisposable
    {
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IReferenceSecurity CreateStandardReferenceSecurity(Welletec.Polynom.Wrapper.Properties.IReferenceSecurityData data);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IReferenceRight CreateStandardReferenceRight(Welletec.Polynom.Wrapper.Properties.IReferenceRightData data);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IGroupSecurityStorable CreateSecuritableCatalogNodeSecurity(Welletec.Polynom.Wrapper.Properties.IGroupSecurityStorableData data);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IGroupRightStorable CreateSecuritableCatalogNodeRight(Welletec.Polynom.Wrapper.Properties.IGroupRightStorableData data);
        /// <summary>
        /// Создаёт объект "
        /// Набор прав для идентификаторов открытого типа и базовых свойств
        /// " на основе переданных данных (для записи).
        /// </summary>
        /// <param name="data">Данные объекта "
        /// Набор прав для идентификаторов открытого типа и базовых свойств
        /// " для записи.</param>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IStructureConceptSecurity CreateConceptSecurity(Welletec.Polynom.Wrapper.Properties.IStructureConceptSecurityData data);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IGroupConceptRightStorable CreateSecuritableCatalogNodeConceptRight(Welletec.Polynom.Wrapper.Properties.IGroupConceptRightStorableData data);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IStructureConceptRight CreateConcreteStructureConceptRight();
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IElementSecurity CreateElementSecurity(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.ISecuritableElement securitableElement);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.ICatalogRightStorable CreateSecuritableCatalogRight(Welletec.Polynom.Wrapper.Properties.ICatalogRightStorableData data);
        /// <summary>
        /// <para>Создаёт объект "
        /// Набор прав на типы и структуру данных
        /// " на основе переданных данных (для записи).</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IStructureRight CreateCatalogRight();
        /// <summary>
        /// <para>Создаёт объект "
        /// Реквизиты доступа для групп
        /// " на основе переданных данных (для записи).</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IGroupRight CreateGroupRight();
        /// <summary>
        /// <para>Создаёт объект "
        /// Набор полномочий на типы и структуру данных
        /// " на основе переданных данных (для записи).</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.ICatalogSecurity CreateConcreteCatalogSecurity();
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IGroupSecurity CreateConcreteGroupSecurity();
        /// <summary>
        /// <para>Создаёт объект "
        /// Набор полномочий на типы и структуру данных для групп
        /// " на основе переданных данных (для записи).</para>
        /// </summary>
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.ICatalogSecurityStorable CreateSecuritableCatalogSecurity(Welletec.Polynom.Wrapper.Properties.ICatalogSecurityStorableData data);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IMultiCatalogedItem CreateMultiCatalogedItem(Welletec.Polynom.Wrapper.Properties.IMultiCatalogedItemData data);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IStructureRightStorableBehavior CreateStructureRightBehavior(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IStructureRightStorable structureRightStorable);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IStructureConceptRightStorableBehavior CreateStructureConceptRightBehavior(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IStructureConceptRightStorable structureConceptRightStorable);
    }
}
