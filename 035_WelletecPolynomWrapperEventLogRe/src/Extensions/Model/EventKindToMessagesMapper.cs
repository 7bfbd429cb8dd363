/*
 * Builds a lookup from each event-log record kind to the text its message is made from, and
 * exposes that lookup through one public property. All the work happens in the constructor, in two
 * passes. The first pass is a long run of explicit assignments that pull strings from the
 * generated resource class. The second pass sweeps every declared kind, asks the resource manager
 * for a string named exactly like the kind, and adds it only where the kind has no entry yet.
 * Explicit entries therefore always win over the name-based sweep, and a kind that neither pass
 * covers has no key at all. The strings are read once, under the resource class's culture at
 * construction time, so the table is a snapshot that this class never refreshes.
 */
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.Resources;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model
{
    /// <summary>
    /// Owns a single dictionary per instance and has no behaviour beyond filling it in the
    /// constructor and handing it out. Each constructor call reads the resources anew. Two
    /// instances built while the resource culture differed can therefore hold texts in different
    /// languages, and neither follows later culture changes. This class offers no method to add,
    /// remove or reload an entry. Any change to the table after construction happens only through
    /// the dictionary the property returns.
    /// </summary>
    public class EventKindToMessagesMapper : IEventKindToMessagesMapper
    {
        /// <summary>
        /// Returns the same dictionary instance the constructor filled, not a copy. A caller that
        /// adds, replaces or removes an entry changes what every other user of this mapper sees.
        /// The readonly modifier on the backing field only stops the field itself from being
        /// reassigned; it does not stop changes to the dictionary's contents. Reading a kind with
        /// the indexer throws KeyNotFoundException when neither constructor pass produced an entry
        /// for it. TryGetValue instead returns false. Enumeration order of a Dictionary is not part
        /// of its contract, so callers should not depend on entries coming back in the order they
        /// were assigned.
        /// </summary>
        public Dictionary<EventKind, string> EventByKindMessageFoundations => _eventByKindMessageFoundations;

        /// <summary>
        /// The initializer runs before the constructor body, so the dictionary already exists when
        /// the first assignment below writes into it. Keys are compared with the default equality
        /// comparer for the enum, which compares the underlying numeric values. Two enum names that
        /// share one number would therefore land on the same key. Values are plain strings and may
        /// in principle be null, because Dictionary accepts null values for reference types. The
        /// sweep at the end of the constructor is the only place that checks for null before
        /// storing.
        /// </summary>
        readonly Dictionary<EventKind, string> _eventByKindMessageFoundations = new Dictionary<EventKind, string>();

        /// <summary>
        /// Fills the table in a fixed order: explicit assignments first, then the name-based sweep.
        /// Explicit lines use the indexer, which inserts or silently overwrites, so listing the
        /// same kind twice keeps the later text without any error. Switching these lines to Add
        /// would turn such a duplicate into an ArgumentException during construction. The sweep
        /// uses TryAdd, which never overwrites. As a result, whatever the explicit lines stored
        /// stays in place no matter which resources exist under kind names.
        /// </summary>
        public EventKindToMessagesMapper()
        {
            // The None kind and its resource share a name. Its position at the top has no effect
            // on lookups, because a dictionary is keyed by value, not by position. Moving or
            // regrouping these lines is harmless as long as each kind keeps the same resource on
            // the right-hand side.
            _eventByKindMessageFoundations[EventKind.None] = EventLogRecordResources.None;
            // A record written as plain text (the application server's own messages) is its one argument.
            _eventByKindMessageFoundations[EventKind.EventUndefined] = "{0}";
            // For this run of lines the kind name and the resource property name differ.
            // ExclusiveModeStart, for instance, is paired with SessionSwitchedToExclusiveMode. The
            // sweep at the end looks resources up by the kind's own name. It would ask for
            // "ExclusiveModeStart", not for the property used here. So this explicit line is what
            // ties the kind to that particular text, and deleting it would leave the kind to
            // whatever the sweep finds under its own name, or without an entry.
            _eventByKindMessageFoundations[EventKind.ExclusiveModeStart] = EventLogRecordResources.SessionSwitchedToExclusiveMode;
            // Each error kind is a key of its own with its own resource. No code here derives an
            // error text from the matching success text or falls back from one to the other. A
            // kind such as ExclusiveModeStartError only has a text if a line like this one, or the
            // final sweep, supplies it.
            _eventByKindMessageFoundations[EventKind.ExclusiveModeStartError] = EventLogRecordResources.ErrorOccurredWhileAttemptingToSwitchTheSessionToExclusiveMode;
            // The start and end of the exclusive-mode pair, and their error variants, are four
            // independent keys. Renaming one resource property means changing only its own line.
            // The other three keep their texts.
            _eventByKindMessageFoundations[EventKind.ExclusiveModeEnd] = EventLogRecordResources.SessionSwitchedFromExclusiveToNormalMode;
            _eventByKindMessageFoundations[EventKind.ExclusiveModeEndError] = EventLogRecordResources.ErrorOccurredWhenAttemptingToSwitchSessionFromExclusiveToNormalMode;
            // The kind name is used exactly as spelled, TransactionCommitingError. The sweep calls
            // ToString on the kind, so a resource looked up by name would have to carry this exact
            // spelling. This explicit line avoids relying on that and binds the kind to the
            // differently named resource property shown.
            _eventByKindMessageFoundations[EventKind.TransactionCommitingError] = EventLogRecordResources.ErrorOccurredWhileAttemptingToCommitTheTransaction;
            // The Catalog kinds in this short run are also paired with resource properties whose
            // names differ from the kind names. CatalogCreation uses DirectoryCreated, and
            // CatalogPropertyEditing uses PropertyHasBeenChanged. Like the exclusive-mode lines,
            // these assignments are the only place in the shown code where those pairings are
            // made.
            _eventByKindMessageFoundations[EventKind.CatalogCreation] = EventLogRecordResources.DirectoryCreated;
            _eventByKindMessageFoundations[EventKind.CatalogCreationError] = EventLogRecordResources.ErrorOccurredWhileTryingToCreateDirectory;
            // Property editing appears both with and without the WithoutValues suffix, each as a
            // separate key with a separate resource. This table never chooses between the two; it
            // only stores both texts. Whatever code picks the kind for a record decides which text
            // that record ends up with.
            _eventByKindMessageFoundations[EventKind.CatalogPropertyEditing] = EventLogRecordResources.PropertyHasBeenChanged;
            // WithoutValues kinds get their own resource, PropertyOfCatalogHasBeenChanged here,
            // instead of reusing the plain editing text. Removing this line would leave the kind
            // to the sweep, which looks for a resource named CatalogPropertyEditingWithoutValues.
            _eventByKindMessageFoundations[EventKind.CatalogPropertyEditingWithoutValues] = EventLogRecordResources.PropertyOfCatalogHasBeenChanged;
            _eventByKindMessageFoundations[EventKind.CatalogPropertyEditingError] = EventLogRecordResources.ErrorOccurredWhileTryingToChangeTheProperty;
            // The error-without-values kind completes the set of four for catalog property
            // editing: plain, without values, error, and error without values. Every one of the
            // four has its own line in this run.
            _eventByKindMessageFoundations[EventKind.CatalogPropertyEditingErrorWithoutValues] = EventLogRecordResources.ErrorOccurredWhileAttemptingToChangePropertyOfCatalog;
            // From this line to the last explicit assignment, each kind is paired with the
            // resource property of the same name, so the right-hand side can be read straight off
            // the left. The TryAdd sweep skips keys that already exist, so these lines, not the
            // sweep, decide the stored text for every kind they list.
            _eventByKindMessageFoundations[EventKind.CatalogDeleting] = EventLogRecordResources.CatalogDeleting;
            _eventByKindMessageFoundations[EventKind.CatalogDeletingError] = EventLogRecordResources.CatalogDeletingError;
            // Copying has a success kind and an error kind, each with its own resource. As in
            // every pair below, a record of the error kind reads only the error text.
            _eventByKindMessageFoundations[EventKind.CatalogCopying] = EventLogRecordResources.CatalogCopying;
            _eventByKindMessageFoundations[EventKind.CatalogCopyingError] = EventLogRecordResources.CatalogCopyingError;
            // The appointed-concept kinds come as adding, removing and property editing, each
            // paired with an Error kind. That makes six keys for the plain catalog, and the
            // document and viewpoint catalog blocks below repeat the same shape. Each block uses
            // its own resource properties, so editing one block's text does not change the others.
            _eventByKindMessageFoundations[EventKind.CatalogAddingAppointedConcept] = EventLogRecordResources.CatalogAddingAppointedConcept;
            _eventByKindMessageFoundations[EventKind.CatalogAddingAppointedConceptError] = EventLogRecordResources.CatalogAddingAppointedConceptError;
            _eventByKindMessageFoundations[EventKind.CatalogRemovingAppointedConcept] = EventLogRecordResources.CatalogRemovingAppointedConcept;
            _eventByKindMessageFoundations[EventKind.CatalogRemovingAppointedConceptError] = EventLogRecordResources.CatalogRemovingAppointedConceptError;
            _eventByKindMessageFoundations[EventKind.CatalogConceptPropertyEditing] = EventLogRecordResources.CatalogConceptPropertyEditing;
            _eventByKindMessageFoundations[EventKind.CatalogConceptPropertyEditingError] = EventLogRecordResources.CatalogConceptPropertyEditingError;
            // Appointed-formula kinds come as adding, removing and changing, each with an Error
            // kind. Like the concept kinds above, they are plain one-to-one pairs with no computed
            // text.
            _eventByKindMessageFoundations[EventKind.CatalogAddingAppointedFormula] = EventLogRecordResources.CatalogAddingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.CatalogAddingAppointedFormulaError] = EventLogRecordResources.CatalogAddingAppointedFormulaError;
            _eventByKindMessageFoundations[EventKind.CatalogRemovingAppointedFormula] = EventLogRecordResources.CatalogRemovingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.CatalogRemovingAppointedFormulaError] = EventLogRecordResources.CatalogRemovingAppointedFormulaError;
            _eventByKindMessageFoundations[EventKind.CatalogChangingAppointedFormula] = EventLogRecordResources.CatalogChangingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.CatalogChangingAppointedFormulaError] = EventLogRecordResources.CatalogChangingAppointedFormulaError;
            // The DocumentCatalog block repeats the catalog shape: property editing in its four
            // variants, then appointed concepts and appointed formulas with their error kinds.
            // Only the resource properties differ, so a new entity family of the same shape would
            // need its own full run of lines. Alternatively, it could rely on the sweep by naming
            // its resources exactly like its kinds.
            _eventByKindMessageFoundations[EventKind.DocumentCatalogPropertyEditing] = EventLogRecordResources.DocumentCatalogPropertyEditing;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogPropertyEditingWithoutValues] = EventLogRecordResources.DocumentCatalogPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogPropertyEditingError] = EventLogRecordResources.DocumentCatalogPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogPropertyEditingErrorWithoutValues] = EventLogRecordResources.DocumentCatalogPropertyEditingErrorWithoutValues;
            // Adding and removing an appointed concept on a document catalog are distinct keys. So
            // are their error forms, and no text is shared between them.
            _eventByKindMessageFoundations[EventKind.DocumentCatalogAddingAppointedConcept] = EventLogRecordResources.DocumentCatalogAddingAppointedConcept;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogAddingAppointedConceptError] = EventLogRecordResources.DocumentCatalogAddingAppointedConceptError;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogRemovingAppointedConcept] = EventLogRecordResources.DocumentCatalogRemovingAppointedConcept;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogRemovingAppointedConceptError] = EventLogRecordResources.DocumentCatalogRemovingAppointedConceptError;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogConceptPropertyEditing] = EventLogRecordResources.DocumentCatalogConceptPropertyEditing;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogConceptPropertyEditingError] = EventLogRecordResources.DocumentCatalogConceptPropertyEditingError;
            // The DocumentCatalog formula kinds mirror the ones on the plain catalog. A lookup for
            // one of these never falls back to the plain catalog's text, because the dictionary
            // has no notion of related keys.
            _eventByKindMessageFoundations[EventKind.DocumentCatalogAddingAppointedFormula] = EventLogRecordResources.DocumentCatalogAddingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogAddingAppointedFormulaError] = EventLogRecordResources.DocumentCatalogAddingAppointedFormulaError;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogRemovingAppointedFormula] = EventLogRecordResources.DocumentCatalogRemovingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogRemovingAppointedFormulaError] = EventLogRecordResources.DocumentCatalogRemovingAppointedFormulaError;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogChangingAppointedFormula] = EventLogRecordResources.DocumentCatalogChangingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogChangingAppointedFormulaError] = EventLogRecordResources.DocumentCatalogChangingAppointedFormulaError;
            // The ViewpointCatalog block has the same four property-editing variants and the same
            // concept and formula pairs as the two catalog blocks above. Keeping the three blocks
            // aligned line for line makes it easy to check that no variant was dropped for one
            // family.
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogPropertyEditing] = EventLogRecordResources.ViewpointCatalogPropertyEditing;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogPropertyEditingWithoutValues] = EventLogRecordResources.ViewpointCatalogPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogPropertyEditingError] = EventLogRecordResources.ViewpointCatalogPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogPropertyEditingErrorWithoutValues] = EventLogRecordResources.ViewpointCatalogPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogAddingAppointedConcept] = EventLogRecordResources.ViewpointCatalogAddingAppointedConcept;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogAddingAppointedConceptError] = EventLogRecordResources.ViewpointCatalogAddingAppointedConceptError;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogRemovingAppointedConcept] = EventLogRecordResources.ViewpointCatalogRemovingAppointedConcept;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogRemovingAppointedConceptError] = EventLogRecordResources.ViewpointCatalogRemovingAppointedConceptError;
            // The ViewpointCatalog concept property editing kind has no WithoutValues variant in
            // this table. Neither do the other catalog families' concept property kinds above.
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogConceptPropertyEditing] = EventLogRecordResources.ViewpointCatalogConceptPropertyEditing;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogConceptPropertyEditingError] = EventLogRecordResources.ViewpointCatalogConceptPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogAddingAppointedFormula] = EventLogRecordResources.ViewpointCatalogAddingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogAddingAppointedFormulaError] = EventLogRecordResources.ViewpointCatalogAddingAppointedFormulaError;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogRemovingAppointedFormula] = EventLogRecordResources.ViewpointCatalogRemovingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogRemovingAppointedFormulaError] = EventLogRecordResources.ViewpointCatalogRemovingAppointedFormulaError;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogChangingAppointedFormula] = EventLogRecordResources.ViewpointCatalogChangingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogChangingAppointedFormulaError] = EventLogRecordResources.ViewpointCatalogChangingAppointedFormulaError;
            // Security right changes on a catalog are split into Start, Finish and Error kinds.
            // That gives three keys with three texts for one operation, and the same for removing
            // a right. Nothing here links the three, so each must have its own line or a
            // same-named resource for the sweep to pick up.
            _eventByKindMessageFoundations[EventKind.CatalogSecurityAddingRightStart] = EventLogRecordResources.CatalogSecurityAddingRightStart;
            _eventByKindMessageFoundations[EventKind.CatalogSecurityAddingRightFinish] = EventLogRecordResources.CatalogSecurityAddingRightFinish;
            _eventByKindMessageFoundations[EventKind.CatalogSecurityAddingRightError] = EventLogRecordResources.CatalogSecurityAddingRightError;
            _eventByKindMessageFoundations[EventKind.CatalogSecurityRemovingRightStart] = EventLogRecordResources.CatalogSecurityRemovingRightStart;
            _eventByKindMessageFoundations[EventKind.CatalogSecurityRemovingRightFinish] = EventLogRecordResources.CatalogSecurityRemovingRightFinish;
            _eventByKindMessageFoundations[EventKind.CatalogSecurityRemovingRightError] = EventLogRecordResources.CatalogSecurityRemovingRightError;
            // Setting a right is recorded as a plain kind plus an Error kind, unlike adding and
            // removing above, which use the Start and Finish split.
            _eventByKindMessageFoundations[EventKind.CatalogSecurityRightSetting] = EventLogRecordResources.CatalogSecurityRightSetting;
            _eventByKindMessageFoundations[EventKind.CatalogSecurityRightSettingError] = EventLogRecordResources.CatalogSecurityRightSettingError;
            // Concept-level security on a catalog has adding and removing, each with an Error
            // kind. These keys are separate from the catalog-wide right kinds just above.
            _eventByKindMessageFoundations[EventKind.CatalogSecurityAddingConceptRight] = EventLogRecordResources.CatalogSecurityAddingConceptRight;
            _eventByKindMessageFoundations[EventKind.CatalogSecurityAddingConceptRightError] = EventLogRecordResources.CatalogSecurityAddingConceptRightError;
            _eventByKindMessageFoundations[EventKind.CatalogSecurityRemovingConceptRight] = EventLogRecordResources.CatalogSecurityRemovingConceptRight;
            _eventByKindMessageFoundations[EventKind.CatalogSecurityRemovingConceptRightError] = EventLogRecordResources.CatalogSecurityRemovingConceptRightError;
            // Overriding is encoded in the kind name itself, OverridingTrue versus
            // OverridingFalse. Each of the two, and each of their Error kinds, is its own key.
            // That makes four texts in all, so the boolean never has to be passed in to choose
            // between them.
            _eventByKindMessageFoundations[EventKind.CatalogSecurityConceptRightOverridingTrue] = EventLogRecordResources.CatalogSecurityConceptRightOverridingTrue;
            _eventByKindMessageFoundations[EventKind.CatalogSecurityConceptRightOverridingFalse] = EventLogRecordResources.CatalogSecurityConceptRightOverridingFalse;
            _eventByKindMessageFoundations[EventKind.CatalogSecurityConceptRightOverridingTrueError] = EventLogRecordResources.CatalogSecurityConceptRightOverridingTrueError;
            _eventByKindMessageFoundations[EventKind.CatalogSecurityConceptRightOverridingFalseError] = EventLogRecordResources.CatalogSecurityConceptRightOverridingFalseError;
            // ConceptRightSetting and its Error kind close the catalog security block. After this
            // line, every catalog-security kind the shown code names has an explicit text.
            _eventByKindMessageFoundations[EventKind.CatalogSecurityConceptRightSetting] = EventLogRecordResources.CatalogSecurityConceptRightSetting;
            _eventByKindMessageFoundations[EventKind.CatalogSecurityConceptRightSettingError] = EventLogRecordResources.CatalogSecurityConceptRightSettingError;
            // Concept kinds cover creating, property editing in four variants, deleting, and
            // deleting with subconcepts, each with an Error kind. Deleting and
            // DeletingWithSubconcepts are distinct keys. Which text a record gets depends only on
            // which of the two kinds it carries.
            _eventByKindMessageFoundations[EventKind.ConceptCreating] = EventLogRecordResources.ConceptCreating;
            _eventByKindMessageFoundations[EventKind.ConceptCreatingError] = EventLogRecordResources.ConceptCreatingError;
            _eventByKindMessageFoundations[EventKind.ConceptPropertyEditing] = EventLogRecordResources.ConceptPropertyEditing;
            _eventByKindMessageFoundations[EventKind.ConceptPropertyEditingWithoutValues] = EventLogRecordResources.ConceptPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.ConceptPropertyEditingError] = EventLogRecordResources.ConceptPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.ConceptPropertyEditingErrorWithoutValues] = EventLogRecordResources.ConceptPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.ConceptDeleting] = EventLogRecordResources.ConceptDeleting;
            _eventByKindMessageFoundations[EventKind.ConceptDeletingError] = EventLogRecordResources.ConceptDeletingError;
            // The WithSubconcepts deletion kinds get their own resources, so the two deletion
            // messages can be worded differently without any branching here.
            _eventByKindMessageFoundations[EventKind.ConceptDeletingWithSubconcepts] = EventLogRecordResources.ConceptDeletingWithSubconcepts;
            _eventByKindMessageFoundations[EventKind.ConceptDeletingWithSubconceptsError] = EventLogRecordResources.ConceptDeletingWithSubconceptsError;
            // Property-source kinds split into a plain and a Table form for adding. Removing and
            // editing a property source appear only in their plain form here.
            _eventByKindMessageFoundations[EventKind.ConceptAddingPropertySource] = EventLogRecordResources.ConceptAddingPropertySource;
            _eventByKindMessageFoundations[EventKind.ConceptAddingPropertySourceError] = EventLogRecordResources.ConceptAddingPropertySourceError;
            _eventByKindMessageFoundations[EventKind.ConceptAddingTablePropertySource] = EventLogRecordResources.ConceptAddingTablePropertySource;
            _eventByKindMessageFoundations[EventKind.ConceptAddingTablePropertySourceError] = EventLogRecordResources.ConceptAddingTablePropertySourceError;
            _eventByKindMessageFoundations[EventKind.ConceptRemovingPropertySource] = EventLogRecordResources.ConceptRemovingPropertySource;
            _eventByKindMessageFoundations[EventKind.ConceptRemovingPropertySourceError] = EventLogRecordResources.ConceptRemovingPropertySourceError;
            _eventByKindMessageFoundations[EventKind.ConceptPropertySourcePropertyEditing] = EventLogRecordResources.ConceptPropertySourcePropertyEditing;
            _eventByKindMessageFoundations[EventKind.ConceptPropertySourcePropertyEditingError] = EventLogRecordResources.ConceptPropertySourcePropertyEditingError;
            // Changing a property source's default value has the full set of four variants: plain,
            // WithoutValues, Error and ErrorWithoutValues. Each is mapped to the resource of the
            // same name.
            _eventByKindMessageFoundations[EventKind.ConceptPropertySourceChangingDefaultPropertyValue] = EventLogRecordResources.ConceptPropertySourceChangingDefaultPropertyValue;
            _eventByKindMessageFoundations[EventKind.ConceptPropertySourceChangingDefaultPropertyValueWithoutValues] = EventLogRecordResources.ConceptPropertySourceChangingDefaultPropertyValueWithoutValues;
            _eventByKindMessageFoundations[EventKind.ConceptPropertySourceChangingDefaultPropertyValueError] = EventLogRecordResources.ConceptPropertySourceChangingDefaultPropertyValueError;
            _eventByKindMessageFoundations[EventKind.ConceptPropertySourceChangingDefaultPropertyValueErrorWithoutValues] = EventLogRecordResources.ConceptPropertySourceChangingDefaultPropertyValueErrorWithoutValues;
            // IsUniqueSetting and SettingDefaultMeasureUnitForAllValues each use the Start, Finish
            // and Error triple. Here that is two triples, six keys, all on a concept's property
            // source.
            _eventByKindMessageFoundations[EventKind.ConceptPropertySourceIsUniqueSettingStart] = EventLogRecordResources.ConceptPropertySourceIsUniqueSettingStart;
            _eventByKindMessageFoundations[EventKind.ConceptPropertySourceIsUniqueSettingFinish] = EventLogRecordResources.ConceptPropertySourceIsUniqueSettingFinish;
            _eventByKindMessageFoundations[EventKind.ConceptPropertySourceIsUniqueSettingError] = EventLogRecordResources.ConceptPropertySourceIsUniqueSettingError;
            _eventByKindMessageFoundations[EventKind.ConceptPropertySourceSettingDefaultMeasureUnitForAllValuesStart] = EventLogRecordResources.ConceptPropertySourceSettingDefaultMeasureUnitForAllValuesStart;
            _eventByKindMessageFoundations[EventKind.ConceptPropertySourceSettingDefaultMeasureUnitForAllValuesFinish] = EventLogRecordResources.ConceptPropertySourceSettingDefaultMeasureUnitForAllValuesFinish;
            _eventByKindMessageFoundations[EventKind.ConceptPropertySourceSettingDefaultMeasureUnitForAllValuesError] = EventLogRecordResources.ConceptPropertySourceSettingDefaultMeasureUnitForAllValuesError;
            // Department kinds include creating, property editing, deleting and moving, each with
            // an Error kind. This block assigns no WithoutValues variant. If the enum has such a
            // member, it would only get a text from the final sweep, and only if a resource
            // carries its exact name.
            _eventByKindMessageFoundations[EventKind.DepartmentCreating] = EventLogRecordResources.DepartmentCreating;
            _eventByKindMessageFoundations[EventKind.DepartmentCreatingError] = EventLogRecordResources.DepartmentCreatingError;
            _eventByKindMessageFoundations[EventKind.DepartmentPropertyEditing] = EventLogRecordResources.DepartmentPropertyEditing;
            _eventByKindMessageFoundations[EventKind.DepartmentPropertyEditingError] = EventLogRecordResources.DepartmentPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.DepartmentDeleting] = EventLogRecordResources.DepartmentDeleting;
            _eventByKindMessageFoundations[EventKind.DepartmentDeletingError] = EventLogRecordResources.DepartmentDeletingError;
            // Moving appears here for departments and again for groups, documents, elements,
            // definitions, positions, viewpoints and formulas below. Each family's moving kind is
            // a separate key with its own resource.
            _eventByKindMessageFoundations[EventKind.DepartmentMoving] = EventLogRecordResources.DepartmentMoving;
            _eventByKindMessageFoundations[EventKind.DepartmentMovingError] = EventLogRecordResources.DepartmentMovingError;
            // Document catalog security repeats the catalog security pattern line for line: Start,
            // Finish and Error for adding and removing a right, then setting, concept rights and
            // overriding. Changing one pattern's wording means editing the corresponding resource,
            // not this table.
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityAddingRightStart] = EventLogRecordResources.DocumentCatalogSecurityAddingRightStart;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityAddingRightFinish] = EventLogRecordResources.DocumentCatalogSecurityAddingRightFinish;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityAddingRightError] = EventLogRecordResources.DocumentCatalogSecurityAddingRightError;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityRemovingRightStart] = EventLogRecordResources.DocumentCatalogSecurityRemovingRightStart;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityRemovingRightFinish] = EventLogRecordResources.DocumentCatalogSecurityRemovingRightFinish;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityRemovingRightError] = EventLogRecordResources.DocumentCatalogSecurityRemovingRightError;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityRightSetting] = EventLogRecordResources.DocumentCatalogSecurityRightSetting;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityRightSettingError] = EventLogRecordResources.DocumentCatalogSecurityRightSettingError;
            // Concept-right kinds on a document catalog are independent of those on the plain
            // catalog. The dictionary treats DocumentCatalogSecurityAddingConceptRight and
            // CatalogSecurityAddingConceptRight as unrelated keys.
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityAddingConceptRight] = EventLogRecordResources.DocumentCatalogSecurityAddingConceptRight;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityAddingConceptRightError] = EventLogRecordResources.DocumentCatalogSecurityAddingConceptRightError;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityRemovingConceptRight] = EventLogRecordResources.DocumentCatalogSecurityRemovingConceptRight;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityRemovingConceptRightError] = EventLogRecordResources.DocumentCatalogSecurityRemovingConceptRightError;
            // The overriding True and False pairs for document catalogs follow the same four-key
            // layout as for catalogs.
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityConceptRightOverridingTrue] = EventLogRecordResources.DocumentCatalogSecurityConceptRightOverridingTrue;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityConceptRightOverridingFalse] = EventLogRecordResources.DocumentCatalogSecurityConceptRightOverridingFalse;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityConceptRightOverridingTrueError] = EventLogRecordResources.DocumentCatalogSecurityConceptRightOverridingTrueError;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityConceptRightOverridingFalseError] = EventLogRecordResources.DocumentCatalogSecurityConceptRightOverridingFalseError;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityConceptRightSetting] = EventLogRecordResources.DocumentCatalogSecurityConceptRightSetting;
            _eventByKindMessageFoundations[EventKind.DocumentCatalogSecurityConceptRightSettingError] = EventLogRecordResources.DocumentCatalogSecurityConceptRightSettingError;
            // DocumentGroup kinds begin with the four property-editing variants, followed by
            // deleting, moving, creating and copying, each paired with its Error kind.
            _eventByKindMessageFoundations[EventKind.DocumentGroupPropertyEditing] = EventLogRecordResources.DocumentGroupPropertyEditing;
            _eventByKindMessageFoundations[EventKind.DocumentGroupPropertyEditingWithoutValues] = EventLogRecordResources.DocumentGroupPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.DocumentGroupPropertyEditingError] = EventLogRecordResources.DocumentGroupPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.DocumentGroupPropertyEditingErrorWithoutValues] = EventLogRecordResources.DocumentGroupPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.DocumentGroupDeleting] = EventLogRecordResources.DocumentGroupDeleting;
            _eventByKindMessageFoundations[EventKind.DocumentGroupDeletingError] = EventLogRecordResources.DocumentGroupDeletingError;
            _eventByKindMessageFoundations[EventKind.DocumentGroupMoving] = EventLogRecordResources.DocumentGroupMoving;
            _eventByKindMessageFoundations[EventKind.DocumentGroupMovingError] = EventLogRecordResources.DocumentGroupMovingError;
            _eventByKindMessageFoundations[EventKind.DocumentGroupCreating] = EventLogRecordResources.DocumentGroupCreating;
            _eventByKindMessageFoundations[EventKind.DocumentGroupCreatingError] = EventLogRecordResources.DocumentGroupCreatingError;
            _eventByKindMessageFoundations[EventKind.DocumentGroupCopying] = EventLogRecordResources.DocumentGroupCopying;
            _eventByKindMessageFoundations[EventKind.DocumentGroupCopyingError] = EventLogRecordResources.DocumentGroupCopyingError;
            // Multiclassification element adding and removing on a document group each have an
            // Error kind. These lines are the only place the shown code gives these kinds a text.
            _eventByKindMessageFoundations[EventKind.DocumentGroupMulticlassificationElementAdding] = EventLogRecordResources.DocumentGroupMulticlassificationElementAdding;
            _eventByKindMessageFoundations[EventKind.DocumentGroupMulticlassificationElementAddingError] = EventLogRecordResources.DocumentGroupMulticlassificationElementAddingError;
            _eventByKindMessageFoundations[EventKind.DocumentGroupMulticlassificationElementRemoving] = EventLogRecordResources.DocumentGroupMulticlassificationElementRemoving;
            _eventByKindMessageFoundations[EventKind.DocumentGroupMulticlassificationElementRemovingError] = EventLogRecordResources.DocumentGroupMulticlassificationElementRemovingError;
            // Appointed-concept kinds on a document group come as adding, removing and property
            // changing, with Error kinds. The word Changing is used here where the catalog blocks
            // use Editing; the sweep and these lines both depend on those exact names.
            _eventByKindMessageFoundations[EventKind.DocumentGroupAppointedConceptAdding] = EventLogRecordResources.DocumentGroupAppointedConceptAdding;
            _eventByKindMessageFoundations[EventKind.DocumentGroupAppointedConceptAddingError] = EventLogRecordResources.DocumentGroupAppointedConceptAddingError;
            _eventByKindMessageFoundations[EventKind.DocumentGroupAppointedConceptRemoving] = EventLogRecordResources.DocumentGroupAppointedConceptRemoving;
            _eventByKindMessageFoundations[EventKind.DocumentGroupAppointedConceptRemovingError] = EventLogRecordResources.DocumentGroupAppointedConceptRemovingError;
            _eventByKindMessageFoundations[EventKind.DocumentGroupAppointedConceptPropertyChanging] = EventLogRecordResources.DocumentGroupAppointedConceptPropertyChanging;
            _eventByKindMessageFoundations[EventKind.DocumentGroupAppointedConceptPropertyChangingError] = EventLogRecordResources.DocumentGroupAppointedConceptPropertyChangingError;
            // Recursive evaluating on a document group uses the Start, Finish and Error triple.
            // Three keys are mapped, and nothing is computed from them.
            _eventByKindMessageFoundations[EventKind.DocumentGroupRecursiveEvaluatingStart] = EventLogRecordResources.DocumentGroupRecursiveEvaluatingStart;
            _eventByKindMessageFoundations[EventKind.DocumentGroupRecursiveEvaluatingFinish] = EventLogRecordResources.DocumentGroupRecursiveEvaluatingFinish;
            _eventByKindMessageFoundations[EventKind.DocumentGroupRecursiveEvaluatingError] = EventLogRecordResources.DocumentGroupRecursiveEvaluatingError;
            // Appointed-formula kinds on a document group mirror the catalog ones: adding,
            // removing and changing, each with its Error kind.
            _eventByKindMessageFoundations[EventKind.DocumentGroupAddingAppointedFormula] = EventLogRecordResources.DocumentGroupAddingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.DocumentGroupAddingAppointedFormulaError] = EventLogRecordResources.DocumentGroupAddingAppointedFormulaError;
            _eventByKindMessageFoundations[EventKind.DocumentGroupRemovingAppointedFormula] = EventLogRecordResources.DocumentGroupRemovingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.DocumentGroupRemovingAppointedFormulaError] = EventLogRecordResources.DocumentGroupRemovingAppointedFormulaError;
            _eventByKindMessageFoundations[EventKind.DocumentGroupChangingAppointedFormula] = EventLogRecordResources.DocumentGroupChangingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.DocumentGroupChangingAppointedFormulaError] = EventLogRecordResources.DocumentGroupChangingAppointedFormulaError;
            // Group kinds start with the four property-editing variants, then deleting, moving,
            // creating and copying with their error forms. The group family is the largest in the
            // table. The lines below add property values, multiclassification, appointed concepts
            // and formulas, document links, contracts and dynamic properties.
            _eventByKindMessageFoundations[EventKind.GroupPropertyEditing] = EventLogRecordResources.GroupPropertyEditing;
            _eventByKindMessageFoundations[EventKind.GroupPropertyEditingWithoutValues] = EventLogRecordResources.GroupPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.GroupPropertyEditingError] = EventLogRecordResources.GroupPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.GroupPropertyEditingErrorWithoutValues] = EventLogRecordResources.GroupPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.GroupDeleting] = EventLogRecordResources.GroupDeleting;
            _eventByKindMessageFoundations[EventKind.GroupDeletingError] = EventLogRecordResources.GroupDeletingError;
            _eventByKindMessageFoundations[EventKind.GroupMoving] = EventLogRecordResources.GroupMoving;
            _eventByKindMessageFoundations[EventKind.GroupMovingError] = EventLogRecordResources.GroupMovingError;
            _eventByKindMessageFoundations[EventKind.GroupCreating] = EventLogRecordResources.GroupCreating;
            _eventByKindMessageFoundations[EventKind.GroupCreatingError] = EventLogRecordResources.GroupCreatingError;
            _eventByKindMessageFoundations[EventKind.GroupCopying] = EventLogRecordResources.GroupCopying;
            _eventByKindMessageFoundations[EventKind.GroupCopyingError] = EventLogRecordResources.GroupCopyingError;
            // Group property value changing has all four variants. Evaluating, by contrast, has
            // only three. Its no-value variant is spelled WithoutValue, singular, and that
            // spelling must match the enum member and any resource name the sweep would look for.
            _eventByKindMessageFoundations[EventKind.GroupPropertyValueChanging] = EventLogRecordResources.GroupPropertyValueChanging;
            _eventByKindMessageFoundations[EventKind.GroupPropertyValueChangingWithoutValues] = EventLogRecordResources.GroupPropertyValueChangingWithoutValues;
            _eventByKindMessageFoundations[EventKind.GroupPropertyValueChangingError] = EventLogRecordResources.GroupPropertyValueChangingError;
            _eventByKindMessageFoundations[EventKind.GroupPropertyValueChangingErrorWithoutValues] = EventLogRecordResources.GroupPropertyValueChangingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.GroupPropertyValueEvaluating] = EventLogRecordResources.GroupPropertyValueEvaluating;
            // The WithoutValue spelling here is copied exactly from the enum member. A resource of
            // the plural spelling would not be found by the sweep for this kind.
            _eventByKindMessageFoundations[EventKind.GroupPropertyValueEvaluatingWithoutValue] = EventLogRecordResources.GroupPropertyValueEvaluatingWithoutValue;
            _eventByKindMessageFoundations[EventKind.GroupPropertyValueEvaluatingError] = EventLogRecordResources.GroupPropertyValueEvaluatingError;
            // Group multiclassification element kinds mirror the document-group ones. They are
            // separate keys with separate resources.
            _eventByKindMessageFoundations[EventKind.GroupMulticlassificationElementAdding] = EventLogRecordResources.GroupMulticlassificationElementAdding;
            _eventByKindMessageFoundations[EventKind.GroupMulticlassificationElementAddingError] = EventLogRecordResources.GroupMulticlassificationElementAddingError;
            _eventByKindMessageFoundations[EventKind.GroupMulticlassificationElementRemoving] = EventLogRecordResources.GroupMulticlassificationElementRemoving;
            _eventByKindMessageFoundations[EventKind.GroupMulticlassificationElementRemovingError] = EventLogRecordResources.GroupMulticlassificationElementRemovingError;
            // Appointed concepts on a group use the same three operations and error kinds as on a
            // document group.
            _eventByKindMessageFoundations[EventKind.GroupAppointedConceptAdding] = EventLogRecordResources.GroupAppointedConceptAdding;
            _eventByKindMessageFoundations[EventKind.GroupAppointedConceptAddingError] = EventLogRecordResources.GroupAppointedConceptAddingError;
            _eventByKindMessageFoundations[EventKind.GroupAppointedConceptRemoving] = EventLogRecordResources.GroupAppointedConceptRemoving;
            _eventByKindMessageFoundations[EventKind.GroupAppointedConceptRemovingError] = EventLogRecordResources.GroupAppointedConceptRemovingError;
            _eventByKindMessageFoundations[EventKind.GroupAppointedConceptPropertyChanging] = EventLogRecordResources.GroupAppointedConceptPropertyChanging;
            _eventByKindMessageFoundations[EventKind.GroupAppointedConceptPropertyChangingError] = EventLogRecordResources.GroupAppointedConceptPropertyChangingError;
            // Linking and unlinking a document to or from a group are separate keys, each with an
            // Error kind. Swapping the two resources would invert the texts without any error at
            // run time, because nothing here checks the wording.
            _eventByKindMessageFoundations[EventKind.GroupDocumentLinking] = EventLogRecordResources.GroupDocumentLinking;
            _eventByKindMessageFoundations[EventKind.GroupDocumentLinkingError] = EventLogRecordResources.GroupDocumentLinkingError;
            _eventByKindMessageFoundations[EventKind.GroupDocumentUnlinking] = EventLogRecordResources.GroupDocumentUnlinking;
            _eventByKindMessageFoundations[EventKind.GroupDocumentUnlinkingError] = EventLogRecordResources.GroupDocumentUnlinkingError;
            // Recursive evaluation on a group uses its own Start, Finish and Error triple,
            // separate from the document-group triple above.
            _eventByKindMessageFoundations[EventKind.GroupRecursiveEvaluatingStart] = EventLogRecordResources.GroupRecursiveEvaluatingStart;
            _eventByKindMessageFoundations[EventKind.GroupRecursiveEvaluatingFinish] = EventLogRecordResources.GroupRecursiveEvaluatingFinish;
            _eventByKindMessageFoundations[EventKind.GroupRecursiveEvaluatingError] = EventLogRecordResources.GroupRecursiveEvaluatingError;
            // Group appointed-formula kinds follow the adding, removing and changing pattern, each
            // with an Error kind.
            _eventByKindMessageFoundations[EventKind.GroupAddingAppointedFormula] = EventLogRecordResources.GroupAddingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.GroupAddingAppointedFormulaError] = EventLogRecordResources.GroupAddingAppointedFormulaError;
            _eventByKindMessageFoundations[EventKind.GroupRemovingAppointedFormula] = EventLogRecordResources.GroupRemovingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.GroupRemovingAppointedFormulaError] = EventLogRecordResources.GroupRemovingAppointedFormulaError;
            _eventByKindMessageFoundations[EventKind.GroupChangingAppointedFormula] = EventLogRecordResources.GroupChangingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.GroupChangingAppointedFormulaError] = EventLogRecordResources.GroupChangingAppointedFormulaError;
            // Changing a property formula has a plain form and a UsePropertyValue form, each with
            // an Error kind. That makes four keys, and the choice between them is made by whoever
            // produces the kind, not here.
            _eventByKindMessageFoundations[EventKind.GroupChangingPropertyFormula] = EventLogRecordResources.GroupChangingPropertyFormula;
            _eventByKindMessageFoundations[EventKind.GroupChangingPropertyFormulaError] = EventLogRecordResources.GroupChangingPropertyFormulaError;
            _eventByKindMessageFoundations[EventKind.GroupChangingPropertyFormulaUsePropertyValue] = EventLogRecordResources.GroupChangingPropertyFormulaUsePropertyValue;
            _eventByKindMessageFoundations[EventKind.GroupChangingPropertyFormulaUsePropertyValueError] = EventLogRecordResources.GroupChangingPropertyFormulaUsePropertyValueError;
            // Realizing and derealizing a contract on a group are opposite operations with
            // separate keys. Each has an Error kind with its own resource.
            _eventByKindMessageFoundations[EventKind.GroupRealizingContract] = EventLogRecordResources.GroupRealizingContract;
            _eventByKindMessageFoundations[EventKind.GroupRealizingContractError] = EventLogRecordResources.GroupRealizingContractError;
            _eventByKindMessageFoundations[EventKind.GroupDerealizingContract] = EventLogRecordResources.GroupDerealizingContract;
            _eventByKindMessageFoundations[EventKind.GroupDerealizingContractError] = EventLogRecordResources.GroupDerealizingContractError;
            // Adding a dynamic property to a group has a success and an error kind. The same pair
            // appears for documents, elements, files, viewpoints and link instances below.
            _eventByKindMessageFoundations[EventKind.GroupAddingDynamicProperty] = EventLogRecordResources.GroupAddingDynamicProperty;
            _eventByKindMessageFoundations[EventKind.GroupAddingDynamicPropertyError] = EventLogRecordResources.GroupAddingDynamicPropertyError;
            // LinkDefGroup kinds use the group-tree shape: four property-editing variants, then
            // deleting, moving, creating and copying with error kinds. There are no
            // appointed-concept or formula kinds in this block.
            _eventByKindMessageFoundations[EventKind.LinkDefGroupPropertyEditing] = EventLogRecordResources.LinkDefGroupPropertyEditing;
            _eventByKindMessageFoundations[EventKind.LinkDefGroupPropertyEditingWithoutValues] = EventLogRecordResources.LinkDefGroupPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.LinkDefGroupPropertyEditingError] = EventLogRecordResources.LinkDefGroupPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.LinkDefGroupPropertyEditingErrorWithoutValues] = EventLogRecordResources.LinkDefGroupPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.LinkDefGroupDeleting] = EventLogRecordResources.LinkDefGroupDeleting;
            _eventByKindMessageFoundations[EventKind.LinkDefGroupDeletingError] = EventLogRecordResources.LinkDefGroupDeletingError;
            _eventByKindMessageFoundations[EventKind.LinkDefGroupMoving] = EventLogRecordResources.LinkDefGroupMoving;
            _eventByKindMessageFoundations[EventKind.LinkDefGroupMovingError] = EventLogRecordResources.LinkDefGroupMovingError;
            _eventByKindMessageFoundations[EventKind.LinkDefGroupCreating] = EventLogRecordResources.LinkDefGroupCreating;
            _eventByKindMessageFoundations[EventKind.LinkDefGroupCreatingError] = EventLogRecordResources.LinkDefGroupCreatingError;
            _eventByKindMessageFoundations[EventKind.LinkDefGroupCopying] = EventLogRecordResources.LinkDefGroupCopying;
            _eventByKindMessageFoundations[EventKind.LinkDefGroupCopyingError] = EventLogRecordResources.LinkDefGroupCopyingError;
            // PropDefGroup kinds repeat the LinkDefGroup shape exactly, mapping each kind to the
            // resource of the same name.
            _eventByKindMessageFoundations[EventKind.PropDefGroupPropertyEditing] = EventLogRecordResources.PropDefGroupPropertyEditing;
            _eventByKindMessageFoundations[EventKind.PropDefGroupPropertyEditingWithoutValues] = EventLogRecordResources.PropDefGroupPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.PropDefGroupPropertyEditingError] = EventLogRecordResources.PropDefGroupPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.PropDefGroupPropertyEditingErrorWithoutValues] = EventLogRecordResources.PropDefGroupPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.PropDefGroupDeleting] = EventLogRecordResources.PropDefGroupDeleting;
            _eventByKindMessageFoundations[EventKind.PropDefGroupDeletingError] = EventLogRecordResources.PropDefGroupDeletingError;
            _eventByKindMessageFoundations[EventKind.PropDefGroupMoving] = EventLogRecordResources.PropDefGroupMoving;
            _eventByKindMessageFoundations[EventKind.PropDefGroupMovingError] = EventLogRecordResources.PropDefGroupMovingError;
            _eventByKindMessageFoundations[EventKind.PropDefGroupCreating] = EventLogRecordResources.PropDefGroupCreating;
            _eventByKindMessageFoundations[EventKind.PropDefGroupCreatingError] = EventLogRecordResources.PropDefGroupCreatingError;
            _eventByKindMessageFoundations[EventKind.PropDefGroupCopying] = EventLogRecordResources.PropDefGroupCopying;
            _eventByKindMessageFoundations[EventKind.PropDefGroupCopyingError] = EventLogRecordResources.PropDefGroupCopyingError;
            // ViewpointGroup kinds combine the group-tree shape with the appointed-concept,
            // recursive-evaluating and appointed-formula kinds also used for document groups.
            _eventByKindMessageFoundations[EventKind.ViewpointGroupPropertyEditing] = EventLogRecordResources.ViewpointGroupPropertyEditing;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupPropertyEditingWithoutValues] = EventLogRecordResources.ViewpointGroupPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupPropertyEditingError] = EventLogRecordResources.ViewpointGroupPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupPropertyEditingErrorWithoutValues] = EventLogRecordResources.ViewpointGroupPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupDeleting] = EventLogRecordResources.ViewpointGroupDeleting;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupDeletingError] = EventLogRecordResources.ViewpointGroupDeletingError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupMoving] = EventLogRecordResources.ViewpointGroupMoving;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupMovingError] = EventLogRecordResources.ViewpointGroupMovingError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupCreating] = EventLogRecordResources.ViewpointGroupCreating;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupCreatingError] = EventLogRecordResources.ViewpointGroupCreatingError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupCopying] = EventLogRecordResources.ViewpointGroupCopying;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupCopyingError] = EventLogRecordResources.ViewpointGroupCopyingError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupAppointedConceptAdding] = EventLogRecordResources.ViewpointGroupAppointedConceptAdding;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupAppointedConceptAddingError] = EventLogRecordResources.ViewpointGroupAppointedConceptAddingError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupAppointedConceptRemoving] = EventLogRecordResources.ViewpointGroupAppointedConceptRemoving;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupAppointedConceptRemovingError] = EventLogRecordResources.ViewpointGroupAppointedConceptRemovingError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupAppointedConceptPropertyChanging] = EventLogRecordResources.ViewpointGroupAppointedConceptPropertyChanging;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupAppointedConceptPropertyChangingError] = EventLogRecordResources.ViewpointGroupAppointedConceptPropertyChangingError;
            // The ViewpointGroup recursive-evaluating triple is independent of the document-group
            // and group triples. Each of the three families needs its own three lines.
            _eventByKindMessageFoundations[EventKind.ViewpointGroupRecursiveEvaluatingStart] = EventLogRecordResources.ViewpointGroupRecursiveEvaluatingStart;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupRecursiveEvaluatingFinish] = EventLogRecordResources.ViewpointGroupRecursiveEvaluatingFinish;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupRecursiveEvaluatingError] = EventLogRecordResources.ViewpointGroupRecursiveEvaluatingError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupAddingAppointedFormula] = EventLogRecordResources.ViewpointGroupAddingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupAddingAppointedFormulaError] = EventLogRecordResources.ViewpointGroupAddingAppointedFormulaError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupRemovingAppointedFormula] = EventLogRecordResources.ViewpointGroupRemovingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupRemovingAppointedFormulaError] = EventLogRecordResources.ViewpointGroupRemovingAppointedFormulaError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupChangingAppointedFormula] = EventLogRecordResources.ViewpointGroupChangingAppointedFormula;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupChangingAppointedFormulaError] = EventLogRecordResources.ViewpointGroupChangingAppointedFormulaError;
            // Group-level security on a document group starts with right setting and
            // RightOverriding True and False, with error kinds. These RightOverriding keys are
            // separate from the ConceptRightOverriding keys a few lines below.
            _eventByKindMessageFoundations[EventKind.DocumentGroupSecurityRightSetting] = EventLogRecordResources.DocumentGroupSecurityRightSetting;
            _eventByKindMessageFoundations[EventKind.DocumentGroupSecurityRightSettingError] = EventLogRecordResources.DocumentGroupSecurityRightSettingError;
            _eventByKindMessageFoundations[EventKind.DocumentGroupSecurityRightOverridingTrue] = EventLogRecordResources.DocumentGroupSecurityRightOverridingTrue;
            _eventByKindMessageFoundations[EventKind.DocumentGroupSecurityRightOverridingFalse] = EventLogRecordResources.DocumentGroupSecurityRightOverridingFalse;
            _eventByKindMessageFoundations[EventKind.DocumentGroupSecurityRightOverridingTrueError] = EventLogRecordResources.DocumentGroupSecurityRightOverridingTrueError;
            _eventByKindMessageFoundations[EventKind.DocumentGroupSecurityRightOverridingFalseError] = EventLogRecordResources.DocumentGroupSecurityRightOverridingFalseError;
            // Concept-right adding and removing, ConceptRightOverriding True and False, and
            // ConceptRightSetting complete document-group security. Every one of these has an
            // Error kind of its own.
            _eventByKindMessageFoundations[EventKind.DocumentGroupSecurityAddingConceptRight] = EventLogRecordResources.DocumentGroupSecurityAddingConceptRight;
            _eventByKindMessageFoundations[EventKind.DocumentGroupSecurityAddingConceptRightError] = EventLogRecordResources.DocumentGroupSecurityAddingConceptRightError;
            _eventByKindMessageFoundations[EventKind.DocumentGroupSecurityRemovingConceptRight] = EventLogRecordResources.DocumentGroupSecurityRemovingConceptRight;
            _eventByKindMessageFoundations[EventKind.DocumentGroupSecurityRemovingConceptRightError] = EventLogRecordResources.DocumentGroupSecurityRemovingConceptRightError;
            _eventByKindMessageFoundations[EventKind.DocumentGroupSecurityConceptRightOverridingTrue] = EventLogRecordResources.DocumentGroupSecurityConceptRightOverridingTrue;
            _eventByKindMessageFoundations[EventKind.DocumentGroupSecurityConceptRightOverridingFalse] = EventLogRecordResources.DocumentGroupSecurityConceptRightOverridingFalse;
            _eventByKindMessageFoundations[EventKind.DocumentGroupSecurityConceptRightOverridingTrueError] = EventLogRecordResources.DocumentGroupSecurityConceptRightOverridingTrueError;
            _eventByKindMessageFoundations[EventKind.DocumentGroupSecurityConceptRightOverridingFalseError] = EventLogRecordResources.DocumentGroupSecurityConceptRightOverridingFalseError;
            _eventByKindMessageFoundations[EventKind.DocumentGroupSecurityConceptRightSetting] = EventLogRecordResources.DocumentGroupSecurityConceptRightSetting;
            _eventByKindMessageFoundations[EventKind.DocumentGroupSecurityConceptRightSettingError] = EventLogRecordResources.DocumentGroupSecurityConceptRightSettingError;
            // Document kinds cover creating, four property-editing variants, deleting, moving and
            // copying, each with its Error kind. Property values, formulas, contracts and dynamic
            // properties follow.
            _eventByKindMessageFoundations[EventKind.DocumentCreating] = EventLogRecordResources.DocumentCreating;
            _eventByKindMessageFoundations[EventKind.DocumentCreatingError] = EventLogRecordResources.DocumentCreatingError;
            _eventByKindMessageFoundations[EventKind.DocumentPropertyEditing] = EventLogRecordResources.DocumentPropertyEditing;
            _eventByKindMessageFoundations[EventKind.DocumentPropertyEditingWithoutValues] = EventLogRecordResources.DocumentPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.DocumentPropertyEditingError] = EventLogRecordResources.DocumentPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.DocumentPropertyEditingErrorWithoutValues] = EventLogRecordResources.DocumentPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.DocumentDeleting] = EventLogRecordResources.DocumentDeleting;
            _eventByKindMessageFoundations[EventKind.DocumentDeletingError] = EventLogRecordResources.DocumentDeletingError;
            _eventByKindMessageFoundations[EventKind.DocumentMoving] = EventLogRecordResources.DocumentMoving;
            _eventByKindMessageFoundations[EventKind.DocumentMovingError] = EventLogRecordResources.DocumentMovingError;
            _eventByKindMessageFoundations[EventKind.DocumentCopying] = EventLogRecordResources.DocumentCopying;
            _eventByKindMessageFoundations[EventKind.DocumentCopyingError] = EventLogRecordResources.DocumentCopyingError;
            // Document property value changing has four variants and evaluating has three, with
            // the singular WithoutValue spelling as on groups.
            _eventByKindMessageFoundations[EventKind.DocumentPropertyValueChanging] = EventLogRecordResources.DocumentPropertyValueChanging;
            _eventByKindMessageFoundations[EventKind.DocumentPropertyValueChangingWithoutValues] = EventLogRecordResources.DocumentPropertyValueChangingWithoutValues;
            _eventByKindMessageFoundations[EventKind.DocumentPropertyValueChangingError] = EventLogRecordResources.DocumentPropertyValueChangingError;
            _eventByKindMessageFoundations[EventKind.DocumentPropertyValueChangingErrorWithoutValues] = EventLogRecordResources.DocumentPropertyValueChangingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.DocumentPropertyValueEvaluating] = EventLogRecordResources.DocumentPropertyValueEvaluating;
            _eventByKindMessageFoundations[EventKind.DocumentPropertyValueEvaluatingWithoutValue] = EventLogRecordResources.DocumentPropertyValueEvaluatingWithoutValue;
            _eventByKindMessageFoundations[EventKind.DocumentPropertyValueEvaluatingError] = EventLogRecordResources.DocumentPropertyValueEvaluatingError;
            // Document property formula changing has the plain and UsePropertyValue forms, each
            // with an Error kind, matching the group layout.
            _eventByKindMessageFoundations[EventKind.DocumentChangingPropertyFormula] = EventLogRecordResources.DocumentChangingPropertyFormula;
            _eventByKindMessageFoundations[EventKind.DocumentChangingPropertyFormulaError] = EventLogRecordResources.DocumentChangingPropertyFormulaError;
            _eventByKindMessageFoundations[EventKind.DocumentChangingPropertyFormulaUsePropertyValue] = EventLogRecordResources.DocumentChangingPropertyFormulaUsePropertyValue;
            _eventByKindMessageFoundations[EventKind.DocumentChangingPropertyFormulaUsePropertyValueError] = EventLogRecordResources.DocumentChangingPropertyFormulaUsePropertyValueError;
            // Contract and dynamic-property kinds on documents mirror the group ones, as six
            // separate keys.
            _eventByKindMessageFoundations[EventKind.DocumentRealizingContract] = EventLogRecordResources.DocumentRealizingContract;
            _eventByKindMessageFoundations[EventKind.DocumentRealizingContractError] = EventLogRecordResources.DocumentRealizingContractError;
            _eventByKindMessageFoundations[EventKind.DocumentDerealizingContract] = EventLogRecordResources.DocumentDerealizingContract;
            _eventByKindMessageFoundations[EventKind.DocumentDerealizingContractError] = EventLogRecordResources.DocumentDerealizingContractError;
            _eventByKindMessageFoundations[EventKind.DocumentAddingDynamicProperty] = EventLogRecordResources.DocumentAddingDynamicProperty;
            _eventByKindMessageFoundations[EventKind.DocumentAddingDynamicPropertyError] = EventLogRecordResources.DocumentAddingDynamicPropertyError;
            // Element kinds begin like document kinds: creating, four property-editing variants,
            // deleting, moving and copying with their error forms.
            _eventByKindMessageFoundations[EventKind.ElementCreating] = EventLogRecordResources.ElementCreating;
            _eventByKindMessageFoundations[EventKind.ElementCreatingError] = EventLogRecordResources.ElementCreatingError;
            _eventByKindMessageFoundations[EventKind.ElementPropertyEditing] = EventLogRecordResources.ElementPropertyEditing;
            _eventByKindMessageFoundations[EventKind.ElementPropertyEditingWithoutValues] = EventLogRecordResources.ElementPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.ElementPropertyEditingError] = EventLogRecordResources.ElementPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.ElementPropertyEditingErrorWithoutValues] = EventLogRecordResources.ElementPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.ElementDeleting] = EventLogRecordResources.ElementDeleting;
            _eventByKindMessageFoundations[EventKind.ElementDeletingError] = EventLogRecordResources.ElementDeletingError;
            _eventByKindMessageFoundations[EventKind.ElementMoving] = EventLogRecordResources.ElementMoving;
            _eventByKindMessageFoundations[EventKind.ElementMovingError] = EventLogRecordResources.ElementMovingError;
            _eventByKindMessageFoundations[EventKind.ElementCopying] = EventLogRecordResources.ElementCopying;
            _eventByKindMessageFoundations[EventKind.ElementCopyingError] = EventLogRecordResources.ElementCopyingError;
            // Element property value changing and evaluating follow the same four-plus-three
            // variant layout used for groups and documents.
            _eventByKindMessageFoundations[EventKind.ElementPropertyValueChanging] = EventLogRecordResources.ElementPropertyValueChanging;
            _eventByKindMessageFoundations[EventKind.ElementPropertyValueChangingWithoutValues] = EventLogRecordResources.ElementPropertyValueChangingWithoutValues;
            _eventByKindMessageFoundations[EventKind.ElementPropertyValueChangingError] = EventLogRecordResources.ElementPropertyValueChangingError;
            _eventByKindMessageFoundations[EventKind.ElementPropertyValueChangingErrorWithoutValues] = EventLogRecordResources.ElementPropertyValueChangingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.ElementPropertyValueEvaluating] = EventLogRecordResources.ElementPropertyValueEvaluating;
            _eventByKindMessageFoundations[EventKind.ElementPropertyValueEvaluatingWithoutValue] = EventLogRecordResources.ElementPropertyValueEvaluatingWithoutValue;
            _eventByKindMessageFoundations[EventKind.ElementPropertyValueEvaluatingError] = EventLogRecordResources.ElementPropertyValueEvaluatingError;
            // Elements link and unlink to documents and, separately, to viewpoints. That gives
            // four operations and four error kinds, all distinct keys.
            _eventByKindMessageFoundations[EventKind.ElementDocumentLinking] = EventLogRecordResources.ElementDocumentLinking;
            _eventByKindMessageFoundations[EventKind.ElementDocumentLinkingError] = EventLogRecordResources.ElementDocumentLinkingError;
            _eventByKindMessageFoundations[EventKind.ElementDocumentUnlinking] = EventLogRecordResources.ElementDocumentUnlinking;
            _eventByKindMessageFoundations[EventKind.ElementDocumentUnlinkingError] = EventLogRecordResources.ElementDocumentUnlinkingError;
            _eventByKindMessageFoundations[EventKind.ElementViewpointLinking] = EventLogRecordResources.ElementViewpointLinking;
            _eventByKindMessageFoundations[EventKind.ElementViewpointLinkingError] = EventLogRecordResources.ElementViewpointLinkingError;
            _eventByKindMessageFoundations[EventKind.ElementViewpointUnlinking] = EventLogRecordResources.ElementViewpointUnlinking;
            _eventByKindMessageFoundations[EventKind.ElementViewpointUnlinkingError] = EventLogRecordResources.ElementViewpointUnlinkingError;
            // Extra-location adding and removing exist only for elements in this table, each with
            // an Error kind.
            _eventByKindMessageFoundations[EventKind.ElementAddingExtraLocation] = EventLogRecordResources.ElementAddingExtraLocation;
            _eventByKindMessageFoundations[EventKind.ElementAddingExtraLocationError] = EventLogRecordResources.ElementAddingExtraLocationError;
            _eventByKindMessageFoundations[EventKind.ElementRemovingExtraLocation] = EventLogRecordResources.ElementRemovingExtraLocation;
            _eventByKindMessageFoundations[EventKind.ElementRemovingExtraLocationError] = EventLogRecordResources.ElementRemovingExtraLocationError;
            // Formula, contract and dynamic-property kinds on elements repeat the document layout,
            // from ChangingPropertyFormula through AddingDynamicPropertyError.
            _eventByKindMessageFoundations[EventKind.ElementChangingPropertyFormula] = EventLogRecordResources.ElementChangingPropertyFormula;
            _eventByKindMessageFoundations[EventKind.ElementChangingPropertyFormulaError] = EventLogRecordResources.ElementChangingPropertyFormulaError;
            _eventByKindMessageFoundations[EventKind.ElementChangingPropertyFormulaUsePropertyValue] = EventLogRecordResources.ElementChangingPropertyFormulaUsePropertyValue;
            _eventByKindMessageFoundations[EventKind.ElementChangingPropertyFormulaUsePropertyValueError] = EventLogRecordResources.ElementChangingPropertyFormulaUsePropertyValueError;
            _eventByKindMessageFoundations[EventKind.ElementRealizingContract] = EventLogRecordResources.ElementRealizingContract;
            _eventByKindMessageFoundations[EventKind.ElementRealizingContractError] = EventLogRecordResources.ElementRealizingContractError;
            _eventByKindMessageFoundations[EventKind.ElementDerealizingContract] = EventLogRecordResources.ElementDerealizingContract;
            _eventByKindMessageFoundations[EventKind.ElementDerealizingContractError] = EventLogRecordResources.ElementDerealizingContractError;
            _eventByKindMessageFoundations[EventKind.ElementAddingDynamicProperty] = EventLogRecordResources.ElementAddingDynamicProperty;
            _eventByKindMessageFoundations[EventKind.ElementAddingDynamicPropertyError] = EventLogRecordResources.ElementAddingDynamicPropertyError;
            // File kinds have creating, four property-editing variants and deleting. This block
            // maps no moving or copying kind. If such members exist, they are left to the sweep.
            _eventByKindMessageFoundations[EventKind.FileCreating] = EventLogRecordResources.FileCreating;
            _eventByKindMessageFoundations[EventKind.FileCreatingError] = EventLogRecordResources.FileCreatingError;
            _eventByKindMessageFoundations[EventKind.FilePropertyEditing] = EventLogRecordResources.FilePropertyEditing;
            _eventByKindMessageFoundations[EventKind.FilePropertyEditingWithoutValues] = EventLogRecordResources.FilePropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.FilePropertyEditingError] = EventLogRecordResources.FilePropertyEditingError;
            _eventByKindMessageFoundations[EventKind.FilePropertyEditingErrorWithoutValues] = EventLogRecordResources.FilePropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.FileDeleting] = EventLogRecordResources.FileDeleting;
            _eventByKindMessageFoundations[EventKind.FileDeletingError] = EventLogRecordResources.FileDeletingError;
            // File property value, formula, contract and dynamic-property kinds follow the element
            // and document layout, each line pairing a kind with its same-named resource.
            _eventByKindMessageFoundations[EventKind.FilePropertyValueChanging] = EventLogRecordResources.FilePropertyValueChanging;
            _eventByKindMessageFoundations[EventKind.FilePropertyValueChangingWithoutValues] = EventLogRecordResources.FilePropertyValueChangingWithoutValues;
            _eventByKindMessageFoundations[EventKind.FilePropertyValueChangingError] = EventLogRecordResources.FilePropertyValueChangingError;
            _eventByKindMessageFoundations[EventKind.FilePropertyValueChangingErrorWithoutValues] = EventLogRecordResources.FilePropertyValueChangingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.FilePropertyValueEvaluating] = EventLogRecordResources.FilePropertyValueEvaluating;
            _eventByKindMessageFoundations[EventKind.FilePropertyValueEvaluatingWithoutValue] = EventLogRecordResources.FilePropertyValueEvaluatingWithoutValue;
            _eventByKindMessageFoundations[EventKind.FilePropertyValueEvaluatingError] = EventLogRecordResources.FilePropertyValueEvaluatingError;
            _eventByKindMessageFoundations[EventKind.FileChangingPropertyFormula] = EventLogRecordResources.FileChangingPropertyFormula;
            _eventByKindMessageFoundations[EventKind.FileChangingPropertyFormulaError] = EventLogRecordResources.FileChangingPropertyFormulaError;
            _eventByKindMessageFoundations[EventKind.FileChangingPropertyFormulaUsePropertyValue] = EventLogRecordResources.FileChangingPropertyFormulaUsePropertyValue;
            _eventByKindMessageFoundations[EventKind.FileChangingPropertyFormulaUsePropertyValueError] = EventLogRecordResources.FileChangingPropertyFormulaUsePropertyValueError;
            _eventByKindMessageFoundations[EventKind.FileRealizingContract] = EventLogRecordResources.FileRealizingContract;
            _eventByKindMessageFoundations[EventKind.FileRealizingContractError] = EventLogRecordResources.FileRealizingContractError;
            _eventByKindMessageFoundations[EventKind.FileDerealizingContract] = EventLogRecordResources.FileDerealizingContract;
            _eventByKindMessageFoundations[EventKind.FileDerealizingContractError] = EventLogRecordResources.FileDerealizingContractError;
            _eventByKindMessageFoundations[EventKind.FileAddingDynamicProperty] = EventLogRecordResources.FileAddingDynamicProperty;
            _eventByKindMessageFoundations[EventKind.FileAddingDynamicPropertyError] = EventLogRecordResources.FileAddingDynamicPropertyError;
            // Group security covers right setting, RightOverriding True and False, concept rights
            // and ConceptRightOverriding. It has the same thirteen kinds, in the same order, as
            // the document-group security block.
            _eventByKindMessageFoundations[EventKind.GroupSecurityRightSetting] = EventLogRecordResources.GroupSecurityRightSetting;
            _eventByKindMessageFoundations[EventKind.GroupSecurityRightSettingError] = EventLogRecordResources.GroupSecurityRightSettingError;
            _eventByKindMessageFoundations[EventKind.GroupSecurityRightOverridingTrue] = EventLogRecordResources.GroupSecurityRightOverridingTrue;
            _eventByKindMessageFoundations[EventKind.GroupSecurityRightOverridingFalse] = EventLogRecordResources.GroupSecurityRightOverridingFalse;
            _eventByKindMessageFoundations[EventKind.GroupSecurityRightOverridingTrueError] = EventLogRecordResources.GroupSecurityRightOverridingTrueError;
            _eventByKindMessageFoundations[EventKind.GroupSecurityRightOverridingFalseError] = EventLogRecordResources.GroupSecurityRightOverridingFalseError;
            _eventByKindMessageFoundations[EventKind.GroupSecurityAddingConceptRight] = EventLogRecordResources.GroupSecurityAddingConceptRight;
            _eventByKindMessageFoundations[EventKind.GroupSecurityAddingConceptRightError] = EventLogRecordResources.GroupSecurityAddingConceptRightError;
            _eventByKindMessageFoundations[EventKind.GroupSecurityRemovingConceptRight] = EventLogRecordResources.GroupSecurityRemovingConceptRight;
            _eventByKindMessageFoundations[EventKind.GroupSecurityRemovingConceptRightError] = EventLogRecordResources.GroupSecurityRemovingConceptRightError;
            _eventByKindMessageFoundations[EventKind.GroupSecurityConceptRightOverridingTrue] = EventLogRecordResources.GroupSecurityConceptRightOverridingTrue;
            _eventByKindMessageFoundations[EventKind.GroupSecurityConceptRightOverridingFalse] = EventLogRecordResources.GroupSecurityConceptRightOverridingFalse;
            _eventByKindMessageFoundations[EventKind.GroupSecurityConceptRightOverridingTrueError] = EventLogRecordResources.GroupSecurityConceptRightOverridingTrueError;
            _eventByKindMessageFoundations[EventKind.GroupSecurityConceptRightOverridingFalseError] = EventLogRecordResources.GroupSecurityConceptRightOverridingFalseError;
            _eventByKindMessageFoundations[EventKind.GroupSecurityConceptRightSetting] = EventLogRecordResources.GroupSecurityConceptRightSetting;
            _eventByKindMessageFoundations[EventKind.GroupSecurityConceptRightSettingError] = EventLogRecordResources.GroupSecurityConceptRightSettingError;
            // LinkDefinition kinds cover creating, four property-editing variants, then the link
            // definition end's own property editing, also in four variants. The end kinds are
            // separate keys from the definition kinds.
            _eventByKindMessageFoundations[EventKind.LinkDefinitionCreating] = EventLogRecordResources.LinkDefinitionCreating;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionCreatingError] = EventLogRecordResources.LinkDefinitionCreatingError;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionPropertyEditing] = EventLogRecordResources.LinkDefinitionPropertyEditing;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionPropertyEditingWithoutValues] = EventLogRecordResources.LinkDefinitionPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionPropertyEditingError] = EventLogRecordResources.LinkDefinitionPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionPropertyEditingErrorWithoutValues] = EventLogRecordResources.LinkDefinitionPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndPropertyEditing] = EventLogRecordResources.LinkDefinitionEndPropertyEditing;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndPropertyEditingWithoutValues] = EventLogRecordResources.LinkDefinitionEndPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndPropertyEditingError] = EventLogRecordResources.LinkDefinitionEndPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndPropertyEditingErrorWithoutValues] = EventLogRecordResources.LinkDefinitionEndPropertyEditingErrorWithoutValues;
            // Scope kinds on a link definition end include adding and removing a scope, then
            // adding, removing and changing a scope property, each with error forms.
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndAddingScope] = EventLogRecordResources.LinkDefinitionEndAddingScope;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndAddingScopeError] = EventLogRecordResources.LinkDefinitionEndAddingScopeError;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndRemovingScope] = EventLogRecordResources.LinkDefinitionEndRemovingScope;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndRemovingScopeError] = EventLogRecordResources.LinkDefinitionEndRemovingScopeError;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndScopeAddingProperty] = EventLogRecordResources.LinkDefinitionEndScopeAddingProperty;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndScopeAddingPropertyError] = EventLogRecordResources.LinkDefinitionEndScopeAddingPropertyError;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndScopeRemovingProperty] = EventLogRecordResources.LinkDefinitionEndScopeRemovingProperty;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndScopeRemovingPropertyError] = EventLogRecordResources.LinkDefinitionEndScopeRemovingPropertyError;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndScopeChangingProperty] = EventLogRecordResources.LinkDefinitionEndScopeChangingProperty;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndScopeChangingPropertyError] = EventLogRecordResources.LinkDefinitionEndScopeChangingPropertyError;
            // In these two names WithoutValues comes before Error, as WithoutValuesError, while
            // most families use ErrorWithoutValues. Code that searches kinds by suffix, and any
            // resource meant for the sweep, has to follow each member's exact spelling.
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndScopeChangingPropertyWithoutValues] = EventLogRecordResources.LinkDefinitionEndScopeChangingPropertyWithoutValues;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndScopeChangingPropertyWithoutValuesError] = EventLogRecordResources.LinkDefinitionEndScopeChangingPropertyWithoutValuesError;
            // Changing the properties intersection of an end scope has a success and an error
            // kind, with no WithoutValues variants.
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndScopePropertiesIntersectionChanging] = EventLogRecordResources.LinkDefinitionEndScopePropertiesIntersectionChanging;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionEndScopePropertiesIntersectionChangingError] = EventLogRecordResources.LinkDefinitionEndScopePropertiesIntersectionChangingError;
            // Deleting and moving a link definition each have an Error kind.
            _eventByKindMessageFoundations[EventKind.LinkDefinitionDeleting] = EventLogRecordResources.LinkDefinitionDeleting;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionDeletingError] = EventLogRecordResources.LinkDefinitionDeletingError;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionMoving] = EventLogRecordResources.LinkDefinitionMoving;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionMovingError] = EventLogRecordResources.LinkDefinitionMovingError;
            // The names differ in number: CreatingOneToManyLinks is plural, while
            // DeletingOneToManyLink is singular. Each line uses its member and its resource
            // exactly as named, so the sweep would also look for those exact names.
            _eventByKindMessageFoundations[EventKind.LinkDefinitionCreatingOneToManyLinks] = EventLogRecordResources.LinkDefinitionCreatingOneToManyLinks;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionCreatingOneToManyLinksError] = EventLogRecordResources.LinkDefinitionCreatingOneToManyLinksError;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionCreatingOneToOneLink] = EventLogRecordResources.LinkDefinitionCreatingOneToOneLink;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionCreatingOneToOneLinkError] = EventLogRecordResources.LinkDefinitionCreatingOneToOneLinkError;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionDeletingOneToOneLink] = EventLogRecordResources.LinkDefinitionDeletingOneToOneLink;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionDeletingOneToOneLinkError] = EventLogRecordResources.LinkDefinitionDeletingOneToOneLinkError;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionDeletingOneToManyLink] = EventLogRecordResources.LinkDefinitionDeletingOneToManyLink;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionDeletingOneToManyLinkError] = EventLogRecordResources.LinkDefinitionDeletingOneToManyLinkError;
            // Appointed-concept adding and removing on a link definition close the block. There
            // are no property-changing or formula kinds for it here.
            _eventByKindMessageFoundations[EventKind.LinkDefinitionAddingAppointedConcept] = EventLogRecordResources.LinkDefinitionAddingAppointedConcept;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionAddingAppointedConceptError] = EventLogRecordResources.LinkDefinitionAddingAppointedConceptError;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionRemovingAppointedConcept] = EventLogRecordResources.LinkDefinitionRemovingAppointedConcept;
            _eventByKindMessageFoundations[EventKind.LinkDefinitionRemovingAppointedConceptError] = EventLogRecordResources.LinkDefinitionRemovingAppointedConceptError;
            // Position kinds cover creating, property editing, deleting and moving with error
            // kinds, then user and role adding and removing. No WithoutValues variant is mapped
            // for positions.
            _eventByKindMessageFoundations[EventKind.PositionCreating] = EventLogRecordResources.PositionCreating;
            _eventByKindMessageFoundations[EventKind.PositionCreatingError] = EventLogRecordResources.PositionCreatingError;
            _eventByKindMessageFoundations[EventKind.PositionPropertyEditing] = EventLogRecordResources.PositionPropertyEditing;
            _eventByKindMessageFoundations[EventKind.PositionPropertyEditingError] = EventLogRecordResources.PositionPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.PositionDeleting] = EventLogRecordResources.PositionDeleting;
            _eventByKindMessageFoundations[EventKind.PositionDeletingError] = EventLogRecordResources.PositionDeletingError;
            _eventByKindMessageFoundations[EventKind.PositionMoving] = EventLogRecordResources.PositionMoving;
            _eventByKindMessageFoundations[EventKind.PositionMovingError] = EventLogRecordResources.PositionMovingError;
            // User and role membership changes on a position are four operations with four error
            // kinds. Adding and removing never share a text.
            _eventByKindMessageFoundations[EventKind.PositionUserAdding] = EventLogRecordResources.PositionUserAdding;
            _eventByKindMessageFoundations[EventKind.PositionUserAddingError] = EventLogRecordResources.PositionUserAddingError;
            _eventByKindMessageFoundations[EventKind.PositionUserRemoving] = EventLogRecordResources.PositionUserRemoving;
            _eventByKindMessageFoundations[EventKind.PositionUserRemovingError] = EventLogRecordResources.PositionUserRemovingError;
            _eventByKindMessageFoundations[EventKind.PositionRoleAdding] = EventLogRecordResources.PositionRoleAdding;
            _eventByKindMessageFoundations[EventKind.PositionRoleAddingError] = EventLogRecordResources.PositionRoleAddingError;
            _eventByKindMessageFoundations[EventKind.PositionRoleRemoving] = EventLogRecordResources.PositionRoleRemoving;
            _eventByKindMessageFoundations[EventKind.PositionRoleRemovingError] = EventLogRecordResources.PositionRoleRemovingError;
            // PropertyDefinition kinds cover creating, four property-editing variants, deleting,
            // type changing and moving. Item-level kinds for rows and for enum-with-description
            // entries follow.
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionCreating] = EventLogRecordResources.PropertyDefinitionCreating;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionCreatingError] = EventLogRecordResources.PropertyDefinitionCreatingError;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionPropertyEditing] = EventLogRecordResources.PropertyDefinitionPropertyEditing;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionPropertyEditingWithoutValues] = EventLogRecordResources.PropertyDefinitionPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionPropertyEditingError] = EventLogRecordResources.PropertyDefinitionPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionPropertyEditingErrorWithoutValues] = EventLogRecordResources.PropertyDefinitionPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionDeleting] = EventLogRecordResources.PropertyDefinitionDeleting;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionDeletingError] = EventLogRecordResources.PropertyDefinitionDeletingError;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionTypeChanging] = EventLogRecordResources.PropertyDefinitionTypeChanging;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionTypeChangingError] = EventLogRecordResources.PropertyDefinitionTypeChangingError;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionMoving] = EventLogRecordResources.PropertyDefinitionMoving;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionMovingError] = EventLogRecordResources.PropertyDefinitionMovingError;
            // Row items on a property definition can be added, removed or renamed, and each of
            // these has an Error kind.
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionAddingRowItem] = EventLogRecordResources.PropertyDefinitionAddingRowItem;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionAddingRowItemError] = EventLogRecordResources.PropertyDefinitionAddingRowItemError;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionRemovingRowItem] = EventLogRecordResources.PropertyDefinitionRemovingRowItem;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionRemovingRowItemError] = EventLogRecordResources.PropertyDefinitionRemovingRowItemError;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionRenamingRowItem] = EventLogRecordResources.PropertyDefinitionRenamingRowItem;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionRenamingRowItemError] = EventLogRecordResources.PropertyDefinitionRenamingRowItemError;
            // Enum-with-description items have adding and removing, plus separate changing kinds
            // for the value and for the description. The eight keys are all mapped one to one.
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionAddingEnumWithDescriptionItem] = EventLogRecordResources.PropertyDefinitionAddingEnumWithDescriptionItem;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionAddingEnumWithDescriptionItemError] = EventLogRecordResources.PropertyDefinitionAddingEnumWithDescriptionItemError;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionRemovingEnumWithDescriptionItem] = EventLogRecordResources.PropertyDefinitionRemovingEnumWithDescriptionItem;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionRemovingEnumWithDescriptionItemError] = EventLogRecordResources.PropertyDefinitionRemovingEnumWithDescriptionItemError;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionValueChangingEnumWithDescriptionItem] = EventLogRecordResources.PropertyDefinitionValueChangingEnumWithDescriptionItem;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionValueChangingEnumWithDescriptionItemError] = EventLogRecordResources.PropertyDefinitionValueChangingEnumWithDescriptionItemError;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionDescriptionChangingEnumWithDescriptionItem] = EventLogRecordResources.PropertyDefinitionDescriptionChangingEnumWithDescriptionItem;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionDescriptionChangingEnumWithDescriptionItemError] = EventLogRecordResources.PropertyDefinitionDescriptionChangingEnumWithDescriptionItemError;
            // Changing a property definition's measure entity uses the Start, Finish and Error
            // triple.
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionChangingMeasureEntityStart] = EventLogRecordResources.PropertyDefinitionChangingMeasureEntityStart;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionChangingMeasureEntityFinish] = EventLogRecordResources.PropertyDefinitionChangingMeasureEntityFinish;
            _eventByKindMessageFoundations[EventKind.PropertyDefinitionChangingMeasureEntityError] = EventLogRecordResources.PropertyDefinitionChangingMeasureEntityError;
            // Reference kinds cover creating, four property-editing variants, deleting and copying
            // with error kinds. No moving kind is mapped for references.
            _eventByKindMessageFoundations[EventKind.ReferenceCreating] = EventLogRecordResources.ReferenceCreating;
            _eventByKindMessageFoundations[EventKind.ReferenceCreatingError] = EventLogRecordResources.ReferenceCreatingError;
            _eventByKindMessageFoundations[EventKind.ReferencePropertyEditing] = EventLogRecordResources.ReferencePropertyEditing;
            _eventByKindMessageFoundations[EventKind.ReferencePropertyEditingWithoutValues] = EventLogRecordResources.ReferencePropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.ReferencePropertyEditingError] = EventLogRecordResources.ReferencePropertyEditingError;
            _eventByKindMessageFoundations[EventKind.ReferencePropertyEditingErrorWithoutValues] = EventLogRecordResources.ReferencePropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.ReferenceDeleting] = EventLogRecordResources.ReferenceDeleting;
            _eventByKindMessageFoundations[EventKind.ReferenceDeletingError] = EventLogRecordResources.ReferenceDeletingError;
            _eventByKindMessageFoundations[EventKind.ReferenceCopying] = EventLogRecordResources.ReferenceCopying;
            _eventByKindMessageFoundations[EventKind.ReferenceCopyingError] = EventLogRecordResources.ReferenceCopyingError;
            // Security admin adding and removing on a reference each use the Start, Finish and
            // Error triple, which makes six keys.
            _eventByKindMessageFoundations[EventKind.ReferenceSecurityAdminAddingStart] = EventLogRecordResources.ReferenceSecurityAdminAddingStart;
            _eventByKindMessageFoundations[EventKind.ReferenceSecurityAdminAddingFinish] = EventLogRecordResources.ReferenceSecurityAdminAddingFinish;
            _eventByKindMessageFoundations[EventKind.ReferenceSecurityAdminAddingError] = EventLogRecordResources.ReferenceSecurityAdminAddingError;
            _eventByKindMessageFoundations[EventKind.ReferenceSecurityAdminRemovingStart] = EventLogRecordResources.ReferenceSecurityAdminRemovingStart;
            _eventByKindMessageFoundations[EventKind.ReferenceSecurityAdminRemovingFinish] = EventLogRecordResources.ReferenceSecurityAdminRemovingFinish;
            _eventByKindMessageFoundations[EventKind.ReferenceSecurityAdminRemovingError] = EventLogRecordResources.ReferenceSecurityAdminRemovingError;
            // Role kinds include creating, property editing and deleting with error kinds. No
            // WithoutValues variant is mapped for roles.
            _eventByKindMessageFoundations[EventKind.RoleCreating] = EventLogRecordResources.RoleCreating;
            _eventByKindMessageFoundations[EventKind.RoleCreatingError] = EventLogRecordResources.RoleCreatingError;
            _eventByKindMessageFoundations[EventKind.RolePropertyEditing] = EventLogRecordResources.RolePropertyEditing;
            _eventByKindMessageFoundations[EventKind.RolePropertyEditingError] = EventLogRecordResources.RolePropertyEditingError;
            _eventByKindMessageFoundations[EventKind.RoleDeleting] = EventLogRecordResources.RoleDeleting;
            _eventByKindMessageFoundations[EventKind.RoleDeletingError] = EventLogRecordResources.RoleDeletingError;
            // User kinds cover creating, four property-editing variants and deleting, then role
            // adding and removing and password changing. Each has an Error kind.
            _eventByKindMessageFoundations[EventKind.UserCreating] = EventLogRecordResources.UserCreating;
            _eventByKindMessageFoundations[EventKind.UserCreatingError] = EventLogRecordResources.UserCreatingError;
            _eventByKindMessageFoundations[EventKind.UserPropertyEditing] = EventLogRecordResources.UserPropertyEditing;
            _eventByKindMessageFoundations[EventKind.UserPropertyEditingWithoutValues] = EventLogRecordResources.UserPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.UserPropertyEditingError] = EventLogRecordResources.UserPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.UserPropertyEditingErrorWithoutValues] = EventLogRecordResources.UserPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.UserDeleting] = EventLogRecordResources.UserDeleting;
            _eventByKindMessageFoundations[EventKind.UserDeletingError] = EventLogRecordResources.UserDeletingError;
            _eventByKindMessageFoundations[EventKind.UserRoleAdding] = EventLogRecordResources.UserRoleAdding;
            _eventByKindMessageFoundations[EventKind.UserRoleAddingError] = EventLogRecordResources.UserRoleAddingError;
            _eventByKindMessageFoundations[EventKind.UserRoleRemoving] = EventLogRecordResources.UserRoleRemoving;
            _eventByKindMessageFoundations[EventKind.UserRoleRemovingError] = EventLogRecordResources.UserRoleRemovingError;
            // The password-changing pair maps only to fixed resource texts. How any values end up
            // in the final message depends on the caller.
            _eventByKindMessageFoundations[EventKind.UserPasswordChanging] = EventLogRecordResources.UserPasswordChanging;
            _eventByKindMessageFoundations[EventKind.UserPasswordChangingError] = EventLogRecordResources.UserPasswordChangingError;
            // Viewpoint catalog security repeats the catalog and document-catalog security layout.
            // Its adding and removing rights use the Start, Finish and Error triples, followed by
            // setting, concept rights and overriding.
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityAddingRightStart] = EventLogRecordResources.ViewpointCatalogSecurityAddingRightStart;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityAddingRightFinish] = EventLogRecordResources.ViewpointCatalogSecurityAddingRightFinish;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityAddingRightError] = EventLogRecordResources.ViewpointCatalogSecurityAddingRightError;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityRemovingRightStart] = EventLogRecordResources.ViewpointCatalogSecurityRemovingRightStart;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityRemovingRightFinish] = EventLogRecordResources.ViewpointCatalogSecurityRemovingRightFinish;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityRemovingRightError] = EventLogRecordResources.ViewpointCatalogSecurityRemovingRightError;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityRightSetting] = EventLogRecordResources.ViewpointCatalogSecurityRightSetting;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityRightSettingError] = EventLogRecordResources.ViewpointCatalogSecurityRightSettingError;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityAddingConceptRight] = EventLogRecordResources.ViewpointCatalogSecurityAddingConceptRight;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityAddingConceptRightError] = EventLogRecordResources.ViewpointCatalogSecurityAddingConceptRightError;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityRemovingConceptRight] = EventLogRecordResources.ViewpointCatalogSecurityRemovingConceptRight;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityRemovingConceptRightError] = EventLogRecordResources.ViewpointCatalogSecurityRemovingConceptRightError;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityConceptRightOverridingTrue] = EventLogRecordResources.ViewpointCatalogSecurityConceptRightOverridingTrue;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityConceptRightOverridingFalse] = EventLogRecordResources.ViewpointCatalogSecurityConceptRightOverridingFalse;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityConceptRightOverridingTrueError] = EventLogRecordResources.ViewpointCatalogSecurityConceptRightOverridingTrueError;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityConceptRightOverridingFalseError] = EventLogRecordResources.ViewpointCatalogSecurityConceptRightOverridingFalseError;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityConceptRightSetting] = EventLogRecordResources.ViewpointCatalogSecurityConceptRightSetting;
            _eventByKindMessageFoundations[EventKind.ViewpointCatalogSecurityConceptRightSettingError] = EventLogRecordResources.ViewpointCatalogSecurityConceptRightSettingError;
            // Viewpoint group security repeats the group and document-group security layout, with
            // RightOverriding and ConceptRightOverriding as distinct key sets.
            _eventByKindMessageFoundations[EventKind.ViewpointGroupSecurityRightSetting] = EventLogRecordResources.ViewpointGroupSecurityRightSetting;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupSecurityRightSettingError] = EventLogRecordResources.ViewpointGroupSecurityRightSettingError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupSecurityRightOverridingTrue] = EventLogRecordResources.ViewpointGroupSecurityRightOverridingTrue;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupSecurityRightOverridingFalse] = EventLogRecordResources.ViewpointGroupSecurityRightOverridingFalse;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupSecurityRightOverridingTrueError] = EventLogRecordResources.ViewpointGroupSecurityRightOverridingTrueError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupSecurityRightOverridingFalseError] = EventLogRecordResources.ViewpointGroupSecurityRightOverridingFalseError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupSecurityAddingConceptRight] = EventLogRecordResources.ViewpointGroupSecurityAddingConceptRight;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupSecurityAddingConceptRightError] = EventLogRecordResources.ViewpointGroupSecurityAddingConceptRightError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupSecurityRemovingConceptRight] = EventLogRecordResources.ViewpointGroupSecurityRemovingConceptRight;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupSecurityRemovingConceptRightError] = EventLogRecordResources.ViewpointGroupSecurityRemovingConceptRightError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupSecurityConceptRightOverridingTrue] = EventLogRecordResources.ViewpointGroupSecurityConceptRightOverridingTrue;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupSecurityConceptRightOverridingFalse] = EventLogRecordResources.ViewpointGroupSecurityConceptRightOverridingFalse;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupSecurityConceptRightOverridingTrueError] = EventLogRecordResources.ViewpointGroupSecurityConceptRightOverridingTrueError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupSecurityConceptRightOverridingFalseError] = EventLogRecordResources.ViewpointGroupSecurityConceptRightOverridingFalseError;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupSecurityConceptRightSetting] = EventLogRecordResources.ViewpointGroupSecurityConceptRightSetting;
            _eventByKindMessageFoundations[EventKind.ViewpointGroupSecurityConceptRightSettingError] = EventLogRecordResources.ViewpointGroupSecurityConceptRightSettingError;
            // Viewpoint kinds cover creating, property editing, deleting, moving and copying with
            // error kinds. Property editing has no WithoutValues variant here, unlike the
            // viewpoint catalog and viewpoint group blocks.
            _eventByKindMessageFoundations[EventKind.ViewpointCreating] = EventLogRecordResources.ViewpointCreating;
            _eventByKindMessageFoundations[EventKind.ViewpointCreatingError] = EventLogRecordResources.ViewpointCreatingError;
            _eventByKindMessageFoundations[EventKind.ViewpointPropertyEditing] = EventLogRecordResources.ViewpointPropertyEditing;
            _eventByKindMessageFoundations[EventKind.ViewpointPropertyEditingError] = EventLogRecordResources.ViewpointPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.ViewpointDeleting] = EventLogRecordResources.ViewpointDeleting;
            _eventByKindMessageFoundations[EventKind.ViewpointDeletingError] = EventLogRecordResources.ViewpointDeletingError;
            _eventByKindMessageFoundations[EventKind.ViewpointMoving] = EventLogRecordResources.ViewpointMoving;
            _eventByKindMessageFoundations[EventKind.ViewpointMovingError] = EventLogRecordResources.ViewpointMovingError;
            _eventByKindMessageFoundations[EventKind.ViewpointCopying] = EventLogRecordResources.ViewpointCopying;
            _eventByKindMessageFoundations[EventKind.ViewpointCopyingError] = EventLogRecordResources.ViewpointCopyingError;
            // Viewpoint property value changing and evaluating follow the four-plus-three variant
            // layout, again with the singular WithoutValue on evaluating.
            _eventByKindMessageFoundations[EventKind.ViewpointPropertyValueChanging] = EventLogRecordResources.ViewpointPropertyValueChanging;
            _eventByKindMessageFoundations[EventKind.ViewpointPropertyValueChangingWithoutValues] = EventLogRecordResources.ViewpointPropertyValueChangingWithoutValues;
            _eventByKindMessageFoundations[EventKind.ViewpointPropertyValueChangingError] = EventLogRecordResources.ViewpointPropertyValueChangingError;
            _eventByKindMessageFoundations[EventKind.ViewpointPropertyValueChangingErrorWithoutValues] = EventLogRecordResources.ViewpointPropertyValueChangingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.ViewpointPropertyValueEvaluating] = EventLogRecordResources.ViewpointPropertyValueEvaluating;
            _eventByKindMessageFoundations[EventKind.ViewpointPropertyValueEvaluatingWithoutValue] = EventLogRecordResources.ViewpointPropertyValueEvaluatingWithoutValue;
            _eventByKindMessageFoundations[EventKind.ViewpointPropertyValueEvaluatingError] = EventLogRecordResources.ViewpointPropertyValueEvaluatingError;
            // Formula, contract and dynamic-property kinds on viewpoints mirror those on elements,
            // documents and files.
            _eventByKindMessageFoundations[EventKind.ViewpointChangingPropertyFormula] = EventLogRecordResources.ViewpointChangingPropertyFormula;
            _eventByKindMessageFoundations[EventKind.ViewpointChangingPropertyFormulaError] = EventLogRecordResources.ViewpointChangingPropertyFormulaError;
            _eventByKindMessageFoundations[EventKind.ViewpointChangingPropertyFormulaUsePropertyValue] = EventLogRecordResources.ViewpointChangingPropertyFormulaUsePropertyValue;
            _eventByKindMessageFoundations[EventKind.ViewpointChangingPropertyFormulaUsePropertyValueError] = EventLogRecordResources.ViewpointChangingPropertyFormulaUsePropertyValueError;
            _eventByKindMessageFoundations[EventKind.ViewpointRealizingContract] = EventLogRecordResources.ViewpointRealizingContract;
            _eventByKindMessageFoundations[EventKind.ViewpointRealizingContractError] = EventLogRecordResources.ViewpointRealizingContractError;
            _eventByKindMessageFoundations[EventKind.ViewpointDerealizingContract] = EventLogRecordResources.ViewpointDerealizingContract;
            _eventByKindMessageFoundations[EventKind.ViewpointDerealizingContractError] = EventLogRecordResources.ViewpointDerealizingContractError;
            _eventByKindMessageFoundations[EventKind.ViewpointAddingDynamicProperty] = EventLogRecordResources.ViewpointAddingDynamicProperty;
            _eventByKindMessageFoundations[EventKind.ViewpointAddingDynamicPropertyError] = EventLogRecordResources.ViewpointAddingDynamicPropertyError;
            // MeasureEntity and MeasureUnit kinds each cover creating, four property-editing
            // variants and deleting. The two families share no keys or resources.
            _eventByKindMessageFoundations[EventKind.MeasureEntityCreating] = EventLogRecordResources.MeasureEntityCreating;
            _eventByKindMessageFoundations[EventKind.MeasureEntityCreatingError] = EventLogRecordResources.MeasureEntityCreatingError;
            _eventByKindMessageFoundations[EventKind.MeasureEntityPropertyEditing] = EventLogRecordResources.MeasureEntityPropertyEditing;
            _eventByKindMessageFoundations[EventKind.MeasureEntityPropertyEditingWithoutValues] = EventLogRecordResources.MeasureEntityPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.MeasureEntityPropertyEditingError] = EventLogRecordResources.MeasureEntityPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.MeasureEntityPropertyEditingErrorWithoutValues] = EventLogRecordResources.MeasureEntityPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.MeasureEntityDeleting] = EventLogRecordResources.MeasureEntityDeleting;
            _eventByKindMessageFoundations[EventKind.MeasureEntityDeletingError] = EventLogRecordResources.MeasureEntityDeletingError;
            _eventByKindMessageFoundations[EventKind.MeasureUnitCreating] = EventLogRecordResources.MeasureUnitCreating;
            _eventByKindMessageFoundations[EventKind.MeasureUnitCreatingError] = EventLogRecordResources.MeasureUnitCreatingError;
            _eventByKindMessageFoundations[EventKind.MeasureUnitPropertyEditing] = EventLogRecordResources.MeasureUnitPropertyEditing;
            _eventByKindMessageFoundations[EventKind.MeasureUnitPropertyEditingWithoutValues] = EventLogRecordResources.MeasureUnitPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.MeasureUnitPropertyEditingError] = EventLogRecordResources.MeasureUnitPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.MeasureUnitPropertyEditingErrorWithoutValues] = EventLogRecordResources.MeasureUnitPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.MeasureUnitDeleting] = EventLogRecordResources.MeasureUnitDeleting;
            _eventByKindMessageFoundations[EventKind.MeasureUnitDeletingError] = EventLogRecordResources.MeasureUnitDeletingError;
            // Link instances have no creating, deleting or plain property-editing kinds in this
            // table. Their block starts at property value changing and continues through formulas,
            // contracts and dynamic properties.
            _eventByKindMessageFoundations[EventKind.LinkInstancePropertyValueChanging] = EventLogRecordResources.LinkInstancePropertyValueChanging;
            _eventByKindMessageFoundations[EventKind.LinkInstancePropertyValueChangingWithoutValues] = EventLogRecordResources.LinkInstancePropertyValueChangingWithoutValues;
            _eventByKindMessageFoundations[EventKind.LinkInstancePropertyValueChangingError] = EventLogRecordResources.LinkInstancePropertyValueChangingError;
            _eventByKindMessageFoundations[EventKind.LinkInstancePropertyValueChangingErrorWithoutValues] = EventLogRecordResources.LinkInstancePropertyValueChangingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.LinkInstancePropertyValueEvaluating] = EventLogRecordResources.LinkInstancePropertyValueEvaluating;
            _eventByKindMessageFoundations[EventKind.LinkInstancePropertyValueEvaluatingWithoutValue] = EventLogRecordResources.LinkInstancePropertyValueEvaluatingWithoutValue;
            _eventByKindMessageFoundations[EventKind.LinkInstancePropertyValueEvaluatingError] = EventLogRecordResources.LinkInstancePropertyValueEvaluatingError;
            _eventByKindMessageFoundations[EventKind.LinkInstanceChangingPropertyFormula] = EventLogRecordResources.LinkInstanceChangingPropertyFormula;
            _eventByKindMessageFoundations[EventKind.LinkInstanceChangingPropertyFormulaError] = EventLogRecordResources.LinkInstanceChangingPropertyFormulaError;
            _eventByKindMessageFoundations[EventKind.LinkInstanceChangingPropertyFormulaUsePropertyValue] = EventLogRecordResources.LinkInstanceChangingPropertyFormulaUsePropertyValue;
            _eventByKindMessageFoundations[EventKind.LinkInstanceChangingPropertyFormulaUsePropertyValueError] = EventLogRecordResources.LinkInstanceChangingPropertyFormulaUsePropertyValueError;
            _eventByKindMessageFoundations[EventKind.LinkInstanceRealizingContract] = EventLogRecordResources.LinkInstanceRealizingContract;
            _eventByKindMessageFoundations[EventKind.LinkInstanceRealizingContractError] = EventLogRecordResources.LinkInstanceRealizingContractError;
            _eventByKindMessageFoundations[EventKind.LinkInstanceDerealizingContract] = EventLogRecordResources.LinkInstanceDerealizingContract;
            _eventByKindMessageFoundations[EventKind.LinkInstanceDerealizingContractError] = EventLogRecordResources.LinkInstanceDerealizingContractError;
            _eventByKindMessageFoundations[EventKind.LinkInstanceAddingDynamicProperty] = EventLogRecordResources.LinkInstanceAddingDynamicProperty;
            _eventByKindMessageFoundations[EventKind.LinkInstanceAddingDynamicPropertyError] = EventLogRecordResources.LinkInstanceAddingDynamicPropertyError;
            // StorageBk changing is a single success and error pair, used here under the kind name
            // as it stands.
            _eventByKindMessageFoundations[EventKind.StorageBkChanging] = EventLogRecordResources.StorageBkChanging;
            _eventByKindMessageFoundations[EventKind.StorageBkChangingError] = EventLogRecordResources.StorageBkChangingError;
            // FormulaGroup kinds use the group-tree shape: four property-editing variants, then
            // deleting, moving, creating and copying with error kinds.
            _eventByKindMessageFoundations[EventKind.FormulaGroupPropertyEditing] = EventLogRecordResources.FormulaGroupPropertyEditing;
            _eventByKindMessageFoundations[EventKind.FormulaGroupPropertyEditingWithoutValues] = EventLogRecordResources.FormulaGroupPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.FormulaGroupPropertyEditingError] = EventLogRecordResources.FormulaGroupPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.FormulaGroupPropertyEditingErrorWithoutValues] = EventLogRecordResources.FormulaGroupPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.FormulaGroupDeleting] = EventLogRecordResources.FormulaGroupDeleting;
            _eventByKindMessageFoundations[EventKind.FormulaGroupDeletingError] = EventLogRecordResources.FormulaGroupDeletingError;
            _eventByKindMessageFoundations[EventKind.FormulaGroupMoving] = EventLogRecordResources.FormulaGroupMoving;
            _eventByKindMessageFoundations[EventKind.FormulaGroupMovingError] = EventLogRecordResources.FormulaGroupMovingError;
            _eventByKindMessageFoundations[EventKind.FormulaGroupCreating] = EventLogRecordResources.FormulaGroupCreating;
            _eventByKindMessageFoundations[EventKind.FormulaGroupCreatingError] = EventLogRecordResources.FormulaGroupCreatingError;
            _eventByKindMessageFoundations[EventKind.FormulaGroupCopying] = EventLogRecordResources.FormulaGroupCopying;
            _eventByKindMessageFoundations[EventKind.FormulaGroupCopyingError] = EventLogRecordResources.FormulaGroupCopyingError;
            // Formula kinds follow the same shape as formula groups, with no copying kind.
            _eventByKindMessageFoundations[EventKind.FormulaPropertyEditing] = EventLogRecordResources.FormulaPropertyEditing;
            _eventByKindMessageFoundations[EventKind.FormulaPropertyEditingWithoutValues] = EventLogRecordResources.FormulaPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.FormulaPropertyEditingError] = EventLogRecordResources.FormulaPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.FormulaPropertyEditingErrorWithoutValues] = EventLogRecordResources.FormulaPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.FormulaDeleting] = EventLogRecordResources.FormulaDeleting;
            _eventByKindMessageFoundations[EventKind.FormulaDeletingError] = EventLogRecordResources.FormulaDeletingError;
            _eventByKindMessageFoundations[EventKind.FormulaMoving] = EventLogRecordResources.FormulaMoving;
            _eventByKindMessageFoundations[EventKind.FormulaMovingError] = EventLogRecordResources.FormulaMovingError;
            _eventByKindMessageFoundations[EventKind.FormulaCreating] = EventLogRecordResources.FormulaCreating;
            _eventByKindMessageFoundations[EventKind.FormulaCreatingError] = EventLogRecordResources.FormulaCreatingError;
            // Evaluating all formulas uses the Start, Finish and Error triple.
            _eventByKindMessageFoundations[EventKind.FormulaEvaluationForAllStart] = EventLogRecordResources.FormulaEvaluationForAllStart;
            _eventByKindMessageFoundations[EventKind.FormulaEvaluationForAllFinish] = EventLogRecordResources.FormulaEvaluationForAllFinish;
            _eventByKindMessageFoundations[EventKind.FormulaEvaluationForAllError] = EventLogRecordResources.FormulaEvaluationForAllError;
            // In the Permission block the Error line comes before the WithoutValues lines, unlike
            // most blocks. A dictionary is keyed by value, so this order changes nothing for
            // lookups.
            _eventByKindMessageFoundations[EventKind.PermissionCreating] = EventLogRecordResources.PermissionCreating;
            _eventByKindMessageFoundations[EventKind.PermissionCreatingError] = EventLogRecordResources.PermissionCreatingError;
            _eventByKindMessageFoundations[EventKind.PermissionPropertyEditing] = EventLogRecordResources.PermissionPropertyEditing;
            _eventByKindMessageFoundations[EventKind.PermissionPropertyEditingError] = EventLogRecordResources.PermissionPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.PermissionPropertyEditingWithoutValues] = EventLogRecordResources.PermissionPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.PermissionPropertyEditingErrorWithoutValues] = EventLogRecordResources.PermissionPropertyEditingErrorWithoutValues;
            // Changing a permission for a role has a success and an error kind, separate from the
            // permission's own property editing.
            _eventByKindMessageFoundations[EventKind.PermissionForRoleChanging] = EventLogRecordResources.PermissionForRoleChanging;
            _eventByKindMessageFoundations[EventKind.PermissionForRoleChangingError] = EventLogRecordResources.PermissionForRoleChangingError;
            _eventByKindMessageFoundations[EventKind.PermissionDeleting] = EventLogRecordResources.PermissionDeleting;
            _eventByKindMessageFoundations[EventKind.PermissionDeletingError] = EventLogRecordResources.PermissionDeletingError;
            // ElementFactory kinds come in three levels: the factory, its table and a table row.
            // Each level has creating and deleting with error kinds, which makes twelve keys.
            _eventByKindMessageFoundations[EventKind.ElementFactoryCreating] = EventLogRecordResources.ElementFactoryCreating;
            _eventByKindMessageFoundations[EventKind.ElementFactoryCreatingError] = EventLogRecordResources.ElementFactoryCreatingError;
            _eventByKindMessageFoundations[EventKind.ElementFactoryDeleting] = EventLogRecordResources.ElementFactoryDeleting;
            _eventByKindMessageFoundations[EventKind.ElementFactoryDeletingError] = EventLogRecordResources.ElementFactoryDeletingError;
            _eventByKindMessageFoundations[EventKind.ElementFactoryTableCreating] = EventLogRecordResources.ElementFactoryTableCreating;
            _eventByKindMessageFoundations[EventKind.ElementFactoryTableCreatingError] = EventLogRecordResources.ElementFactoryTableCreatingError;
            _eventByKindMessageFoundations[EventKind.ElementFactoryTableDeleting] = EventLogRecordResources.ElementFactoryTableDeleting;
            _eventByKindMessageFoundations[EventKind.ElementFactoryTableDeletingError] = EventLogRecordResources.ElementFactoryTableDeletingError;
            _eventByKindMessageFoundations[EventKind.ElementFactoryTableRowCreating] = EventLogRecordResources.ElementFactoryTableRowCreating;
            _eventByKindMessageFoundations[EventKind.ElementFactoryTableRowCreatingError] = EventLogRecordResources.ElementFactoryTableRowCreatingError;
            _eventByKindMessageFoundations[EventKind.ElementFactoryTableRowDeleting] = EventLogRecordResources.ElementFactoryTableRowDeleting;
            _eventByKindMessageFoundations[EventKind.ElementFactoryTableRowDeletingError] = EventLogRecordResources.ElementFactoryTableRowDeletingError;
            // ViewpointFactoryTable kinds cover the table and its rows, with creating and deleting
            // at each level. There is no factory-level kind here, unlike the element factory block
            // above.
            _eventByKindMessageFoundations[EventKind.ViewpointFactoryTableCreating] = EventLogRecordResources.ViewpointFactoryTableCreating;
            _eventByKindMessageFoundations[EventKind.ViewpointFactoryTableCreatingError] = EventLogRecordResources.ViewpointFactoryTableCreatingError;
            _eventByKindMessageFoundations[EventKind.ViewpointFactoryTableDeleting] = EventLogRecordResources.ViewpointFactoryTableDeleting;
            _eventByKindMessageFoundations[EventKind.ViewpointFactoryTableDeletingError] = EventLogRecordResources.ViewpointFactoryTableDeletingError;
            _eventByKindMessageFoundations[EventKind.ViewpointFactoryTableRowCreating] = EventLogRecordResources.ViewpointFactoryTableRowCreating;
            _eventByKindMessageFoundations[EventKind.ViewpointFactoryTableRowCreatingError] = EventLogRecordResources.ViewpointFactoryTableRowCreatingError;
            _eventByKindMessageFoundations[EventKind.ViewpointFactoryTableRowDeleting] = EventLogRecordResources.ViewpointFactoryTableRowDeleting;
            _eventByKindMessageFoundations[EventKind.ViewpointFactoryTableRowDeletingError] = EventLogRecordResources.ViewpointFactoryTableRowDeletingError;
            // Creating and deleting a viewpoint table definition, each with an Error kind, are
            // mapped on these four lines.
            _eventByKindMessageFoundations[EventKind.ViewpointTableDefinitionCreating] = EventLogRecordResources.ViewpointTableDefinitionCreating;
            _eventByKindMessageFoundations[EventKind.ViewpointTableDefinitionCreatingError] = EventLogRecordResources.ViewpointTableDefinitionCreatingError;
            _eventByKindMessageFoundations[EventKind.ViewpointTableDefinitionDeleting] = EventLogRecordResources.ViewpointTableDefinitionDeleting;
            _eventByKindMessageFoundations[EventKind.ViewpointTableDefinitionDeletingError] = EventLogRecordResources.ViewpointTableDefinitionDeletingError;
            // ComparingConditionDefinition kinds cover creating, property editing, property adding
            // and removing, and deleting. All five have an Error kind, and no WithoutValues
            // variant is mapped.
            _eventByKindMessageFoundations[EventKind.ComparingConditionDefinitionCreating] = EventLogRecordResources.ComparingConditionDefinitionCreating;
            _eventByKindMessageFoundations[EventKind.ComparingConditionDefinitionCreatingError] = EventLogRecordResources.ComparingConditionDefinitionCreatingError;
            _eventByKindMessageFoundations[EventKind.ComparingConditionDefinitionPropertyEditing] = EventLogRecordResources.ComparingConditionDefinitionPropertyEditing;
            _eventByKindMessageFoundations[EventKind.ComparingConditionDefinitionPropertyEditingError] = EventLogRecordResources.ComparingConditionDefinitionPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.ComparingConditionDefinitionPropertyAdding] = EventLogRecordResources.ComparingConditionDefinitionPropertyAdding;
            _eventByKindMessageFoundations[EventKind.ComparingConditionDefinitionPropertyAddingError] = EventLogRecordResources.ComparingConditionDefinitionPropertyAddingError;
            _eventByKindMessageFoundations[EventKind.ComparingConditionDefinitionPropertyRemoving] = EventLogRecordResources.ComparingConditionDefinitionPropertyRemoving;
            _eventByKindMessageFoundations[EventKind.ComparingConditionDefinitionPropertyRemovingError] = EventLogRecordResources.ComparingConditionDefinitionPropertyRemovingError;
            _eventByKindMessageFoundations[EventKind.ComparingConditionDefinitionDeleting] = EventLogRecordResources.ComparingConditionDefinitionDeleting;
            _eventByKindMessageFoundations[EventKind.ComparingConditionDefinitionDeletingError] = EventLogRecordResources.ComparingConditionDefinitionDeletingError;
            // RestrictedList kinds include creating, deleting and four property-editing variants.
            // Role changes and two owner-specific group-property changes follow.
            _eventByKindMessageFoundations[EventKind.RestrictedListCreating] = EventLogRecordResources.RestrictedListCreating;
            _eventByKindMessageFoundations[EventKind.RestrictedListCreatingError] = EventLogRecordResources.RestrictedListCreatingError;
            _eventByKindMessageFoundations[EventKind.RestrictedListDeleting] = EventLogRecordResources.RestrictedListDeleting;
            _eventByKindMessageFoundations[EventKind.RestrictedListDeletingError] = EventLogRecordResources.RestrictedListDeletingError;
            _eventByKindMessageFoundations[EventKind.RestrictedListPropertyEditing] = EventLogRecordResources.RestrictedListPropertyEditing;
            _eventByKindMessageFoundations[EventKind.RestrictedListPropertyEditingError] = EventLogRecordResources.RestrictedListPropertyEditingError;
            _eventByKindMessageFoundations[EventKind.RestrictedListPropertyEditingWithoutValues] = EventLogRecordResources.RestrictedListPropertyEditingWithoutValues;
            _eventByKindMessageFoundations[EventKind.RestrictedListPropertyEditingErrorWithoutValues] = EventLogRecordResources.RestrictedListPropertyEditingErrorWithoutValues;
            _eventByKindMessageFoundations[EventKind.RestrictedListForRoleChanging] = EventLogRecordResources.RestrictedListForRoleChanging;
            _eventByKindMessageFoundations[EventKind.RestrictedListForRoleChangingError] = EventLogRecordResources.RestrictedListForRoleChangingError;
            // Changing a restricted list for a group property uses two kinds, one named for an
            // owner element and one for an owner document. Each has its own error form and
            // resource.
            _eventByKindMessageFoundations[EventKind.RestrictedListForGroupPropertyOwnerElementChanging] = EventLogRecordResources.RestrictedListForGroupPropertyOwnerElementChanging;
            _eventByKindMessageFoundations[EventKind.RestrictedListForGroupPropertyOwnerElementChangingError] = EventLogRecordResources.RestrictedListForGroupPropertyOwnerElementChangingError;
            _eventByKindMessageFoundations[EventKind.RestrictedListForGroupPropertyOwnerDocumentChanging] = EventLogRecordResources.RestrictedListForGroupPropertyOwnerDocumentChanging;
            _eventByKindMessageFoundations[EventKind.RestrictedListForGroupPropertyOwnerDocumentChangingError] = EventLogRecordResources.RestrictedListForGroupPropertyOwnerDocumentChangingError;
            // SimilarCharactersTable creating and property editing are the last explicit
            // assignments. Any kind not listed up to here depends entirely on the sweep that
            // follows.
            _eventByKindMessageFoundations[EventKind.SimilarCharactersTableCreating] = EventLogRecordResources.SimilarCharactersTableCreating;
            _eventByKindMessageFoundations[EventKind.SimilarCharactersTableCreatingError] = EventLogRecordResources.SimilarCharactersTableCreatingError;
            _eventByKindMessageFoundations[EventKind.SimilarCharactersTablePropertyEditing] = EventLogRecordResources.SimilarCharactersTablePropertyEditing;
            _eventByKindMessageFoundations[EventKind.SimilarCharactersTablePropertyEditingError] = EventLogRecordResources.SimilarCharactersTablePropertyEditingError;
            // Every other kind that has a resource of its own name gets that text.
            foreach (var kind in Enum.GetValues<EventKind>())
            {
                // ToString gives the member name, such as "DocumentMoving", which becomes the
                // resource key. When Culture is null, ResourceManager.GetString falls back to the
                // current UI culture. For a name with no resource in any culture it returns null.
                // For example, a member with no explicit line and no resource named like it leads
                // to null here.
                var text = EventLogRecordResources.ResourceManager.GetString(kind.ToString(), EventLogRecordResources.Culture);
                // Only a non-null text is offered to TryAdd, so a kind with no matching resource
                // stays absent rather than mapping to null. TryAdd returns false and leaves the
                // value alone when the key is already present. That is why "{0}" and all explicit
                // texts above survive this loop.
                if (text != null)
                    _eventByKindMessageFoundations.TryAdd(kind, text);
            }
        }
    }
}
