/*
 * Registry for the formula package. It exposes the package factory, the formula catalog and a
 * collection of all formulas. It also offers methods to create and look up catalogs, groups,
 * formulas, parameters and appointers. Init receives the IPropertiesModelRegistry this package
 * works with, the same registry type that IEvaluatorWithRegistry carries. Lookups come in pairs,
 * one by Guid and one by data object. Creators come in pairs, one with an explicit Guid and one
 * without.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
    using System;

    public interface IFormulasPackageRegistry : IModelRegistry
    {
        IFormulasPackageFactory ModelObjectsFactory { get; }
        IFormulaCatalog FormulaCatalog { get; }
        IModelCollection<IFormula> AllFormulas { get; }

        void Init(IPropertiesModelRegistry propertiesModelRegistry);

        IEvaluationPropertyInfo CreateEvaluationInfo();
        ILinkedPropertyInfo CreateLinkedPropertyInfo();

        /// <summary>
        /// The caller picks the storage type and the owning group of the new formula. This overload
        /// also fixes the formula's Guid, while the next one leaves the id to the implementation.
        /// </summary>
        IFormula CreateFormula(Guid id, Engine.Core.Entity.CoreObjectStorageType storageType, IFormulaGroup ownerNode, string formulaName);
        IFormula CreateFormula(Engine.Core.Entity.CoreObjectStorageType storageType, IFormulaGroup ownerNode, string formulaName);
        /// <summary>
        /// Finds a formula by its code string, which is another way to look it up besides by Guid
        /// or by data object.
        /// </summary>
        IFormula GetFormulaByCode(string code);

        IFormulaParameter CreateFormulaParameter(Guid id, Engine.Core.Entity.CoreObjectStorageType storageType, IFormula formula, string name);
        IFormulaParameter CreateFormulaParameter(Engine.Core.Entity.CoreObjectStorageType storageType, IFormula formula, string name);

        /// <summary>
        /// Catalog nodes are formula groups. A new node goes either directly into a catalog or
        /// inside a parent group, and each case has an overload with a fixed Guid and one without.
        /// </summary>
        IFormulaGroup CreateFormulaCatalogNode(Guid id, IFormulaCatalog formulaCatalog, string name);
        /// <summary>
        /// Создание группы формул, это группа формул принадлежит каталогу формул
        /// </summary>
        /// <param name="catalog">Каталог формул</param>
        /// <param name="name">Наименование группы формул</param>
        /// <returns>Созданная группа формул</returns>
        IFormulaGroup CreateFormulaCatalogNode(IFormulaCatalog catalog, string name);
        IFormulaGroup CreateFormulaCatalogNode(Guid id, IFormulaGroup parentNode, string name);
        /// <summary>
        /// Создание группв формул в указанной группе формул
        /// </summary>
        /// <param name="parentNode">Группа формул</param>
        /// <param name="name">Имя создаваемой группы формул</param>
        /// <returns>Созданная группа формул</returns>
        IFormulaGroup CreateFormulaCatalogNode(IFormulaGroup parentNode, string name);

        /// <summary>
        /// Validation here works on an IContractPropertySource, the same type that
        /// IEvaluationPropertyInfo and IOwnerFormula expose.
        /// </summary>
        void ValidateFormulaProperty(IContractPropertySource contractPropertySource);

        IFormulaCatalog GetFormulaCatalog(Guid id);
        IFormulaCatalog GetFormulaCatalog(IFormulaCatalogData data);
        IFormulaGroup GetFormulaCatalogNode(Guid id);
        IFormulaGroup GetFormulaCatalogNode(IFormulaGroupData data);
        IFormula GetFormula(Guid id);
        IFormula GetFormula(IFormulaData data);
        IFormulaAppointer GetFormulaAppointer(Guid id);
        IFormulaAppointer GetFormulaAppointer(IFormulaAppointerData data);
        IFormulaParameter GetFormulaParameter(Guid id);
        IFormulaParameter GetFormulaParameter(IFormulaParameterData data);
        /// <summary>
        /// Создает каталог формул FormulaCatalog с уникальным ID
        /// </summary>
        /// <returns>Созданный iFormulaCatalog</returns>
        IFormulaCatalog CreateFormulaCatalog();
    }
}
