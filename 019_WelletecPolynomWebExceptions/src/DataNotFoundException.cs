/*
 * Narrows NotFoundException to missing domain objects. Most static factories pair
 * ErrorCodes.NotFound with one fixed ErrorStrings entry; a few format an object id and type id, or
 * append a condition name, into the text. Each call returns a fresh instance, so callers write
 * throw DataNotFoundException.Document() and no state is shared between throws. The constructors
 * forward code, message and inner exception to NotFoundException unchanged. Only the parameterless
 * one picks its own text, DirectoryObjectNotFound, instead of the base class's generic message.
 */
using System;
using Welletec.Polynom.Web.Localization.Resources;

namespace Welletec.Polynom.Web.Exceptions;

public class DataNotFoundException :
    NotFoundException
{
    /// <summary>
    /// Replaces NotFoundException's generic default text with DirectoryObjectNotFound, so a bare
    /// new DataNotFoundException() and a bare new NotFoundException() carry different texts under
    /// the same code.
    /// </summary>
    public DataNotFoundException() : base(ErrorCodes.NotFound, ErrorStrings.DirectoryObjectNotFound)
    {
    }

    /// <summary>
    /// The caller picks the code; the static factories below all build their instances through this
    /// overload.
    /// </summary>
    public DataNotFoundException(int code, string message) : base(code, message)
    {
    }
        
    /// <summary>
    /// Keeps the underlying failure as the inner exception while still choosing code and message
    /// explicitly.
    /// </summary>
    public DataNotFoundException(int code, string message, System.Exception innerException) : base(code, message, innerException)
    {
    }

    /// <summary>
    /// Fixes the code to NotFound and takes only the text, for messages that are composed where the
    /// exception is thrown.
    /// </summary>
    public DataNotFoundException(string message) : base(ErrorCodes.NotFound, message)
    {
    }

    #region Static

    /// <summary>
    /// From here down each factory creates but does not throw the exception. The resource text is
    /// read at the moment of the call, not when the type loads.
    /// </summary>
    public static DataNotFoundException Reference()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ReferenceNotFound);
    }

    public static DataNotFoundException BaseGroup()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.BaseGroupNotFound);
    }

    /// <summary>
    /// Document, catalog and group lookups each map to their own resource entry, so callers choose
    /// the text by choosing the factory; none of them takes an id to put into the message.
    /// </summary>
    public static DataNotFoundException Document()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.DocumentNotFound);
    }

    public static DataNotFoundException DocumentCatalog()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.DocumentCatalogNotFound);
    }

    public static DataNotFoundException DocumentGroup()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.DocumentGroupNotFound);
    }

    /// <summary>
    /// The element factories follow the same pattern: catalog, group and element each read a
    /// separate NotFound entry under the NotFound code.
    /// </summary>
    public static DataNotFoundException ElementCatalog()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ElementCatalogNotFound);
    }

    public static DataNotFoundException ElementGroup()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ElementGroupNotFound);
    }

    public static DataNotFoundException Element()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ElementNotFound);
    }

    /// <summary>
    /// Viewpoint catalog, group and item lookups mirror the element trio above, one resource entry
    /// per level.
    /// </summary>
    public static DataNotFoundException ViewpointCatalog()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ViewpointCatalogNotFound);
    }

    public static DataNotFoundException ViewpointGroup()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ViewpointGroupNotFound);
    }

    public static DataNotFoundException Viewpoint()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ViewpointNotFound);
    }

    /// <summary>
    /// Still an ordinary not-found error: the NotFound code with the InvalidTypeNotFound text, and
    /// no type information in the message.
    /// </summary>
    public static DataNotFoundException InvalidType()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.InvalidTypeNotFound);
    }

    /// <summary>
    /// Parameterless form; when the ids are known, prefer the overload below so that they appear in
    /// the text.
    /// </summary>
    public static DataNotFoundException PropertyOwnerScope()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.PropertyOwnerScopeNotFound);
    }

    /// <summary>
    /// objectId is format argument 0 and typeId is argument 1, so for (12, 3) a template written
    /// with {0} and {1} shows 12 and 3 in those places; swapping the arguments swaps them in the
    /// message.
    /// </summary>
    public static DataNotFoundException PropertyOwnerScope(int objectId, int typeId)
    {
        return new DataNotFoundException(ErrorCodes.NotFound,
            string.Format(ErrorStrings.PropertyOwnerScopeObjectNotFound, objectId, typeId));
    }

    /// <summary>
    /// The concept-related factories take no arguments and differ only in the resource entry they
    /// read.
    /// </summary>
    public static DataNotFoundException ConceptAppointer()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ConceptAppointerNotFound);
    }

    public static DataNotFoundException Concept()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ConceptNotFound);
    }

    public static DataNotFoundException ConceptPropertySource()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ConceptPropertySourceNotFound);
    }

    public static DataNotFoundException PropertySource()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.PropertySourceNotFound);
    }

    public static DataNotFoundException AppointedConcept()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.AppointedConceptNotFound);
    }

    public static DataNotFoundException StructureItemWithTableSettings()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.StructureItemWithTableSettingsNotFound);
    }

    /// <summary>
    /// Favorites group, item and the able-to-be-favorite lookup use three separate entries, all
    /// under the NotFound code.
    /// </summary>
    public static DataNotFoundException FavoritesGroup()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.FavoritesGroupNotFound);
    }

    public static DataNotFoundException FavoritesItem()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.FavoritesItemNotFound);
    }

    public static DataNotFoundException AbleToBeFavorite()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.AbleToBeFavoriteNotFound);
    }

    /// <summary>
    /// Link definition, its group and its end each have their own text, so a caller can report
    /// which part of a link lookup failed.
    /// </summary>
    public static DataNotFoundException LinkDefinition()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.LinkDefinitionNotFound);
    }

    public static DataNotFoundException LinkDefGroup()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.LinkDefGroupNotFound);
    }

    public static DataNotFoundException LinkDefinitionEnd()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.LinkDefinitionEndNotFound);
    }

    /// <summary>
    /// Comparing condition definitions and their ends follow the same one-entry-per-factory pattern
    /// as the link definitions.
    /// </summary>
    public static DataNotFoundException ComparingConditionDefinition()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ComparingConditionDefinitionNotFound);
    }

    public static DataNotFoundException ComparingConditionDefinitionEnd()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ComparingConditionDefinitionEndNotFound);
    }

    public static DataNotFoundException Linkable()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.LinkableNotFound);
    }

    /// <summary>
    /// The link instance variants map to material, assortment and standard size entries; the choice
    /// of factory alone decides the message.
    /// </summary>
    public static DataNotFoundException LinkInstance()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.LinkInstanceNotFound);
    }

    public static DataNotFoundException LinkInstanceMaterial()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.LinkInstanceMaterialNotFound);
    }

    public static DataNotFoundException LinkInstanceAssortment()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.LinkInstanceAssortmentNotFound);
    }
    /// <summary>
    /// Named differently from its neighbours but built the same way, reading the
    /// AssortmentInstancesNotFound entry.
    /// </summary>
    public static DataNotFoundException NoAssortmentInstances()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.AssortmentInstancesNotFound);
    }

    public static DataNotFoundException LinkInstanceStandardSize()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.LinkInstanceStandardSizeNotFound);
    }

    /// <summary>
    /// Property definition, definition sizes and their group each read their own NotFound entry.
    /// </summary>
    public static DataNotFoundException PropertyDefinition()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.PropertyDefinitionNotFound);
    }

    public static DataNotFoundException DefinitionSizes()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.DefinitionSizesNotFound);
    }

    public static DataNotFoundException DefinitionSizesGroup()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.DefinitionSizesGroupNotFound);
    }

    public static DataNotFoundException Property()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.PropertyNotFound);
    }

    /// <summary>
    /// Formula appointer and document owner lookups take no ids, so their messages are constant for
    /// a given resource text.
    /// </summary>
    public static DataNotFoundException FormulaAppointer()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.FormulaAppointerNotFound);
    }

    public static DataNotFoundException DocumentOwner()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.DocumentOwnerNotFound);
    }

    public static DataNotFoundException PropertyDefinitionGroup()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.PropertyDefinitionGroupNotFound);
    }

    public static DataNotFoundException PropertyOwner()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.PropertyOwnerNotFound);
    }

    /// <summary>
    /// Ticket and ticket message lookups are separate so a missing message can be told apart from a
    /// missing ticket.
    /// </summary>
    public static DataNotFoundException Ticket()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.TicketNotFound);
    }

    public static DataNotFoundException TicketMessage()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.TicketMessageNotFound);
    }

    /// <summary>
    /// The permission, API object, user, role and position factories cover security lookups, one
    /// fixed entry each.
    /// </summary>
    public static DataNotFoundException Permission()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.PermissionNotFound);
    }

    public static DataNotFoundException ApiObject()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ApiObjectNotFound);
    }

    public static DataNotFoundException User()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.UserNotFound);
    }

    public static DataNotFoundException Role()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.RoleNotFound);
    }

    public static DataNotFoundException Position()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.PositionNotFound);
    }

    public static DataNotFoundException CatalogWithSecurity()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.CatalogWithSecurityNotFound);
    }

    /// <summary>
    /// Formula target qualifiers, table columns and formulas each read their own text; none
    /// includes the name that was searched for.
    /// </summary>
    public static DataNotFoundException FormulaTargetQualifier()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.FormulaTargetQualifierNotFound);
    }

    public static DataNotFoundException TableColumn()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.TableColumnNotFound);
    }

    public static DataNotFoundException Formula()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.FormulaNotFound);
    }

    public static DataNotFoundException AppointedFormula()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.AppointedFormulaNotFound);
    }

    /// <summary>
    /// The business process command and display item factories read two distinct entries.
    /// </summary>
    public static DataNotFoundException BusinessProcessCommand()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.BusinessProcessCommandNotFound);
    }

    public static DataNotFoundException BusinessProcessDisplayItem()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.BusinessProcessDisplayItemNotFound);
    }

    public static DataNotFoundException PropDefGroupOwner()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.PropDefGroupOwnerNotFound);
    }

    /// <summary>
    /// The property qualifier text is fixed; the overload below adds the condition name for
    /// qualifier lookups tied to a comparing condition.
    /// </summary>
    public static DataNotFoundException PropertyQualifier()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.PropertyQualifierNotFound);
    }

    /// <summary>
    /// The name is appended in double quotes after a space: for Cond1 the message is the resource
    /// text followed by  "Cond1" . A null name leaves empty quotes.
    /// </summary>
    public static DataNotFoundException ComparingConditionPropertyQualifier(string comparingConditionDefinitionName)
    {
        return new DataNotFoundException(ErrorCodes.NotFound, 
            ErrorStrings.ComparingConditionPropertyQualifierNotFound + " \"" + comparingConditionDefinitionName + "\"");
    }

    public static DataNotFoundException TableColumnDefinition()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.TableColumnDefinitionNotFound);
    }

    /// <summary>
    /// Measure entity and measure unit lookups read separate entries, so a missing unit is reported
    /// differently from a missing entity.
    /// </summary>
    public static DataNotFoundException MeasureEntity()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.MeasureEntityNotFound);
    }

    public static DataNotFoundException MeasureUnit()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.MeasureUnitNotFound);
    }

    /// <summary>
    /// Returns this DataNotFoundException type, not System.IO.FileNotFoundException, so handlers
    /// catching the IO type will not see it.
    /// </summary>
    public static DataNotFoundException File()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.FileNotFound);
    }

    public static DataNotFoundException UserOptions()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.UserOptionsNotFound);
    }

    public static DataNotFoundException RestrictedList()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.RestrictedListNotFound);
    }

    /// <summary>
    /// Reads the RestrictedListRoleNotFound entry, whose name differs from this factory's name.
    /// </summary>
    public static DataNotFoundException RestrictedListRoleItem()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.RestrictedListRoleNotFound);
    }

    public static DataNotFoundException GroupPropertyOwner()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.GroupPropertyOwnerNotFound);
    }

    public static DataNotFoundException ComparingCondition()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ComparingConditionNotFound);
    }

    /// <summary>
    /// Tree items and concepts tree scopes each have a plain, argument-free entry.
    /// </summary>
    public static DataNotFoundException TreeItem()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.TreeItemNotFound);
    }

    public static DataNotFoundException ConceptsTreeScope()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ConceptsTreeScopeNotFound);
    }

    /// <summary>
    /// These three keep NotFound in their own names and read ElementFactoryNotFound,
    /// ElementFactoryTablesNotFound and ElementFactoryTableRowsNotFound respectively.
    /// </summary>
    public static DataNotFoundException ElementFactoryNotFound()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ElementFactoryNotFound);
    }

    public static DataNotFoundException ElementFactoryTableNotFound()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ElementFactoryTablesNotFound);
    }

    public static DataNotFoundException ElementFactoryTableRowNotFound()
    {
        return new DataNotFoundException(ErrorCodes.NotFound, ErrorStrings.ElementFactoryTableRowsNotFound);
    }

    /// <summary>
    /// Same argument order as PropertyOwnerScope(objectId, typeId): objectId is argument 0 and
    /// typeId is argument 1, formatted into the AllPartSizesGroupNotFound template.
    /// </summary>
    public static DataNotFoundException AllPArtSizesGroupNotFound(int objectId, int typeId)
    {
        return new DataNotFoundException(ErrorCodes.NotFound,
            string.Format(ErrorStrings.AllPartSizesGroupNotFound, objectId, typeId));
    }

    /// <summary>
    /// Takes the same arguments in the same order as the previous factory but formats them into the
    /// AllPartSizesNotGroup template, so the two produce different texts.
    /// </summary>
    public static DataNotFoundException AllPArtSizesGroup(int objectId, int typeId)
    {
        return new DataNotFoundException(ErrorCodes.NotFound,
            string.Format(ErrorStrings.AllPartSizesNotGroup, objectId, typeId));
    }

    public static DataNotFoundException TicketAddFile()
    {
        return new DataNotFoundException(ErrorCodes.BadRequest, ErrorStrings.AddFileToCompleteTicket);
    }
    #endregion
}
