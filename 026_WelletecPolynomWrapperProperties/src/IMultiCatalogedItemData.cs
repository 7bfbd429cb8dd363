using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IMultiCatalogedItem persistence class.
/// </summary>
public partial interface IMultiCatalogedItemData :
    ILinkableData,
    ILocationableObjectData,
    IAbleToBeFavoriteData,
    IAbleToBeRecentData,
    IClassificationItemData
{
	/// <summary>
	/// Gets or sets multiCatalogedElement role.
	/// </summary>
	public IGroupPropertyOwnerData MultiCatalogedElement { get; set; }
	/// <summary>
	/// Gets or sets multiCatalogNode role.
	/// </summary>
	public IMultiGroupData MultiCatalogNode { get; set; }
}
