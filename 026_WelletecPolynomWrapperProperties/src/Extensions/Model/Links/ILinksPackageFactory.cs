/*
 * Declares a factory that builds each links-package model object from its data record, plus an
 * ILinkableBehavior for a given ILinkable. It is IDisposable, so whoever holds it can release it.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
	using Welletec.Polynom.Engine.Common.Interfaces;
	using Welletec.Polynom.Engine.Metamodel;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
	using System;

	public interface ILinksPackageFactory : Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObjectsFactory, System.IDisposable
	{
		ILinkDefinitionEndScope CreateLinkDefinitionEndScope(ILinkDefinitionEndScopeData data);
		ILinkInstance CreateLinkInstance(ILinkInstanceData data);
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinitionEnd CreateLinkDefinitionEnd(Welletec.Polynom.Wrapper.Properties.ILinkDefinitionEndData data);
		/// <summary>
		/// The ILinkDefGroup type is built from ILinkDefGroupData by the method named
		/// CreateLinkDefinitionCatalogNode.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefGroup CreateLinkDefinitionCatalogNode(Welletec.Polynom.Wrapper.Properties.ILinkDefGroupData data);
		ILinkDefinition CreateLinkDefinition(Welletec.Polynom.Wrapper.Properties.ILinkDefinitionData data);
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILink CreateLink(ILinkData data);
		ILinkDefCatalog CreateLinkDefinitionCatalog(ILinkDefCatalogData data);
		IJoinPointsCount CreateJoinPointsCount(IJoinPointsCountData data);
		/// <summary>
		/// This is the only member that takes a model object rather than a data record.
		/// </summary>
		ILinkableBehavior CreateLinkableBehavior(ILinkable linkable);
	}
}
