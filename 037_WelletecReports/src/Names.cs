/*
 * Collects fixed string keys used by the library. Most are attribute names in PascalCase, and a
 * few are lowercase names such as page_no and total_pages.
 */
namespace Welletec.Reports;

public static class Names
{
    /// <summary>
    /// These are const, so their values are compiled into every caller, and changing one means
    /// rebuilding those callers.
    /// </summary>
    public const string DATA_SOURCE_ID = "DataSourceId";
    public const string DATA_SOURCE_NAME = "DataSourceName";
    public const string TEMPLATE_ID = "TemplateId";
    public const string TEMPLATE_NAME = "TemplateName";
    public const string TEMPLATE_PAGE_INDEX = "TemplatePageIndex";

    /// <summary>
    /// These four use lowercase snake_case values, unlike the keys around them, so their exact
    /// spelling matters when matching.
    /// </summary>
    public const string PAGE_NO = "page_no";
    public const string TOTAL_PAGES = "total_pages";
    public const string SKV_NO = "skv_no";
    public const string TOTAL_SKV = "total_skv";

    public const string IS_OPERATIONAL = "IsOperational";
    public const string IS_METATEMPLATE = "IsMetaTemplate";
    public const string USED_SOURCE_OBJECT_IDS = "UsedSourceObjectIds";
    public const string DOC_CODE = "doc_code";

    public const string IGNORE_IN_STATISTICS = "IgnoreInStatistics";

    public const string EXTERNAL_ID_ATTRIBUTE = "ExternalId";

    public const string TECH_TEMPLATE_STATE_ATTRIBUTE = "TechTemplateState";

    public const string TECH_TEMPLATE_ORIGINAL_SOURCE_ID_ATTRIBUTE = "TechTemplateOriginalSourceId";
    public const string TECH_TEMPLATE_ORIGINAL_ID_ATTRIBUTE = "TechTemplateOriginalId";

    public const string PAGE_ESSENTIALS_ID = "PageEssentialsId";
    /// <summary>
    /// The constant's name differs from its value: CHANGES_LIST_ID stores the key LriId.
    /// </summary>
    public const string CHANGES_LIST_ID = "LriId";
    public const string BORDERS_STYLE = "BordersStyle";
    public const string CHANGE_BLOCK = "ChangeBlock";
    public const string IS_TTP_ATTRIBUTE = "IsTtp";

    public const string OPERATION_INDEX = "OperationIndex";
}
