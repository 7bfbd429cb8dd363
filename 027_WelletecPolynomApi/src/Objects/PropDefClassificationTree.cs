/*
 * Tree subclass that satisfies IPropDefClassificationTree purely through inherited Tree behaviour,
 * adding no members.
 */
namespace Welletec.Polynom.Api.Objects
{
	using Welletec.Polynom.Api;
	using Welletec.Polynom.Api.Objects;
	using Welletec.Polynom.Api.Metadata;
	using Welletec.Polynom.Api.Metadata.Meta;
	
	
	internal class PropDefClassificationTree : Welletec.Polynom.Api.Objects.Tree, IPropDefClassificationTree
	{
		/// <summary>
		/// Forwards the metadata and object id unchanged to the Tree constructor.
		/// </summary>
		public PropDefClassificationTree(Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : 
				base(apiObjectMeta, objectId)
		{
		}
	}
}
