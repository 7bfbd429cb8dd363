
/*
 * Produces the set of object types that ObjectManager reports as possible. It starts from every
 * value declared in the ObjectType enum and deletes a fixed list of excluded ones. Any value not
 * named in the removals is returned, so a new enum member appears to callers without any change
 * here. No state is shared, and each call builds and returns its own list.
 */
namespace Welletec.Polynom.Api.Service.Internal;

internal partial class ObjectManager
{
	/// <inheritdoc/>
	public IList<ObjectType> GetPossibleTypes()
	{
		// The spread builds a new List on every call, so a caller that modifies the returned IList
		// changes only its own copy and never later results. Enum.GetValues yields values ordered
		// by their underlying number. Remove never reorders, so the returned list keeps that
		// order.
		List<ObjectType> types = [.. Enum.GetValues<ObjectType>()];
		// Each Remove deletes only the first matching entry and does nothing if the value is
		// absent. The order of these calls therefore does not affect the result, and a repeated
		// line is harmless. If a value appeared twice in the list, one call here would leave the
		// other copy in place.
		types.Remove(ObjectType.None);
		types.Remove(ObjectType.AbstractInformationElement);
		types.Remove(ObjectType.ASTElement);
		types.Remove(ObjectType.BLOBContainer);
		types.Remove(ObjectType.BLOBInternalLib);
		types.Remove(ObjectType.BLOBInternalObj);
		types.Remove(ObjectType.BLOBInternalPMM);
		types.Remove(ObjectType.BLOBInternalPMO);
		types.Remove(ObjectType.BLOBInternalPMP);
		types.Remove(ObjectType.BLOBObject);
		types.Remove(ObjectType.BOMComponentOccurrence);
		types.Remove(ObjectType.BOMComponentUsage);
		types.Remove(ObjectType.BOMObject);
		types.Remove(ObjectType.Channel);
		types.Remove(ObjectType.ChannelVariant);
		types.Remove(ObjectType.CheckPointContainer);
		types.Remove(ObjectType.ProductPowerScript);
		types.Remove(ObjectType.ProductCloudDriveScript);
		types.Remove(ObjectType.ProductCloudDrive);
		types.Remove(ObjectType.LocalWorkplaceScripting);
		types.Remove(ObjectType.TestPowerScripting);
		types.Remove(ObjectType.ConstantContainer);
		types.Remove(ObjectType.CustomInformationElement);
		types.Remove(ObjectType.DataNote);
		types.Remove(ObjectType.DebuggerC);
		types.Remove(ObjectType.Diagram);
		types.Remove(ObjectType.DrawingLayerSheetsParametrized);
		types.Remove(ObjectType.DrawingLayerSheetsTable);
		types.Remove(ObjectType.Drawing);
		types.Remove(ObjectType.DrawingLayer);
		types.Remove(ObjectType.LineObject);
		types.Remove(ObjectType.File);
		types.Remove(ObjectType.FileSection);
		// Every Remove scans the list from the start, so the cost of a call grows with the enum
		// size times the number of exclusions. It is a linear pass per removal, not a lookup.
		types.Remove(ObjectType.InformationElement);
		types.Remove(ObjectType.InputFileBindings);
		types.Remove(ObjectType.KDLChecker);
		types.Remove(ObjectType.KDLDebugger);
		types.Remove(ObjectType.KDLEditor);
		types.Remove(ObjectType.KDLCompiler);
		types.Remove(ObjectType.ViewCheckerExtension);
		types.Remove(ObjectType.AssociativePropertyTableBlocksML);
		types.Remove(ObjectType.DocDelivery);
		types.Remove(ObjectType.ExternalDocLink);
		types.Remove(ObjectType.FeatureViewConfiguration);
		types.Remove(ObjectType.GroupOfCopies);
		types.Remove(ObjectType.LMData);
		types.Remove(ObjectType.LMMain);
		types.Remove(ObjectType.LMMarking);
		types.Remove(ObjectType.LogicalDeletePreviousVersionsSettings);
		types.Remove(ObjectType.MDDescription);
		types.Remove(ObjectType.MDImage);
		types.Remove(ObjectType.MDPictureCustom);
		types.Remove(ObjectType.MDPictureFixed);
		types.Remove(ObjectType.MDType);
		types.Remove(ObjectType.MDTypeInstance);
		types.Remove(ObjectType.Migration);
		// Each exclusion names its enum member directly. Renaming or deleting a member of
		// ObjectType turns the matching line here into a compile error that must be resolved in
		// this method.
		types.Remove(ObjectType.ML);
		types.Remove(ObjectType.DetectLineML);
		types.Remove(ObjectType.MultiResolutionGroup);
		types.Remove(ObjectType.MultiResolutionSubordinateObjectManager);
		types.Remove(ObjectType.NsiApiDataState);
		types.Remove(ObjectType.Note);
		types.Remove(ObjectType.PlaceGroupML);
		types.Remove(ObjectType.PMObject);
		types.Remove(ObjectType.PMODataIO);
		types.Remove(ObjectType.PMODeclaration);
		types.Remove(ObjectType.PMODefinition);
		types.Remove(ObjectType.PMOImplementation);
		types.Remove(ObjectType.PMOSignature);
		types.Remove(ObjectType.PolynomXProject);
		types.Remove(ObjectType.ShapeDescriptorDynamic);
		types.Remove(ObjectType.ShapeLFOptionsML);
		types.Remove(ObjectType.ShapeLFOptionsPlaceML);
		types.Remove(ObjectType.ShapeLineProperty);
		types.Remove(ObjectType.ShapeOptionsML);
		types.Remove(ObjectType.AbstractPropertyTableP);
		types.Remove(ObjectType.PropertyTableBlockDynM);
		types.Remove(ObjectType.ReferencedProject);
		types.Remove(ObjectType.ReportTables);
		types.Remove(ObjectType.RevisionText);
		types.Remove(ObjectType.RoutingTemplateML);
		types.Remove(ObjectType.RtoMap);
		types.Remove(ObjectType.Script);
		types.Remove(ObjectType.ASTFuncML);
		types.Remove(ObjectType.ASTViewVariableML);
		types.Remove(ObjectType.TriggerBaseML);
		types.Remove(ObjectType.TriggerOnEventML);
		types.Remove(ObjectType.TriggerObserveML);
		types.Remove(ObjectType.ShapeDefinitionScriptML);
		types.Remove(ObjectType.ShapeDefinitionScript);
		types.Remove(ObjectType.Sheet);
		types.Remove(ObjectType.ExportParametersSourceSheet);
		types.Remove(ObjectType.ExportParametersSourcePage);
		types.Remove(ObjectType.SheetInterval);
		types.Remove(ObjectType.Topology);
		types.Remove(ObjectType.SourceDecl);
		types.Remove(ObjectType.ValueMapping);
		types.Remove(ObjectType.VCSServer);
		types.Remove(ObjectType.VCSService);
		types.Remove(ObjectType.CommentInf);
		types.Remove(ObjectType.FuncProperty);
		types.Remove(ObjectType.ModelChangeLogFilter);
		types.Remove(ObjectType.ModelRepairSettings);
		// From here through ClientSettings, the excluded values are the settings types. A new
		// settings member added to the enum would be returned unless a matching Remove is added to
		// this run.
		types.Remove(ObjectType.ProductSettings);
		types.Remove(ObjectType.QualityCheckSettings);
		types.Remove(ObjectType.RevisionSettings);
		types.Remove(ObjectType.RevisionTextSettings);
		types.Remove(ObjectType.BOMSettings);
		types.Remove(ObjectType.Application);
		types.Remove(ObjectType.AnyDataNote);
		types.Remove(ObjectType.DocumentTemplate);
		types.Remove(ObjectType.DocumentTemplateSettings);
		types.Remove(ObjectType.ExportSettings);
		types.Remove(ObjectType.ImportSettings);
		types.Remove(ObjectType.NotificationSettings);
		types.Remove(ObjectType.SearchSettings);
		types.Remove(ObjectType.ViewSettings);
		types.Remove(ObjectType.WorkflowSettings);
		types.Remove(ObjectType.SecuritySettings);
		types.Remove(ObjectType.StorageSettings);
		types.Remove(ObjectType.MeasurementSettings);
		types.Remove(ObjectType.ClassificationSettings);
		types.Remove(ObjectType.ConceptSettings);
		types.Remove(ObjectType.CatalogSettings);
		types.Remove(ObjectType.PropertySettings);
		types.Remove(ObjectType.LinkSettings);
		types.Remove(ObjectType.FilterSettings);
		types.Remove(ObjectType.SortSettings);
		types.Remove(ObjectType.ColumnSettings);
		types.Remove(ObjectType.LayoutSettings);
		types.Remove(ObjectType.PrintSettings);
		types.Remove(ObjectType.ReportSettings);
		types.Remove(ObjectType.HistorySettings);
		types.Remove(ObjectType.ArchiveSettings);
		types.Remove(ObjectType.ServiceSettings);
		types.Remove(ObjectType.ClientSettings);
		// The System values close the exclusion list. After SystemService nothing more is removed,
		// so whatever remains at that point is what callers receive.
		types.Remove(ObjectType.SystemObject);
		types.Remove(ObjectType.SystemContainer);
		types.Remove(ObjectType.SystemFolder);
		types.Remove(ObjectType.SystemCatalog);
		types.Remove(ObjectType.SystemGroup);
		types.Remove(ObjectType.SystemLink);
		types.Remove(ObjectType.SystemReference);
		types.Remove(ObjectType.SystemTicket);
		types.Remove(ObjectType.SystemService);
		// The list is returned through the IList interface as it is, so callers can add or remove
		// entries. An empty result is possible only if every enum value were excluded.
		return types;
	}
}
