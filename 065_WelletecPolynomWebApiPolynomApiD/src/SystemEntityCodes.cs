/*
 * Holds two constant codes, one for a classification-item name and one for the sortaments concept.
 */
namespace Welletec.Polynom.Web.Api.PolynomApiDataSource;

public class SystemEntityCodes
{
	public const string ClassificationItemName = "c:@NameAndDescription::c:@ClassificationItem::pd:@Name";
	public const string SortamentConcept = "Sortaments";
}
