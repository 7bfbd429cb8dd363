/*
 * Serves localized text by key. Each public static property passes one fixed key to GetString,
 * which asks a lazily built ResourceManager for that key in the culture held by Culture. When no
 * table has an entry for the key, GetString returns the property's fallback instead. The only
 * shared state is the cached manager and the Culture setting, and every property reads both on
 * each access, so no text is kept per key. No call order is required: the first property read
 * builds the manager, and a change to Culture applies from the next read onward.
 */
using System.Globalization;
using System.Resources;

namespace Welletec;

/// <summary>
/// A static class, so it has no instances. Every member shares the two static fields below, so a
/// Culture assigned by one caller changes what every other caller in the process reads afterward.
/// </summary>
public static class Resources {
    /// <summary>
    /// Holds the manager after it is first built. It stays null until something first reads
    /// ResourceManager, which happens on the first call to any text property through GetString.
    /// </summary>
    private static ResourceManager _ResourceManager;
    /// <summary>
    /// When this is null, ResourceManager.GetString uses the calling thread's CurrentUICulture, so
    /// two threads with different UI cultures can read different text from the same property.
    /// Assigning a value pins every lookup to that culture on all threads, and because the property
    /// is internal only code in this assembly can assign it. Example: with Culture set to de-DE,
    /// the manager tries de-DE, then de, then the neutral table in the main assembly, and the first
    /// table that has the key supplies the text.
    /// </summary>
    internal static CultureInfo Culture { get; set; }
    /// <summary>
    /// Created on first access; the base name comes from this type's full name
    /// ("Welletec.Resources"), so moving the class to another namespace or assembly changes where
    /// the table is looked for.
    /// </summary>
    public static ResourceManager ResourceManager => _ResourceManager ?? (_ResourceManager = new ResourceManager(typeof(Resources)));

    /// <summary>
    /// Every property does its lookup here, and because this method is private, outside code can
    /// reach only the keys that have a property or call the public ResourceManager directly.
    /// ResourceManager.GetString returns null when no table on the fallback chain has the key, and
    /// only then does the null-coalescing step return defaultValue. A key that exists with an empty
    /// stored value is returned as it is. Called without a second argument, this method returns
    /// null for a missing key, whereas every property below passes string.Empty.
    /// </summary>
    private static string GetString(string resourceKey, string defaultValue = null) {
        // Exceptions from the manager are not caught here. A missing neutral resource set raises
        // MissingManifestResourceException, and a key whose stored value is not a string raises
        // InvalidOperationException, so the fallback does not apply in either case. Keys are
        // case-sensitive because the manager's IgnoreCase is false by default.
        return ResourceManager.GetString(resourceKey, Culture) ?? defaultValue;
    }

/// <summary>
/// This is the pattern for every property that follows: the string literal is the key that is
/// looked up, not the property name. Renaming a property leaves its lookup unchanged. Editing a
/// literal, however, requires that it match a table entry exactly; otherwise the property returns
/// string.Empty with no error at build time or at run time.
/// </summary>
public static string AboutBoxTitle {
get {
  return GetString("AboutBoxTitle", string.Empty);
}
}
/// <summary>
/// The trailing underscore is part of the key, so "AboutBox_" and "AboutBoxTitle" are two separate
/// entries, and the table must spell each one exactly as written here.
/// </summary>
public static string AboutBox_ {
get {
  return GetString("AboutBox_", string.Empty);
}
}
public static string Add {
get {
  return GetString("Add", string.Empty);
}
}
/// <summary>
/// "Addition" and "Add" are separate lookups. When one is missing, the property returns an empty
/// string and does not fall back to the other entry.
/// </summary>
public static string Addition {
get {
  return GetString("Addition", string.Empty);
}
}
public static string All {
get {
  return GetString("All", string.Empty);
}
}
public static string AnyElement {
get {
  return GetString("AnyElement", string.Empty);
}
}
public static string Appearance {
get {
  return GetString("Appearance", string.Empty);
}
}
public static string Apply {
get {
  return GetString("Apply", string.Empty);
}
}
public static string Attribute {
get {
  return GetString("Attribute", string.Empty);
}
}
/// <summary>
/// Singular and plural forms such as "Attribute" and "Attributes" are separate keys. A table that
/// holds only one of them returns an empty string for the other.
/// </summary>
public static string Attributes {
get {
  return GetString("Attributes", string.Empty);
}
}
public static string Authorization {
get {
  return GetString("Authorization", string.Empty);
}
}
public static string Backward {
get {
  return GetString("Backward", string.Empty);
}
}
public static string Boolean {
get {
  return GetString("Boolean", string.Empty);
}
}
public static string Build {
get {
  return GetString("Build", string.Empty);
}
}
/// <summary>
/// The value is fetched again on every read. Code that copies it into a field at startup keeps the
/// old language after Culture changes, while code that reads the property each time picks up the
/// new culture.
/// </summary>
public static string Cancel {
get {
  return GetString("Cancel", string.Empty);
}
}
/// <summary>
/// Reading a property never depends on reading another one first. Each property does its own
/// manager call, so the order of the members in this class has no effect at run time.
/// </summary>
public static string ChangesWillBeAppliedAfterApplicationRestart {
get {
  return GetString("ChangesWillBeAppliedAfterApplicationRestart", string.Empty);
}
}
public static string Check {
get {
  return GetString("Check", string.Empty);
}
}
public static string Clear {
get {
  return GetString("Clear", string.Empty);
}
}
public static string Close {
get {
  return GetString("Close", string.Empty);
}
}
public static string Coincides {
get {
  return GetString("Coincides", string.Empty);
}
}
public static string CollapseAll {
get {
  return GetString("CollapseAll", string.Empty);
}
}
public static string Comment {
get {
  return GetString("Comment", string.Empty);
}
}
public static string Configurations {
get {
  return GetString("Configurations", string.Empty);
}
}
/// <summary>
/// "Configurations_" is a separate entry from "Configurations"; neither key is derived from the
/// other.
/// </summary>
public static string Configurations_ {
get {
  return GetString("Configurations_", string.Empty);
}
}
public static string Contains {
get {
  return GetString("Contains", string.Empty);
}
}
/// <summary>
/// "NotContains" is its own entry. Nothing in this class builds a negated key from "Contains", so
/// every negated form needs its own table entry and its own property.
/// </summary>
public static string NotContains {
get {
  return GetString("NotContains", string.Empty);
}
}
public static string Intersect {
get {
  return GetString("Intersect", string.Empty);
}
}
/// <summary>
/// Like "NotContains", "NotIntersect" is read directly from the table rather than composed from
/// "Intersect".
/// </summary>
public static string NotIntersect {
get {
  return GetString("NotIntersect", string.Empty);
}
}
public static string Copy {
get {
  return GetString("Copy", string.Empty);
}
}
public static string CopyrightAttention {
get {
  return GetString("CopyrightAttention", string.Empty);
}
}
public static string Cut {
get {
  return GetString("Cut", string.Empty);
}
}
/// <summary>
/// Keys are compared case-sensitively by default. An entry named "Database" would therefore not
/// satisfy this lookup for "DataBase", and the property would return an empty string.
/// </summary>
public static string DataBase {
get {
  return GetString("DataBase", string.Empty);
}
}
public static string DecreaseZoom {
get {
  return GetString("DecreaseZoom", string.Empty);
}
}
public static string Default {
get {
  return GetString("Default", string.Empty);
}
}
public static string Delete {
get {
  return GetString("Delete", string.Empty);
}
}
public static string Description {
get {
  return GetString("Description", string.Empty);
}
}
public static string Designation {
get {
  return GetString("Designation", string.Empty);
}
}
public static string Detailed {
get {
  return GetString("Detailed", string.Empty);
}
}
public static string DisplayInListForm {
get {
  return GetString("DisplayInListForm", string.Empty);
}
}
/// <summary>
/// Each display-form key, such as "DisplayInListWithGroupsForm", is looked up independently. Adding
/// a new form means adding both a table entry and a property with a matching literal.
/// </summary>
public static string DisplayInListWithGroupsForm {
get {
  return GetString("DisplayInListWithGroupsForm", string.Empty);
}
}
public static string DisplayInTableForm {
get {
  return GetString("DisplayInTableForm", string.Empty);
}
}
public static string DisplayInTileForm {
get {
  return GetString("DisplayInTileForm", string.Empty);
}
}
public static string DisplayName {
get {
  return GetString("DisplayName", string.Empty);
}
}
public static string Division {
get {
  return GetString("Division", string.Empty);
}
}
public static string Document {
get {
  return GetString("Document", string.Empty);
}
}
public static string Down {
get {
  return GetString("Down", string.Empty);
}
}
public static string Edit {
get {
  return GetString("Edit", string.Empty);
}
}
public static string Equal {
get {
  return GetString("Equal", string.Empty);
}
}
/// <summary>
/// "Error" and "Errors" further down are distinct keys. A culture table may provide one without the
/// other, and the missing one then reads as empty.
/// </summary>
public static string Error {
get {
  return GetString("Error", string.Empty);
}
}
public static string ErrorCode {
get {
  return GetString("ErrorCode", string.Empty);
}
}
public static string Exit {
get {
  return GetString("Exit", string.Empty);
}
}
public static string ExpandAll {
get {
  return GetString("ExpandAll", string.Empty);
}
}
public static string Favourited {
get {
  return GetString("Favourited", string.Empty);
}
}
/// <summary>
/// Lookup follows the fallback chain of the manager. For example, if a key exists only in a de
/// satellite table and Culture is en-US, the manager tries en-US, then en, then the neutral table,
/// and finds nothing, so the property returns an empty string.
/// </summary>
public static string File {
get {
  return GetString("File", string.Empty);
}
}
public static string Filter {
get {
  return GetString("Filter", string.Empty);
}
}
public static string Find {
get {
  return GetString("Find", string.Empty);
}
}
public static string Font {
get {
  return GetString("Font", string.Empty);
}
}
public static string Forward {
get {
  return GetString("Forward", string.Empty);
}
}
public static string Help {
get {
  return GetString("Help", string.Empty);
}
}
/// <summary>
/// Short keys such as "Id" go through the same path as long ones. The key is the exact
/// two-character literal shown.
/// </summary>
public static string Id {
get {
  return GetString("Id", string.Empty);
}
}
public static string Image {
get {
  return GetString("Image", string.Empty);
}
}
public static string IncreaseZoom {
get {
  return GetString("IncreaseZoom", string.Empty);
}
}
public static string Language {
get {
  return GetString("Language", string.Empty);
}
}
public static string Large {
get {
  return GetString("Large", string.Empty);
}
}
public static string Larger {
get {
  return GetString("Larger", string.Empty);
}
}
public static string LargerOrEqual {
get {
  return GetString("LargerOrEqual", string.Empty);
}
}
/// <summary>
/// "Less" and "LessOrEqual" are separate entries; the longer key does not fall back to the shorter
/// one.
/// </summary>
public static string Less {
get {
  return GetString("Less", string.Empty);
}
}
public static string LessOrEqual {
get {
  return GetString("LessOrEqual", string.Empty);
}
}
public static string List {
get {
  return GetString("List", string.Empty);
}
}
public static string ListWithGroups {
get {
  return GetString("ListWithGroups", string.Empty);
}
}
public static string Localizations {
get {
  return GetString("Localizations", string.Empty);
}
}
public static string LogicalAnd {
get {
  return GetString("LogicalAnd", string.Empty);
}
}
public static string LogicalGroup {
get {
  return GetString("LogicalGroup", string.Empty);
}
}
public static string LogicalOr {
get {
  return GetString("LogicalOr", string.Empty);
}
}
public static string MeasurementNature {
get {
  return GetString("MeasurementNature", string.Empty);
}
}
public static string MeasurementUnit {
get {
  return GetString("MeasurementUnit", string.Empty);
}
}
public static string Modulo {
get {
  return GetString("Modulo", string.Empty);
}
}
public static string MoveDown {
get {
  return GetString("MoveDown", string.Empty);
}
}
public static string MoveUp {
get {
  return GetString("MoveUp", string.Empty);
}
}
public static string Multiplication {
get {
  return GetString("Multiplication", string.Empty);
}
}
/// <summary>
/// "My" and "Of" are ordinary keys, and the two-letter length plays no part in the lookup.
/// </summary>
public static string My {
get {
  return GetString("My", string.Empty);
}
}
public static string Name {
get {
  return GetString("Name", string.Empty);
}
}
public static string New {
get {
  return GetString("New", string.Empty);
}
}
/// <summary>
/// "New_" and "New" are separate entries, and so are the other underscore pairs in this class, such
/// as "Open_", "Save_" and "SaveAs_".
/// </summary>
public static string New_ {
get {
  return GetString("New_", string.Empty);
}
}
public static string Next {
get {
  return GetString("Next", string.Empty);
}
}
public static string NextPage {
get {
  return GetString("NextPage", string.Empty);
}
}
public static string No {
get {
  return GetString("No", string.Empty);
}
}
public static string NotEqual {
get {
  return GetString("NotEqual", string.Empty);
}
}
public static string NothingFound {
get {
  return GetString("NothingFound", string.Empty);
}
}
public static string Number {
get {
  return GetString("Number", string.Empty);
}
}
public static string NumbersEnum {
get {
  return GetString("NumbersEnum", string.Empty);
}
}
public static string NumbersRange {
get {
  return GetString("NumbersRange", string.Empty);
}
}
public static string Of {
get {
  return GetString("Of", string.Empty);
}
}
/// <summary>
/// Setting Culture to CultureInfo.InvariantCulture makes this and every other property read only
/// from the neutral table in the main assembly.
/// </summary>
public static string Ok {
get {
  return GetString("Ok", string.Empty);
}
}
public static string Open {
get {
  return GetString("Open", string.Empty);
}
}
public static string Open_ {
get {
  return GetString("Open_", string.Empty);
}
}
public static string Page {
get {
  return GetString("Page", string.Empty);
}
}
public static string PageMode {
get {
  return GetString("PageMode", string.Empty);
}
}
public static string Parameters {
get {
  return GetString("Parameters", string.Empty);
}
}
public static string Partition {
get {
  return GetString("Partition", string.Empty);
}
}
public static string Password {
get {
  return GetString("Password", string.Empty);
}
}
public static string Paste {
get {
  return GetString("Paste", string.Empty);
}
}
public static string PathToFile {
get {
  return GetString("PathToFile", string.Empty);
}
}
public static string Port {
get {
  return GetString("Port", string.Empty);
}
}
public static string Prefix {
get {
  return GetString("Prefix", string.Empty);
}
}
public static string Previous {
get {
  return GetString("Previous", string.Empty);
}
}
public static string PreviousPage {
get {
  return GetString("PreviousPage", string.Empty);
}
}
public static string Print {
get {
  return GetString("Print", string.Empty);
}
}
public static string Properties {
get {
  return GetString("Properties", string.Empty);
}
}
public static string Property {
get {
  return GetString("Property", string.Empty);
}
}
public static string Recent {
get {
  return GetString("Recent", string.Empty);
}
}
public static string Redo {
get {
  return GetString("Redo", string.Empty);
}
}
public static string Report {
get {
  return GetString("Report", string.Empty);
}
}
public static string Save {
get {
  return GetString("Save", string.Empty);
}
}
/// <summary>
/// "Save_" is looked up on its own. If the table lacks it, the property returns an empty string
/// even when "Save" is present.
/// </summary>
public static string Save_ {
get {
  return GetString("Save_", string.Empty);
}
}
public static string SaveAs {
get {
  return GetString("SaveAs", string.Empty);
}
}
public static string SaveAs_ {
get {
  return GetString("SaveAs_", string.Empty);
}
}
public static string ScrollMode {
get {
  return GetString("ScrollMode", string.Empty);
}
}
public static string Search {
get {
  return GetString("Search", string.Empty);
}
}
public static string Select {
get {
  return GetString("Select", string.Empty);
}
}
public static string Send {
get {
  return GetString("Send", string.Empty);
}
}
public static string Server {
get {
  return GetString("Server", string.Empty);
}
}
public static string Shallow {
get {
  return GetString("Shallow", string.Empty);
}
}
public static string SpecialSymbol {
get {
  return GetString("SpecialSymbol", string.Empty);
}
}
public static string SpecialSymbols {
get {
  return GetString("SpecialSymbols", string.Empty);
}
}
public static string StartsWith {
get {
  return GetString("StartsWith", string.Empty);
}
}
/// <summary>
/// The property named String returns the entry for the key "String", exactly as any other property
/// returns its own key.
/// </summary>
public static string String {
get {
  return GetString("String", string.Empty);
}
}
public static string StringsEnum {
get {
  return GetString("StringsEnum", string.Empty);
}
}
public static string Subtraction {
get {
  return GetString("Subtraction", string.Empty);
}
}
public static string Table {
get {
  return GetString("Table", string.Empty);
}
}
public static string Tasks {
get {
  return GetString("Tasks", string.Empty);
}
}
public static string Themes {
get {
  return GetString("Themes", string.Empty);
}
}
public static string TwoPageMode {
get {
  return GetString("TwoPageMode", string.Empty);
}
}
public static string Type {
get {
  return GetString("Type", string.Empty);
}
}
public static string Undo {
get {
  return GetString("Undo", string.Empty);
}
}
public static string UnicodeSymbol {
get {
  return GetString("UnicodeSymbol", string.Empty);
}
}
public static string UnicodeSymbols {
get {
  return GetString("UnicodeSymbols", string.Empty);
}
}
public static string Invisible {
get {
  return GetString("Invisible", string.Empty);
}
}
public static string Up {
get {
  return GetString("Up", string.Empty);
}
}
public static string Update {
get {
  return GetString("Update", string.Empty);
}
}
public static string User {
get {
  return GetString("User", string.Empty);
}
}
public static string UserName {
get {
  return GetString("UserName", string.Empty);
}
}
public static string Value {
get {
  return GetString("Value", string.Empty);
}
}
/// <summary>
/// The six "ValueType_" keys are fixed literals. This class cannot build such a key from a suffix,
/// so a new value type needs both a table entry and a matching property.
/// </summary>
public static string ValueType_Binary {
get {
  return GetString("ValueType_Binary", string.Empty);
}
}
public static string ValueType_Double {
get {
  return GetString("ValueType_Double", string.Empty);
}
}
public static string ValueType_Integer {
get {
  return GetString("ValueType_Integer", string.Empty);
}
}
public static string ValueType_Long {
get {
  return GetString("ValueType_Long", string.Empty);
}
}
public static string ValueType_String {
get {
  return GetString("ValueType_String", string.Empty);
}
}
public static string ValueType_Text {
get {
  return GetString("ValueType_Text", string.Empty);
}
}
/// <summary>
/// Because the public ResourceManager is exposed, callers can fetch keys that have no property
/// here. Such calls bypass this class's Culture and empty-string fallback unless the caller passes
/// them explicitly.
/// </summary>
public static string Version {
get {
  return GetString("Version", string.Empty);
}
}
public static string Visibility {
get {
  return GetString("Visibility", string.Empty);
}
}
public static string Visible {
get {
  return GetString("Visible", string.Empty);
}
}
public static string WebSiteAddress {
get {
  return GetString("WebSiteAddress", string.Empty);
}
}
public static string WindowsAuthorization {
get {
  return GetString("WindowsAuthorization", string.Empty);
}
}
public static string Yes {
get {
  return GetString("Yes", string.Empty);
}
}
public static string RadiansDesignation {
get {
  return GetString("RadiansDesignation", string.Empty);
}
}
public static string ApplicationIsClosed {
get {
  return GetString("ApplicationIsClosed", string.Empty);
}
}
public static string ApplicationIsRunning {
get {
  return GetString("ApplicationIsRunning", string.Empty);
}
}
public static string DatabaseNotContainTableWithVersionOrAccessDenied {
get {
  return GetString("DatabaseNotContainTableWithVersionOrAccessDenied", string.Empty);
}
}
public static string DatabaseWithVersionInfo_NotSupported {
get {
  return GetString("DatabaseWithVersionInfo_NotSupported", string.Empty);
}
}
/// <summary>
/// This key is a separate entry from "ChangesWillBeAppliedAfterApplicationRestart" above, and
/// neither is used as a fallback for the other.
/// </summary>
public static string AttentionChangesWillBeAppliedAfterApplicationRestart {
get {
  return GetString("AttentionChangesWillBeAppliedAfterApplicationRestart", string.Empty);
}
}
public static string CollapseAllGroupsDescription {
get {
  return GetString("CollapseAllGroupsDescription", string.Empty);
}
}
public static string CopySelectedTextDescription {
get {
  return GetString("CopySelectedTextDescription", string.Empty);
}
}
public static string CutSelectedTextDescription {
get {
  return GetString("CutSelectedTextDescription", string.Empty);
}
}
public static string ExpandAllGroupsDescription {
get {
  return GetString("ExpandAllGroupsDescription", string.Empty);
}
}
public static string OpenApplicationHelpDescription {
get {
  return GetString("OpenApplicationHelpDescription", string.Empty);
}
}
public static string RepeatRequestLicenseQuestion {
get {
  return GetString("RepeatRequestLicenseQuestion", string.Empty);
}
}
/// <summary>
/// Long keys are matched character for character. A single differing character yields an empty
/// string rather than the nearest entry.
/// </summary>
public static string AngleRecordingFormatNotDefinedOrNotSupported {
get {
  return GetString("AngleRecordingFormatNotDefinedOrNotSupported", string.Empty);
}
}
public static string ErrorApplyingAppearance {
get {
  return GetString("ErrorApplyingAppearance", string.Empty);
}
}
public static string ErrorApplyingLocalization {
get {
  return GetString("ErrorApplyingLocalization", string.Empty);
}
}
public static string CheckProductLicense {
get {
  return GetString("CheckProductLicense", string.Empty);
}
}
public static string CollectionIsEmpty {
get {
  return GetString("CollectionIsEmpty", string.Empty);
}
}
public static string CollectionWasChangedWhileIterating {
get {
  return GetString("CollectionWasChangedWhileIterating", string.Empty);
}
}
public static string ErrorCommunicationWithIntegrator {
get {
  return GetString("ErrorCommunicationWithIntegrator", string.Empty);
}
}
public static string ErrorConnectingToIntegrator {
get {
  return GetString("ErrorConnectingToIntegrator", string.Empty);
}
}
public static string CouldNotFindTokenAtIndex {
get {
  return GetString("CouldNotFindTokenAtIndex", string.Empty);
}
}
public static string ErrorCreatingConfigurationFile {
get {
  return GetString("ErrorCreatingConfigurationFile", string.Empty);
}
}
public static string DataFormatNotSupported {
get {
  return GetString("DataFormatNotSupported", string.Empty);
}
}
public static string DocumentHasIncorrectFormat {
get {
  return GetString("DocumentHasIncorrectFormat", string.Empty);
}
}
public static string EnumerationEnded {
get {
  return GetString("EnumerationEnded", string.Empty);
}
}
public static string EnumerationNotStarted {
get {
  return GetString("EnumerationNotStarted", string.Empty);
}
}
public static string EnumeratorNotInitialized {
get {
  return GetString("EnumeratorNotInitialized", string.Empty);
}
}
public static string ExpectedColonAtIndex {
get {
  return GetString("ExpectedColonAtIndex", string.Empty);
}
}
/// <summary>
/// "File_NotFound" and "FileNotFound" on the next property are two distinct keys, and each must
/// exist in the table on its own.
/// </summary>
public static string File_NotFound {
get {
  return GetString("File_NotFound", string.Empty);
}
}
public static string FileNotFound {
get {
  return GetString("FileNotFound", string.Empty);
}
}
public static string ErrorKeyGestureHandling {
get {
  return GetString("ErrorKeyGestureHandling", string.Empty);
}
}
public static string ErrorLoadingApplicationComponent {
get {
  return GetString("ErrorLoadingApplicationComponent", string.Empty);
}
}
public static string ErrorLoadingBLToolkit {
get {
  return GetString("ErrorLoadingBLToolkit", string.Empty);
}
}
public static string ErrorLoadingFileFromResources {
get {
  return GetString("ErrorLoadingFileFromResources", string.Empty);
}
}
public static string LowerBoundGreaterThanUpperBound {
get {
  return GetString("LowerBoundGreaterThanUpperBound", string.Empty);
}
}
public static string MinutesCantBeNegativeIfDegreesNotEqualsZero {
get {
  return GetString("MinutesCantBeNegativeIfDegreesNotEqualsZero", string.Empty);
}
}
public static string NameDoesNotMatchRequiredFormat {
get {
  return GetString("NameDoesNotMatchRequiredFormat", string.Empty);
}
}
public static string NotConnectedToIntegrator {
get {
  return GetString("NotConnectedToIntegrator", string.Empty);
}
}
public static string ErrorOpeningFile {
get {
  return GetString("ErrorOpeningFile", string.Empty);
}
}
public static string ErrorOpeningHelp {
get {
  return GetString("ErrorOpeningHelp", string.Empty);
}
}
public static string RangesNoOverlaps {
get {
  return GetString("RangesNoOverlaps", string.Empty);
}
}
public static string ErrorReadingConfigurationFile {
get {
  return GetString("ErrorReadingConfigurationFile", string.Empty);
}
}
public static string ErrorSavingConfigurationFile {
get {
  return GetString("ErrorSavingConfigurationFile", string.Empty);
}
}
public static string ErrorScriptAssemblyLoading {
get {
  return GetString("ErrorScriptAssemblyLoading", string.Empty);
}
}
public static string ErrorAssemblyLoading {
get {
  return GetString("ErrorAssemblyLoading", string.Empty);
}
}
public static string Class_NotFound {
get {
  return GetString("Class_NotFound", string.Empty);
}
}
public static string ErrorScriptCompilation {
get {
  return GetString("ErrorScriptCompilation", string.Empty);
}
}
/// <summary>
/// The stored text is returned unchanged: this class fills no arguments into it. Any placeholder
/// substitution is up to the caller.
/// </summary>
public static string ScriptCompilationErrorFormat {
get {
  return GetString("ScriptCompilationErrorFormat", string.Empty);
}
}
public static string ScriptCompilationRequired {
get {
  return GetString("ScriptCompilationRequired", string.Empty);
}
}
public static string ErrorCreateClass_Object {
get {
  return GetString("ErrorCreateClass_Object", string.Empty);
}
}
public static string ErrorInvokeMethod_ {
get {
  return GetString("ErrorInvokeMethod_", string.Empty);
}
}
public static string ClassMember_NotFound {
get {
  return GetString("ClassMember_NotFound", string.Empty);
}
}
public static string Method_NotFoundInClass_ {
get {
  return GetString("Method_NotFoundInClass_", string.Empty);
}
}
public static string SecondsCantBeNegativeIfDegreesNotEqualsZero {
get {
  return GetString("SecondsCantBeNegativeIfDegreesNotEqualsZero", string.Empty);
}
}
public static string SecondsCantBeNegativeIfMinutesNotEqualsZero {
get {
  return GetString("SecondsCantBeNegativeIfMinutesNotEqualsZero", string.Empty);
}
}
public static string TooSmallCapacity {
get {
  return GetString("TooSmallCapacity", string.Empty);
}
}
public static string TypeIsNotGeneric {
get {
  return GetString("TypeIsNotGeneric", string.Empty);
}
}
public static string TypeIsNotPublic {
get {
  return GetString("TypeIsNotPublic", string.Empty);
}
}
public static string UnexpectedlyReachedEndOfString {
get {
  return GetString("UnexpectedlyReachedEndOfString", string.Empty);
}
}
/// <summary>
/// "UnexpectedlyReachedEndOfStringInNumber" is looked up on its own; it does not fall back to
/// "UnexpectedlyReachedEndOfString" when missing.
/// </summary>
public static string UnexpectedlyReachedEndOfStringInNumber {
get {
  return GetString("UnexpectedlyReachedEndOfStringInNumber", string.Empty);
}
}
public static string UnrecognizedTokenAtIndex {
get {
  return GetString("UnrecognizedTokenAtIndex", string.Empty);
}
}
public static string ValueDoesNotFit {
get {
  return GetString("ValueDoesNotFit", string.Empty);
}
}
public static string ValueHasIncorrectFormat {
get {
  return GetString("ValueHasIncorrectFormat", string.Empty);
}
}
public static string ValueIsNotDouble {
get {
  return GetString("ValueIsNotDouble", string.Empty);
}
}
public static string ValueIsNotInteger {
get {
  return GetString("ValueIsNotInteger", string.Empty);
}
}
public static string ValueIsNotNumber {
get {
  return GetString("ValueIsNotNumber", string.Empty);
}
}
public static string ValueMustBeInRange {
get {
  return GetString("ValueMustBeInRange", string.Empty);
}
}
public static string ValueRequired {
get {
  return GetString("ValueRequired", string.Empty);
}
}
public static string ColorHasIncorrectFormat {
get {
  return GetString("ColorHasIncorrectFormat", string.Empty);
}
}
public static string DataHasErrors {
get {
  return GetString("DataHasErrors", string.Empty);
}
}
/// <summary>
/// The key is the literal exactly as written, including its spelling. A table entry spelled any
/// other way would not be found, and the property would return an empty string.
/// </summary>
public static string IdentifierOfComparisionParameterNotDefined {
get {
  return GetString("IdentifierOfComparisionParameterNotDefined", string.Empty);
}
}
public static string NameOfComparisionParameterNotDefined {
get {
  return GetString("NameOfComparisionParameterNotDefined", string.Empty);
}
}
public static string Object_AttributeNameContainsInvalidCharacters {
get {
  return GetString("Object_AttributeNameContainsInvalidCharacters", string.Empty);
}
}
public static string Object_AttributeNameEmpty {
get {
  return GetString("Object_AttributeNameEmpty", string.Empty);
}
}
public static string Object_CollectionAlreadyContainsObjectWithSomeId {
get {
  return GetString("Object_CollectionAlreadyContainsObjectWithSomeId", string.Empty);
}
}
public static string Object_DataIsNotAttributeRepresentation {
get {
  return GetString("Object_DataIsNotAttributeRepresentation", string.Empty);
}
}
public static string Object_DataIsNotAttributesCollectionRepresentation {
get {
  return GetString("Object_DataIsNotAttributesCollectionRepresentation", string.Empty);
}
}
public static string Object_DataIsNotObjectRepresentation {
get {
  return GetString("Object_DataIsNotObjectRepresentation", string.Empty);
}
}
public static string Object_DataIsNotObjectsCollectionRepresentation {
get {
  return GetString("Object_DataIsNotObjectsCollectionRepresentation", string.Empty);
}
}
public static string Object_ObjectClassNameContainsInvalidCharacters {
get {
  return GetString("Object_ObjectClassNameContainsInvalidCharacters", string.Empty);
}
}
public static string Object_ObjectClassNameNotPresent {
get {
  return GetString("Object_ObjectClassNameNotPresent", string.Empty);
}
}
public static string Object_ObjectIdContainsInvalidCharacters {
get {
  return GetString("Object_ObjectIdContainsInvalidCharacters", string.Empty);
}
}
public static string Table_DataIsNotCellRepresentation {
get {
  return GetString("Table_DataIsNotCellRepresentation", string.Empty);
}
}
public static string Table_DataIsNotColumnRepresentation {
get {
  return GetString("Table_DataIsNotColumnRepresentation", string.Empty);
}
}
public static string Table_DataIsNotColumnsCollectionRepresentation {
get {
  return GetString("Table_DataIsNotColumnsCollectionRepresentation", string.Empty);
}
}
public static string Table_DataIsNotRowRepresentation {
get {
  return GetString("Table_DataIsNotRowRepresentation", string.Empty);
}
}
public static string Table_DataIsNotRowsCollectionRepresentation {
get {
  return GetString("Table_DataIsNotRowsCollectionRepresentation", string.Empty);
}
}
public static string Table_DataIsNotStyleRepresentation {
get {
  return GetString("Table_DataIsNotStyleRepresentation", string.Empty);
}
}
public static string Table_DataIsNotStylesCollectionRepresentation {
get {
  return GetString("Table_DataIsNotStylesCollectionRepresentation", string.Empty);
}
}
public static string Table_DataIsNotTableRepresentation {
get {
  return GetString("Table_DataIsNotTableRepresentation", string.Empty);
}
}
public static string Table_StyleNameContainsInvalidCharacters {
get {
  return GetString("Table_StyleNameContainsInvalidCharacters", string.Empty);
}
}
public static string Table_StyleNameEmpty {
get {
  return GetString("Table_StyleNameEmpty", string.Empty);
}
}
/// <summary>
/// The same rule applies here: the table entry must match "Table_ToFewCellsInRow" character for
/// character for the lookup to succeed.
/// </summary>
public static string Table_ToFewCellsInRow {
get {
  return GetString("Table_ToFewCellsInRow", string.Empty);
}
}
public static string Table_ToManyCellsInRow {
get {
  return GetString("Table_ToManyCellsInRow", string.Empty);
}
}
public static string UnknownConnectionStringFormat {
get {
  return GetString("UnknownConnectionStringFormat", string.Empty);
}
}
public static string ApplicationProfileNameMustNotBeEmpty {
get {
  return GetString("ApplicationProfileNameMustNotBeEmpty", string.Empty);
}
}
public static string CommonNodeNameChangingIsNotSupported {
get {
  return GetString("CommonNodeNameChangingIsNotSupported", string.Empty);
}
}
public static string ConfigurationFileNotFound {
get {
  return GetString("ConfigurationFileNotFound", string.Empty);
}
}
public static string DeletingCommonSectionIsNotAllowed {
get {
  return GetString("DeletingCommonSectionIsNotAllowed", string.Empty);
}
}
public static string DeletingCurrentUserSectionIsNotAllowed {
get {
  return GetString("DeletingCurrentUserSectionIsNotAllowed", string.Empty);
}
}
public static string FailedToCheckProfile {
get {
  return GetString("FailedToCheckProfile", string.Empty);
}
}
public static string FailedToCreateProfile {
get {
  return GetString("FailedToCreateProfile", string.Empty);
}
}
public static string FailedToCreateProfileNode {
get {
  return GetString("FailedToCreateProfileNode", string.Empty);
}
}
public static string FailedToCreateProfileParameter {
get {
  return GetString("FailedToCreateProfileParameter", string.Empty);
}
}
public static string FailedToDeleteProfile {
get {
  return GetString("FailedToDeleteProfile", string.Empty);
}
}
public static string FailedToDeleteProfileNode {
get {
  return GetString("FailedToDeleteProfileNode", string.Empty);
}
}
public static string FailedToDeleteProfileParameter {
get {
  return GetString("FailedToDeleteProfileParameter", string.Empty);
}
}
public static string FailedToGetReliableDatabaseVersionInformation {
get {
  return GetString("FailedToGetReliableDatabaseVersionInformation", string.Empty);
}
}
public static string FailedToModifyProfileName {
get {
  return GetString("FailedToModifyProfileName", string.Empty);
}
}
public static string FailedToOpenProfile {
get {
  return GetString("FailedToOpenProfile", string.Empty);
}
}
public static string FailedToReadProfileNode {
get {
  return GetString("FailedToReadProfileNode", string.Empty);
}
}
public static string FailedToReadProfileNodeChildNodes {
get {
  return GetString("FailedToReadProfileNodeChildNodes", string.Empty);
}
}
public static string FailedToReadProfileNodeParameters {
get {
  return GetString("FailedToReadProfileNodeParameters", string.Empty);
}
}
public static string FailedToReadProfileParameter {
get {
  return GetString("FailedToReadProfileParameter", string.Empty);
}
}
public static string FailedToReadProfileParameterValue {
get {
  return GetString("FailedToReadProfileParameterValue", string.Empty);
}
}
public static string FailedToReadProfilesList {
get {
  return GetString("FailedToReadProfilesList", string.Empty);
}
}
public static string FailedToWriteProfileNode {
get {
  return GetString("FailedToWriteProfileNode", string.Empty);
}
}
public static string FailedToWriteProfileParameter {
get {
  return GetString("FailedToWriteProfileParameter", string.Empty);
}
}
public static string FailedToWriteProfileParameterValue {
get {
  return GetString("FailedToWriteProfileParameterValue", string.Empty);
}
}
public static string Node_NotFoundInProfile {
get {
  return GetString("Node_NotFoundInProfile", string.Empty);
}
}
public static string NodeNameMustNotBeEmpty {
get {
  return GetString("NodeNameMustNotBeEmpty", string.Empty);
}
}
public static string NodeWithSomeNameAlreadyExists {
get {
  return GetString("NodeWithSomeNameAlreadyExists", string.Empty);
}
}
/// <summary>
/// "Parameter_NotFoundInProfile" and "ParameterNotFoundInProfile" on the next property are distinct
/// entries, each read by its own property.
/// </summary>
public static string Parameter_NotFoundInProfile {
get {
  return GetString("Parameter_NotFoundInProfile", string.Empty);
}
}
public static string ParameterNotFoundInProfile {
get {
  return GetString("ParameterNotFoundInProfile", string.Empty);
}
}
public static string ParameterValueNotSet {
get {
  return GetString("ParameterValueNotSet", string.Empty);
}
}
public static string ParameterWithSomeNameAlreadyExists {
get {
  return GetString("ParameterWithSomeNameAlreadyExists", string.Empty);
}
}
public static string ProfileWithId_NotFound {
get {
  return GetString("ProfileWithId_NotFound", string.Empty);
}
}
public static string UnableToDetermineCODPath {
get {
  return GetString("UnableToDetermineCODPath", string.Empty);
}
}
public static string UnableToReadProfilesConfigurationFile {
get {
  return GetString("UnableToReadProfilesConfigurationFile", string.Empty);
}
}
public static string UnableToWriteProfilesConfigurationFile {
get {
  return GetString("UnableToWriteProfilesConfigurationFile", string.Empty);
}
}
public static string UnsupportedParameterValueType {
get {
  return GetString("UnsupportedParameterValueType", string.Empty);
}
}
public static string UnsupportedRepositoryVersion {
get {
  return GetString("UnsupportedRepositoryVersion", string.Empty);
}
}
public static string UserNodeNameChangingIsNotSupported {
get {
  return GetString("UserNodeNameChangingIsNotSupported", string.Empty);
}
}
public static string LicenseCheckingError {
get {
  return GetString("LicenseCheckingError", string.Empty);
}
}
public static string LicenseExpired {
get {
  return GetString("LicenseExpired", string.Empty);
}
}
public static string LicenseFail {
get {
  return GetString("LicenseFail", string.Empty);
}
}
public static string LicenseObtainedSuccess {
get {
  return GetString("LicenseObtainedSuccess", string.Empty);
}
}
public static string LicenseUnavailable {
get {
  return GetString("LicenseUnavailable", string.Empty);
}
}
public static string PathToDocumentationNotFound {
get {
  return GetString("PathToDocumentationNotFound", string.Empty);
}
}
public static string Common {
get {
  return GetString("Common", string.Empty);
}
}
public static string Commons {
get {
  return GetString("Commons", string.Empty);
}
}
public static string OpenedConnections {
get {
  return GetString("OpenedConnections", string.Empty);
}
}
public static string Additional {
get {
  return GetString("Additional", string.Empty);
}
}
/// <summary>
/// "Additional_m" is a separate key from "Additional" above, and its suffix is matched literally
/// like the rest of the key.
/// </summary>
public static string Additional_m {
get {
  return GetString("Additional_m", string.Empty);
}
}
public static string ConnectionIdleLifeTime {
get {
  return GetString("ConnectionIdleLifeTime", string.Empty);
}
}
public static string ConnectionPruningInterval {
get {
  return GetString("ConnectionPruningInterval", string.Empty);
}
}
public static string RootNodeDoesNotBelongToTheCurrentProfile {
get {
  return GetString("RootNodeDoesNotBelongToTheCurrentProfile", string.Empty);
}
}
public static string FunctionNameMustNotBeEmpty {
get {
  return GetString("FunctionNameMustNotBeEmpty", string.Empty);
}
}
public static string VariableNameMustNotBeEmpty {
get {
  return GetString("VariableNameMustNotBeEmpty", string.Empty);
}
}
public static string ParameterNameMustNotBeEmpty {
get {
  return GetString("ParameterNameMustNotBeEmpty", string.Empty);
}
}
public static string NameCanOnlyContainLettersNumbersAndUnderscores {
get {
  return GetString("NameCanOnlyContainLettersNumbersAndUnderscores", string.Empty);
}
}
public static string NameCanNotConsistOnlyOfNumbersAndUnderscores {
get {
  return GetString("NameCanNotConsistOnlyOfNumbersAndUnderscores", string.Empty);
}
}
public static string LastName {
get {
  return GetString("LastName", string.Empty);
}
}
public static string FirstName {
get {
  return GetString("FirstName", string.Empty);
}
}
/// <summary>
/// "LastName", "FirstName" and "Patronymic" each need their own entry in every culture that should
/// show them. A missing one reads as an empty string while the others still resolve.
/// </summary>
public static string Patronymic {
get {
  return GetString("Patronymic", string.Empty);
}
}
public static string Phone {
get {
  return GetString("Phone", string.Empty);
}
}
public static string Login {
get {
  return GetString("Login", string.Empty);
}
}
public static string Role {
get {
  return GetString("Role", string.Empty);
}
}
public static string ContactInformation {
get {
  return GetString("ContactInformation", string.Empty);
}
}
public static string Email {
get {
  return GetString("Email", string.Empty);
}
}
public static string InstantMessaging {
get {
  return GetString("InstantMessaging", string.Empty);
}
}
public static string Website {
get {
  return GetString("Website", string.Empty);
}
}
public static string AdditionalInformation {
get {
  return GetString("AdditionalInformation", string.Empty);
}
}
public static string Account {
get {
  return GetString("Account", string.Empty);
}
}
public static string AccountParameters {
get {
  return GetString("AccountParameters", string.Empty);
}
}
public static string Guest {
get {
  return GetString("Guest", string.Empty);
}
}
public static string Guests {
get {
  return GetString("Guests", string.Empty);
}
}
/// <summary>
/// The manager caches the resource sets it loads, so repeated reads of the same property after the
/// first one do not reload the table from the assembly.
/// </summary>
public static string TypeOfAssigningValueDoesNotMatchTypeOfParameterValue {
get {
  return GetString("TypeOfAssigningValueDoesNotMatchTypeOfParameterValue", string.Empty);
}
}
public static string UnsupportedValueType {
get {
  return GetString("UnsupportedValueType", string.Empty);
}
}
public static string DeleteAll {
get {
  return GetString("DeleteAll", string.Empty);
}
}
public static string NoDatabaseWithThisNameFound {
get {
  return GetString("NoDatabaseWithThisNameFound", string.Empty);
}
}
public static string Roles {
get {
  return GetString("Roles", string.Empty);
}
}
public static string Permission {
get {
  return GetString("Permission", string.Empty);
}
}
public static string Permissions {
get {
  return GetString("Permissions", string.Empty);
}
}
public static string Privilege {
get {
  return GetString("Privilege", string.Empty);
}
}
public static string Privileges {
get {
  return GetString("Privileges", string.Empty);
}
}
public static string ConnectionStringHasInvalidFormat {
get {
  return GetString("ConnectionStringHasInvalidFormat", string.Empty);
}
}
public static string ConnectionStringHasInvalidFormatOrDatabaseTypeNotSupported {
get {
  return GetString("ConnectionStringHasInvalidFormatOrDatabaseTypeNotSupported", string.Empty);
}
}
public static string FailedToConnectToDatabase {
get {
  return GetString("FailedToConnectToDatabase", string.Empty);
}
}
public static string FailedToCreateTemporaryDirectory {
get {
  return GetString("FailedToCreateTemporaryDirectory", string.Empty);
}
}
public static string DatabaseConnectionParametersAreNotSet {
get {
  return GetString("DatabaseConnectionParametersAreNotSet", string.Empty);
}
}
public static string DataBaseTypeNotSupported {
get {
  return GetString("DataBaseTypeNotSupported", string.Empty);
}
}
public static string CheckConnectionParameters {
get {
  return GetString("CheckConnectionParameters", string.Empty);
}
}
public static string FailedToLoadData {
get {
  return GetString("FailedToLoadData", string.Empty);
}
}
public static string FailedToWriteDatabaseConnectionString {
get {
  return GetString("FailedToWriteDatabaseConnectionString", string.Empty);
}
}
public static string ConnectionToConfigurationStorageIsNotEstablished {
get {
  return GetString("ConnectionToConfigurationStorageIsNotEstablished", string.Empty);
}
}
public static string FailedToSaveConfiguration {
get {
  return GetString("FailedToSaveConfiguration", string.Empty);
}
}
/// <summary>
/// "Errors" is read separately from "Error", so a culture table that has only one of them returns
/// an empty string for the other.
/// </summary>
public static string Errors {
get {
  return GetString("Errors", string.Empty);
}
}
public static string PleaseWait {
get {
  return GetString("PleaseWait", string.Empty);
}
}
public static string Profiles {
get {
  return GetString("Profiles", string.Empty);
}
}
public static string FailedToReadDatabaseConnectionString {
get {
  return GetString("FailedToReadDatabaseConnectionString", string.Empty);
}
}
public static string DatabaseNotSupported {
get {
  return GetString("DatabaseNotSupported", string.Empty);
}
}
public static string DatabaseRequiredUpdate {
get {
  return GetString("DatabaseRequiredUpdate", string.Empty);
}
}
public static string FailedToGetDatabaseStatus {
get {
  return GetString("FailedToGetDatabaseStatus", string.Empty);
}
}
public static string ProfilesRepository {
get {
  return GetString("ProfilesRepository", string.Empty);
}
}
public static string DatabaseCorrespondsToCurrentVersion {
get {
  return GetString("DatabaseCorrespondsToCurrentVersion", string.Empty);
}
}
public static string DatabaseIsNotExists {
get {
  return GetString("DatabaseIsNotExists", string.Empty);
}
}
public static string Further {
get {
  return GetString("Further", string.Empty);
}
}
public static string Messages {
get {
  return GetString("Messages", string.Empty);
}
}
public static string ApplicationCannotWork {
get {
  return GetString("ApplicationCannotWork", string.Empty);
}
}
public static string DatabaseStructureOrVersionDoesNotMatchRequired {
get {
  return GetString("DatabaseStructureOrVersionDoesNotMatchRequired", string.Empty);
}
}
public static string DatabaseNotFound {
get {
  return GetString("DatabaseNotFound", string.Empty);
}
}
/// <summary>
/// The letters "COD" in this key are matched exactly as written, and the same holds for
/// "CODDirectoryDoesNotExist" and "UnableToDetermineCODPath".
/// </summary>
public static string CODDirectoryDoesNotExist {
get {
  return GetString("CODDirectoryDoesNotExist", string.Empty);
}
}
public static string NotEnoughRightsToWriteToCODDirectory {
get {
  return GetString("NotEnoughRightsToWriteToCODDirectory", string.Empty);
}
}
public static string Minimum {
get {
  return GetString("Minimum", string.Empty);
}
}
public static string Maximum {
get {
  return GetString("Maximum", string.Empty);
}
}
public static string FailedToReadProfile {
get {
  return GetString("FailedToReadProfile", string.Empty);
}
}
public static string FailedToReadProfileSections {
get {
  return GetString("FailedToReadProfileSections", string.Empty);
}
}
public static string ProfileNodeParentNodeNotFound {
get {
  return GetString("ProfileNodeParentNodeNotFound", string.Empty);
}
}
public static string ProfileWithId_AlreadyExists {
get {
  return GetString("ProfileWithId_AlreadyExists", string.Empty);
}
}
public static string DataDoesNotMeetTheRequirements {
get {
  return GetString("DataDoesNotMeetTheRequirements", string.Empty);
}
}
public static string ProfileNodeNotFoundByPath {
get {
  return GetString("ProfileNodeNotFoundByPath", string.Empty);
}
}
public static string ProfileParameterParentNodeNotFound {
get {
  return GetString("ProfileParameterParentNodeNotFound", string.Empty);
}
}
public static string FailedToCreateSymbolsSet {
get {
  return GetString("FailedToCreateSymbolsSet", string.Empty);
}
}
public static string FailedToDeleteSymbolsSet {
get {
  return GetString("FailedToDeleteSymbolsSet", string.Empty);
}
}
public static string FailedToReadSymbolsSets {
get {
  return GetString("FailedToReadSymbolsSets", string.Empty);
}
}
public static string FailedToReadSymbolsSet {
get {
  return GetString("FailedToReadSymbolsSet", string.Empty);
}
}
public static string FailedToRenameSymbolsSet {
get {
  return GetString("FailedToRenameSymbolsSet", string.Empty);
}
}
/// <summary>
/// Keys that share the "SymbolsSet" stem are still independent entries, and each property below
/// reads its own key.
/// </summary>
public static string SymbolsSetWithSameNameAlreadyExist {
get {
  return GetString("SymbolsSetWithSameNameAlreadyExist", string.Empty);
}
}
public static string FailedToSaveSymbolsSet {
get {
  return GetString("FailedToSaveSymbolsSet", string.Empty);
}
}
/// <summary>
/// This is the last property and follows the same rule as the others: a missing
/// "FailedToReadSymbolsSetsFromXml" entry returns string.Empty, while a stored value that is not a
/// string raises InvalidOperationException from the manager.
/// </summary>
public static string FailedToReadSymbolsSetsFromXml {
get {
  return GetString("FailedToReadSymbolsSetsFromXml", string.Empty);
}
}
}
