namespace Welletec.Polynom.Web.Localization;

/// <summary>
/// Display names of request fields, used in validation messages.
/// </summary>
public static class LocalizedStrings
{
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_ALIAS = "Concept property source";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_ALIAS_ID = "Concept property source identifier";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_ALIAS_TYPE_ID = "Concept property source type";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_DEFAULT_MEASURE_UNIT = "Default measure unit";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_DEFAULT_VALUE = "Default value";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_DEFAULT_IF_EMPTY = "Default if empty";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_DISPLAYED_FOR_SELECTION = "Displayed for selection";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_DYNAMIC = "Dynamic";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_HIDDEN = "Hidden";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_INDEXABLE = "Indexable";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_MANDATORY = "Mandatory";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_NAME_MANUALLY_SET = "Name set manually";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_READ_ONLY = "Read only";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_SET_BEFORE_APPLYING = "Set before applying";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_IS_SPECIAL = "Special";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_EDIT_POSITION = "Position";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_FORMULA_OWNER = "Formula owner";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_FORMULA_OWNER_ID = "Formula owner identifier";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_FORMULA_OWNER_TYPE = "Formula owner type";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_FORMULA_REFERENCE = "Formula reference";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_FORMULA_REFERENCE_ID = "Formula reference identifier";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_FORMULA_REFERENCE_TYPE = "Formula reference type";
    public const string VALIDATION_CONCEPT_PROPERTY_SOURCE_IS_UNIQUE = "Unique";
}
