/*
 * Declares the registry for the links package, which exposes its factory, the catalog, all link
 * definitions and four named definitions. It also offers create, lookup and enumerating query
 * methods. Lookups come in pairs: by Guid or by the matching data record, and by code or by
 * absolute code. Creation overloads either take an explicit Guid or leave it out.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
	using Welletec.Polynom.Engine.DataLayer;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.Statistic;
	using System;
	using System.Collections.Generic;

	public interface ILinksPackageRegistry : Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelRegistry
	{
		/// <summary>
		/// The factory's Create methods take data records, while the registry's Create methods take
		/// ids, owners, names and codes.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinksPackageFactory ModelObjectsFactory { get; }

		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinition> AllLinkDefinitions { get; }
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefCatalog LinkDefCatalog { get; }
		/// <summary>
		/// Four fixed link definitions are exposed as read-only properties.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinition PartLibMaterialLink { get; }
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinition ProductManufacturerLink { get; }
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinition SpecificationObjectSettingsTemplate { get; }
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinition ConsistOfLink { get; }

		/// <summary>
		/// Both overloads default code to null. The second one leaves out the id.
		/// </summary>
		ILinkDefinition CreateLinkDefinition(System.Guid id, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefGroup ownerNode, string code = default(string));
		ILinkDefinition CreateLinkDefinition(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefGroup ownerNode, string code = default(string));
		/// <summary>
		/// The two CreateLinkDefinitionEnd overloads order their arguments differently. Without an
		/// id, code comes before multiplicity, and with an id, code comes last. Neither overload
		/// gives default values, unlike ILinkDefinition.CreateLinkDefinitionEnd.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinitionEnd CreateLinkDefinitionEnd(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinition linkDefinition, string name, string code, System.Nullable<Welletec.Polynom.Wrapper.Properties.LinkDefinitionEndMultiplicity> multiplicity);
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinitionEnd CreateLinkDefinitionEnd(System.Guid id, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinition linkDefinition, string name, System.Nullable<Welletec.Polynom.Wrapper.Properties.LinkDefinitionEndMultiplicity> multiplicity, string code);
		/// <summary>
		/// A catalog node can be created under the catalog or under another group, each with or
		/// without an explicit id, which gives four overloads.
		/// </summary>
		ILinkDefGroup CreateLinkDefinitionCatalogNode(ILinkDefCatalog linkDefCatalog, string name);
		ILinkDefGroup CreateLinkDefinitionCatalogNode(ILinkDefGroup linkDefGroup, string name);
		ILinkDefGroup CreateLinkDefinitionCatalogNode(System.Guid id, ILinkDefCatalog linkDefCatalog, string name);
		ILinkDefGroup CreateLinkDefinitionCatalogNode(System.Guid id, ILinkDefGroup linkDefGroup, string name);
		ILinkDefinition GetLinkDefinitionByCode(string code);

		ILinkDefinitionEnd GetLinkDefinitionEndByCode(string code);
		ILinkDefinition GetLinkDefinitionByAbsoluteCode(string absoluteCode);
		ILinkDefinitionEnd GetLinkDefinitionEndByAbsoluteCode(string absoluteCode);
		/// <summary>
		/// Both queries return IEnumerable rather than a list. GetLinksLinkedItems also takes a
		/// DataObjectLoadType from the data layer.
		/// </summary>
		IEnumerable<ILinkInstance> GetLinkLinkMembersLazy(ILink link);
		IEnumerable<ILinkable> GetLinksLinkedItems(IEnumerable<ILink> linkRefs, DataObjectLoadType loadType);

		ILinkDefinitionEnd GetLinkDefinitionEnd(System.Guid id);
		ILinkDefinitionEnd GetLinkDefinitionEnd(Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndData data);
		ILinkDefinition GetLinkDefinition(System.Guid id);
		ILinkDefinition GetLinkDefinition(Welletec.Polynom.Wrapper.Properties.ILinkDefinitionData data);
		ILinkDefGroup GetLinkDefinitionCatalogNode(System.Guid id);
		ILinkDefGroup GetLinkDefinitionCatalogNode(Welletec.Polynom.Wrapper.Properties.ILinkDefGroupData data);
		ILinkInstance GetLinkMember(System.Guid id);
		ILinkInstance GetLinkMember(Welletec.Polynom.Wrapper.Properties.ILinkInstanceData data);
		ILinkDefCatalog GetLinkDefinitionCatalog(System.Guid id);

		/// <summary>
		/// CreateLink pairs one linkable with one link definition end. This is the same pair by
		/// which the ILinkable role trio is keyed.
		/// </summary>
		ILink CreateLink(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkable linkable, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinitionEnd linkDefinitionEnd);
		ILinkDefCatalog GetLinkDefinitionCatalog(ILinkDefCatalogData data);
		/// <summary>
		/// This is the only Create method in this registry that takes no arguments.
		/// </summary>
		ILinkDefCatalog CreateLinkDefCatalog();
	}

}
