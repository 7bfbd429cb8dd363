/*
 * A tree for concept property sources that adds no members to Tree. The constructor passes the
 * meta descriptor and object id straight to the base.
 */
using System.ComponentModel;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
	internal class ConceptPropertySourceTree : Tree, IConceptPropertySourceTree, ITree, IApiObject, IApiEntity, INotifyPropertyChanged
	{
		public ConceptPropertySourceTree(ApiObjectMeta apiObjectMeta, int objectId)
			: base(apiObjectMeta, objectId)
		{
		}
	}
}
