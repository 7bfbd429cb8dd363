/*
 * Declares a subset of the ILinkable members: stored links, the role trio per link definition end,
 * and link-instance lookup by the other linkable and an end. ILinksPackageFactory creates one of
 * these for a given ILinkable.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
	using Welletec.Polynom.Wrapper.Common.Extensions.Model;

	public interface ILinkableBehavior
	{
		Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILink> LinksStored { get; }

		ILink EnsureRoleLinkDefEnd(Links.ILinkDefinitionEnd obj);
		ILink GetRoleLinkDefEnd(Links.ILinkDefinitionEnd obj);
		bool RemoveRoleLinkDefEnd(Links.ILinkDefinitionEnd obj);
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkInstance GetLinkInstance(Links.ILinkable otherLinkable, Links.ILinkDefinitionEnd linkDefinitionEnd);
	}
}
