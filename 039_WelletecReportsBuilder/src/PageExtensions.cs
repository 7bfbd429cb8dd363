/*
 * Stores a processable object's source id and name in page attributes. The string DataSourceName
 * attribute is created on first write; reading it back gives "" when it is missing or null.
 */
namespace Welletec.Reports.Builder
{
	internal static class PageExtensions
	{
		public static void SetMainObject(this Page page, ProcessableObject mainObject)
        {
            page.Attributes.SetDataSourceId(mainObject.SourceId);
            (page.Attributes["DataSourceName"] ?? page.Attributes.Add("DataSourceName", AttributeValueType.String)).Value = mainObject.Name;
        }

		public static string GetMainObjectName(this Page page)
        {
            var objNameAttr = page.Attributes["DataSourceName"];
            return objNameAttr?.Value != null ? objNameAttr.Value.ToString() : string.Empty;
        }
	}
}
