/*
 * Wraps a full-text index whose two operations are forwarded through ProxyClient. One asks whether
 * the index is loaded, and the other runs a text search that returns a property-owner scope.
 */
#region

using System.ComponentModel;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

#endregion

namespace Welletec.Polynom.Api.Objects;

internal class FullTextIndex : ApiObject, IFullTextIndex, IApiObject, IApiEntity, INotifyPropertyChanged
{
	#region Constructors

	public FullTextIndex(ApiObjectMeta apiObjectMeta, int objectId)
        : base(apiObjectMeta, objectId)
	{
	}

	#endregion

	#region Methods

	public bool CheckIsLoaded()
	{
		return ProxyClient.Execute<bool, IFullTextIndex>(this, Meta.FullTextIndex.CheckIsLoaded);
	}

	public IPropertyOwnerScope Search(string searchText)
	{
		return ProxyClient.Execute<IPropertyOwnerScope, IFullTextIndex>(this, Meta.FullTextIndex.SearchBySearchText, searchText);
	}

	#endregion
}
