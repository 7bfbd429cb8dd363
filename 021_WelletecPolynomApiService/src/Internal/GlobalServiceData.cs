/*
 * Holds process-wide state for the API service: one shared object id generator, a registry of
 * SessionService instances keyed by Guid, and a handler that closes idle sessions and forces
 * garbage collection. The static constructor connects GcLohStarter's Fired event to
 * BackgroundGarbageCollect. That handler calls CheckInactiveSessions inside a no-GC region and
 * then runs a full collection, compacting the large object heap when the starter's OnFire flag is
 * true. EnsureSessionService and RemoveSessionService change the registry under a lock on the
 * dictionary itself, and CheckInactiveSessions picks out idle entries under that same lock but
 * disposes them outside it. Other helpers build a full-text manager over a separate administration
 * object space, write prefixed log lines, and map each ObjectType value to its implementation
 * class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime;
using System.Threading;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Starter;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Tools.Log;


namespace Welletec.Polynom.Api.Service.Internal
{
    /// <summary>
    /// Every member is static, so this state lasts as long as the process and is shared by all
    /// callers and by the Fired handler. That sharing is why every access to the session registry
    /// is locked.
    /// </summary>
    public static class GlobalServiceData
    {
        private static readonly object SearchEngineLocker = new object();
        /// <summary>
        /// A single generator instance is shared by every caller. LoadFullTextManager passes this
        /// same instance to both the full-text object space and its tickets model registry, so ids
        /// from both come from one source.
        /// </summary>
        public static IObjectIdGenerator ObjectIdGenerator { get; } = new ObjectIdGenerator();

        /// <summary>
        /// Raises Fired, which the static constructor routes to BackgroundGarbageCollect. Its
        /// OnFire flag is read in that handler to decide whether the large object heap is compacted
        /// on that run.
        /// </summary>
        private static readonly FireStarter GcLohStarter = new FireStarter(1000000, TimeSpan.FromMinutes(10), true);
        /// <summary>
        /// Registry of live session services keyed by service id. The dictionary is also its own
        /// lock object, and every read and write in this class happens inside lock
        /// (SessionServices). Dictionary is not thread-safe, so any new code that touches it must
        /// take the same lock.
        /// </summary>
        private static readonly Dictionary<Guid, SessionService> SessionServices = new Dictionary<Guid, SessionService>();

        public static bool TypesWasChecked { get; set; }

        static GlobalServiceData()
        {
            // Static field initializers run before the static constructor body, so GcLohStarter
            // already exists when the handler is attached. A static constructor runs at most once,
            // so the handler is subscribed once per process.
            GcLohStarter.Fired += BackgroundGarbageCollect;
        }

        /// <summary>
        /// Fired handler. It first closes idle sessions while collections are suppressed, then
        /// forces a full blocking collection. Every exception is swallowed, so a failure here never
        /// escapes into the code that raised Fired.
        /// </summary>
        private static void BackgroundGarbageCollect(object obj, EventArgs eventArgs)
        {
            try
            {
                // Asks the runtime to allow 1 MB (1024 * 1024 bytes) of allocations with no
                // collection. If that budget cannot be committed, the call returns false: the
                // session sweep is skipped for this run, but the forced collection below still
                // happens. If a no-GC region is already active, the call throws instead; the outer
                // catch absorbs that and skips the collection as well.
                if (GC.TryStartNoGCRegion(1024 * 1024))
                {
                    try
                    {
                        // The whole sweep runs while collections are suppressed, including its
                        // three-second sleep and every Dispose call. If those allocate more than
                        // the 1 MB budget, the runtime collects anyway and the no-GC region ends
                        // early.
                        CheckInactiveSessions();
                    }
                    finally
                    {
                        // EndNoGCRegion throws when the region is no longer in effect, for example
                        // after the sweep exceeded its budget and the runtime collected. Checking
                        // the latency mode first avoids that throw. Because this sits in a finally
                        // block, the region is also ended when the sweep itself throws.
                        if (GCSettings.LatencyMode == GCLatencyMode.NoGCRegion)
                            GC.EndNoGCRegion();
                    }
                }

                // OnFire is read through the null-conditional operator and compared with true. A
                // null starter, or any flag value other than true, leaves the compaction mode
                // unchanged.
                if (GcLohStarter?.OnFire == true)
                {
                    // With CompactOnce, the next blocking full collection also compacts the large
                    // object heap, after which the runtime sets the mode back to Default. The
                    // GC.Collect call just below is that collection, so compaction happens in this
                    // same run.
                    GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
                }
                
                // Full collection of all generations. It runs on every firing, whether or not the
                // no-GC region was entered, unless an earlier step threw.
                GC.Collect();
            }
            catch (Exception)
            {
                // не страшно
            }
        }

        /// <summary>
        /// The storage's full-text manager, over an object space and model registry of its own.
        /// </summary>
        public static Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText.FullTextManager LoadFullTextManager(
            Welletec.Polynom.Engine.Core.Interfaces.ICoreObjectManager coreObjectManager)
        {
            // Builds a second object space on the same driver as the given core manager. It gets
            // its own session and model manager, and shares only the driver and the process-wide
            // id generator with the caller's objects.
            var objectSpace = CreateObjectSpaceFullText(coreObjectManager.Driver, ObjectIdGenerator);
            // The tickets model registry is bound to the new object space and to the same shared
            // id generator.
            var registry = Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketsModelRegistry.Create(objectSpace, ObjectIdGenerator);
            // Target-typed new, so this constructs the declared return type FullTextManager. Its
            // arguments are the registry's property model registry, the new object space's
            // subscriptions manager, and the registry itself.
            return new(registry.PropertiesModelRegistry, objectSpace.SubscriptionsManager, registry);
        }

        /// <summary>
        /// Creates an object space already inside an administration session, for full-text work. If
        /// the storage reports exclusive mode, ExclusiveStateConcurrencyException is thrown before
        /// any object space is created, and it propagates through LoadFullTextManager to its
        /// caller.
        /// </summary>
        private static IObjectSpace CreateObjectSpaceFullText(IDriver driver, IObjectIdGenerator objectIdGenerator)
        {
            // The session is created in ExclusiveRead mode. It is then tagged with a fixed user
            // name and with the current machine and process names, so it can be recognised
            // wherever those fields are shown.
            SessionInfo session = SessionInfoFactory.Create(ConcurrencyMode.ExclusiveRead);

            session.UserName = "FullTextManager";
            session.MachineName = System.Environment.MachineName;
            session.ProcessName = Common.Environment.ProcessName;

            // One full model manager instance is passed to both the concurrency manager and the
            // object space, so both work from the same model.
            var objectModelManager = DatabaseServiceFactory.CreateFullModelManager();

            var concurencyManager =
                ConcurrencyManagerFactory.Create(driver, objectModelManager);

            // The exclusive-mode check happens after the concurrency manager is built and before
            // the object space exists, so nothing further is set up when it fails.
            if (concurencyManager.IsExclusiveMode)
                throw new Engine.Concurrency.Exceptions.
                    ExclusiveStateConcurrencyException();

            // The session info, the model manager and the shared id generator all go into the new
            // object space on the caller's driver.
            var objectSpace = ObjectSpaceFactory.Create(driver, session, objectModelManager, objectIdGenerator);
            // The administration session is begun before the object space is returned, so callers
            // receive it already in that session.
            objectSpace.BeginAdministrationSession();
            return objectSpace;
        }

        /// <summary>
        /// Writes an error line prefixed with the process name and managed thread id, plus the
        /// session id in brackets when one is given. For example, process Api, thread 7 and a
        /// session id produce "[Api: 7] [&lt;id&gt;] &lt;text&gt;"; without a session id the second
        /// bracket is left out. A null exception is ignored without logging anything.
        /// </summary>
        public static void LogError(Exception e, Guid? sessionId = null)
        {
            if (e == null)
                return;

            try
            {
                // Process and thread are read on every call, so the logged thread id is that of
                // the thread doing the logging.
                var currentProcess = Process.GetCurrentProcess();
                var currentThread = Thread.CurrentThread;

                // For a FaultException, its text is followed by a CRLF, a space and its stack
                // trace. Every other exception is logged through ToString alone.
                var message = e is FaultException fe ? $"{fe} \r\n {fe.StackTrace}" : e.ToString();

                Logger.Current.Error(sessionId.HasValue
                    ? $"[{currentProcess.ProcessName}: {currentThread.ManagedThreadId}] [{sessionId.Value}] {message}"
                    : $"[{currentProcess.ProcessName}: {currentThread.ManagedThreadId}] {message}");
            }
            catch (Exception)
            {
                // If building the prefix or calling the logger throws, only the bare exception
                // text goes to Trace, with no process, thread or session prefix. The logging
                // failure itself is discarded.
                Trace.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Warning-level counterpart of LogError, with the same prefix format and Trace fallback.
        /// msg is not checked for null; interpolating a null message yields just the prefix.
        /// </summary>
        public static void LogWarn(string msg, Guid? sessionId = null)
        {
            try
            {
                var currentProcess = Process.GetCurrentProcess();
                var currentThread = Thread.CurrentThread;

                Logger.Current.Warn(sessionId.HasValue
                    ? $"[{currentProcess.ProcessName}: {currentThread.ManagedThreadId}] [{sessionId.Value}] {msg}"
                    : $"[{currentProcess.ProcessName}: {currentThread.ManagedThreadId}] {msg}");
            }
            catch (Exception)
            {
                Trace.WriteLine(msg);
            }
        }

        /// <summary>
        /// Info-level counterpart of LogWarn, with the identical prefix format and Trace fallback.
        /// </summary>
        public static void LogInfo(string msg, Guid? sessionId = null)
        {
            try
            {
                var currentProcess = Process.GetCurrentProcess();
                var currentThread = Thread.CurrentThread;

                Logger.Current.Info(sessionId.HasValue
                    ? $"[{currentProcess.ProcessName}: {currentThread.ManagedThreadId}] [{sessionId.Value}] {msg}"
                    : $"[{currentProcess.ProcessName}: {currentThread.ManagedThreadId}] {msg}");
            }
            catch (Exception)
            {
                Trace.WriteLine(msg);
            }
        }

        /// <summary>
        /// Returns the implementation class for an ObjectType value. Matching is by exact enum
        /// value, so a base kind such as PropertyDefinition, Condition or Tree returns its own
        /// class and never stands in for more specific kinds. C# rejects duplicate case labels, so
        /// each value maps to at most one type. Any value without a case, including a newly added
        /// enum member, throws, so each new object type needs its own case here.
        /// </summary>
        public static Type GetImplementationType(ObjectType objectType)
        {
            switch (objectType)
            {
                // Each listed case returns the class named after the enum member with Impl
                // appended. Keeping to that pattern makes a missing or mismatched pair easy to
                // spot.
                case ObjectType.User:
                    return typeof(UserImpl);

                case ObjectType.Role:
                    return typeof (RoleImpl);

                case ObjectType.Element:
                    return typeof (ElementImpl);

                case ObjectType.MeasureEntity:
                    return typeof (MeasureEntityImpl);

                case ObjectType.MeasureUnit:
                    return typeof (MeasureUnitImpl);

                // Each typed property definition has its own case. The untyped PropertyDefinition
                // further down is a separate value, not a fallback for these.
                case ObjectType.IntegerPropertyDefinition:
                    return typeof (IntegerPropertyDefinitionImpl);

                case ObjectType.DoublePropertyDefinition:
                    return typeof (DoublePropertyDefinitionImpl);
                                                
                case ObjectType.StringPropertyDefinition:
                    return typeof (StringPropertyDefinitionImpl);
                                                
                case ObjectType.BooleanPropertyDefinition:
                    return typeof (BooleanPropertyDefinitionImpl);
                                                
                case ObjectType.ColorPropertyDefinition:
                    return typeof (ColorPropertyDefinitionImpl);
                                                
                case ObjectType.OpticPropertyDefinition:
                    return typeof (OpticPropertyDefinitionImpl);

                case ObjectType.ImagePropertyDefinition:
                    return typeof (ImagePropertyDefinitionImpl);
                                                
                case ObjectType.BinaryPropertyDefinition:
                    return typeof (BinaryPropertyDefinitionImpl);
                                                
                case ObjectType.RtfPropertyDefinition:
                    return typeof (RtfPropertyDefinitionImpl);
                                                
                case ObjectType.DateTimePropertyDefinition:
                    return typeof (DateTimePropertyDefinitionImpl);
                     
                case ObjectType.EnumPropertyDefinition:
                    return typeof (EnumPropertyDefinitionImpl);
                           
                case ObjectType.SetPropertyDefinition:
                    return typeof (SetPropertyDefinitionImpl);
                                                
                case ObjectType.PropertyDefinition:
                    return typeof (PropertyDefinitionImpl);
                                                
                case ObjectType.PropDefGroup:
                    return typeof (PropDefGroupImpl);
                                                
                case ObjectType.Position:
                    return typeof (PositionImpl);
                                                
                case ObjectType.Department:
                    return typeof (DepartmentImpl);

                // Property values mirror the definitions above, one class per value kind, with the
                // untyped PropertyValue listed last as its own value.
                case ObjectType.IntegerPropertyValue:
                    return typeof(IntegerPropertyValueImpl);

                case ObjectType.DoublePropertyValue:
                    return typeof(DoublePropertyValueImpl);

                case ObjectType.StringPropertyValue:
                    return typeof(StringPropertyValueImpl);

                case ObjectType.BooleanPropertyValue:
                    return typeof(BooleanPropertyValueImpl);

                case ObjectType.ColorPropertyValue:
                    return typeof(ColorPropertyValueImpl);

                case ObjectType.OpticPropertyValue:
                    return typeof(OpticPropertyValueImpl);

                case ObjectType.BinaryPropertyValue:
                    return typeof(BinaryPropertyValueImpl);

                case ObjectType.ImagePropertyValue:
                    return typeof(ImagePropertyValueImpl);

                case ObjectType.RtfPropertyValue:
                    return typeof(RtfPropertyValueImpl);

                case ObjectType.EnumPropertyValue:
                    return typeof(EnumPropertyValueImpl);

                case ObjectType.SetPropertyValue:
                    return typeof(SetPropertyValueImpl);

                case ObjectType.DateTimePropertyValue:
                    return typeof(DateTimePropertyValueImpl);

                case ObjectType.PropertyValue:
                    return typeof(PropertyValueImpl);
					
				// Case order carries no meaning: the switch selects the single label that matches,
				// so cases can be regrouped freely without changing results.
				case ObjectType.LinkDefinitionEnd:
                    return typeof (LinkDefinitionEndImpl);
                                                
                case ObjectType.LinkDefinition:
                    return typeof (LinkDefinitionImpl);
                                                
                case ObjectType.Concept:
                    return typeof (ConceptImpl);
                                                
                case ObjectType.Group:
                    return typeof (GroupImpl);
                                                
                case ObjectType.Catalog:
                    return typeof (CatalogImpl);
                                                
                case ObjectType.TreeNode:
                    return typeof (TreeNodeImpl);
                                                
                // Each tree kind maps to its own class. None of them falls back to the generic
                // Tree case near the end of the switch.
                case ObjectType.ClassificationTree:
                    return typeof (ClassificationTreeImpl);
                                                
                case ObjectType.PropDefClassificationTree:
                    return typeof (PropDefClassificationTreeImpl);
                                                
                case ObjectType.LinkDefClassificationTree:
                    return typeof (LinkDefClassificationTreeImpl);
                                                
                case ObjectType.ConceptClassificationTree:
                    return typeof (ConceptClassificationTreeImpl);
                    
                case ObjectType.MeasureClassificationTree:
                    return typeof (MeasureClassificationTreeImpl);
                                                
                case ObjectType.ScopeTree:
                    return typeof (ScopeTreeImpl);
                                                
                case ObjectType.Reference:
                    return typeof (ReferenceImpl);
                                                
                case ObjectType.Link:
                    return typeof (LinkImpl);
                                                
                case ObjectType.LinkDefGroup:
                    return typeof (LinkDefGroupImpl);
                                                
                case ObjectType.SimpleCondition:
                    return typeof (SimpleConditionImpl);
                                                
                case ObjectType.ComplexCondition:
                    return typeof (ComplexConditionImpl);
                                                
                case ObjectType.PropertySource:
                    return typeof (PropertySourceImpl);
                                                
                case ObjectType.ConceptPropertySource:
                    return typeof (ConceptPropertySourceImpl);
                                                
                case ObjectType.Transaction:
                    return typeof (TransactionImpl);
                                                
                case ObjectType.Property:
                    return typeof (PropertyImpl);
                                                
                case ObjectType.AppointedConcept:
                    return typeof (AppointedConceptImpl);
                                                
                case ObjectType.Table:
                    return typeof (TableImpl);
                                                
                case ObjectType.TableColumn:
                    return typeof (TableColumnImpl);
                                                
                case ObjectType.TableRow:
                    return typeof (TableRowImpl);
                                                
                case ObjectType.LinkInstance:
                    return typeof (LinkInstanceImpl);
                                                
                case ObjectType.LinkableEndsTree:
                    return typeof (LinkableEndsTreeImpl);
                                                
                case ObjectType.ScopeClassificationTree:
                    return typeof (ScopeClassificationTreeImpl);
                                                
                case ObjectType.PropDefCatalog:
                    return typeof (PropDefCatalogImpl);
                                                
                case ObjectType.LinkDefCatalog:
                    return typeof (LinkDefCatalogImpl);
                                                
                case ObjectType.DocumentCatalog:
                    return typeof (DocumentCatalogImpl);
                                                
                case ObjectType.DocumentGroup:
                    return typeof (DocumentGroupImpl);
                                                
                case ObjectType.Document:
                    return typeof (DocumentImpl);
                                                
                case ObjectType.File:
                    return typeof (FileImpl);
                                                
                case ObjectType.Session:
                    return typeof (SessionImpl);
                                                
                case ObjectType.GuidPropertyDefinition:
                    return typeof (GuidPropertyDefinitionImpl);
                                                
                case ObjectType.GuidPropertyValue:
                    return typeof (GuidPropertyValueImpl);
                                                
                case ObjectType.EnumPropertyDefinitionItem:
                    return typeof (EnumPropertyDefinitionItemImpl);
                                                
                case ObjectType.StatisticItem:
                    return typeof (StatisticItemImpl);
                                                
                case ObjectType.OverlappedAppointedConcept:
                    return typeof (OverlappedAppointedConceptImpl);
                                                
                // Security kinds are spread across the switch, for example here and near
                // ReferenceSecurity, CatalogSecurity and SecurityElement. Search by name rather
                // than by position when changing one.
                case ObjectType.SecurityManager:
                    return typeof (SecurityManagerImpl);
                                                
                case ObjectType.SecurityTree:
                    return typeof (SecurityTreeImpl);
                                                
                case ObjectType.ConceptPropertySourceTree:
                    return typeof (ConceptPropertySourceTreeImpl);
                                                
                case ObjectType.Storage:
                    return typeof (StorageImpl);
                                                
                case ObjectType.ElementLinksTree:
                    return typeof (ElementLinksTreeImpl);
                                                
                case ObjectType.SessionObjects:
                    return typeof (SessionObjectsImpl);
                                                
                case ObjectType.ReferenceSecurity:
                    return typeof (ReferenceSecurityImpl);
                    
                case ObjectType.ReferenceRight:
                    return typeof (ReferenceRightImpl);
                                                
                case ObjectType.StructureSecurity:
                    return typeof (StructureSecurityImpl);
                     
                case ObjectType.ViewpointCatalog:
                    return typeof (ViewpointCatalogImpl);
                                                
                case ObjectType.ViewpointGroup:
                    return typeof (ViewpointGroupImpl);
                                                
                case ObjectType.Viewpoint:
                    return typeof (ViewpointImpl);
                                                
                case ObjectType.StructureConceptSecurity:
                    return typeof (StructureConceptSecurityImpl);
                                                
                case ObjectType.StructureConceptRight:
                    return typeof (StructureConceptRightImpl);
                                                
                case ObjectType.OwnedDocument:
                    return typeof (OwnedDocumentImpl);
                                                
                case ObjectType.GroupRight:
                    return typeof (GroupRightImpl);
                
                case ObjectType.StructureRight:
                    return typeof (StructureRightImpl);
                     
                case ObjectType.NamedPropertyOwnerScope:
                    return typeof (NamedPropertyOwnerScopeImpl);
                                                             
                case ObjectType.TableCell:
                    return typeof (TableCellImpl);
                                                             
                case ObjectType.TableCellValue:
                    return typeof (TableCellValueImpl);

                case ObjectType.StringAttribute:
                    return typeof(StringAttributeImpl);
                                                   
                case ObjectType.ContractRealization:
                    return typeof (ContractRealizationImpl);
                                                   
                case ObjectType.PropertyOwnerScopeItem:
                    return typeof (PropertyOwnerScopeItemImpl);
                                                   
                case ObjectType.EventLogRoot:
                    return typeof (EventLogRootImpl);
                                                   
                case ObjectType.TransactionRecordsGroup:
                    return typeof (TransactionRecordsGroupImpl);
                                                   
                case ObjectType.EventRecord:
                    return typeof (EventRecordImpl);
                                                   
                case ObjectType.EventLogTree:
                    return typeof (EventLogTreeImpl);
                                                   
                case ObjectType.SessionRecordsGroup:
                    return typeof (SessionRecordsGroupImpl);
                                                   
                // Neighbouring cases need not be related. FullTextIndex sits among the formula
                // kinds, so grouping here says nothing about the type hierarchy.
                case ObjectType.FormulaCatalog:
                    return typeof (FormulaCatalogImpl);
                                                   
                case ObjectType.FormulaGroup:
                    return typeof (FormulaGroupImpl);
                                                   
                case ObjectType.Formula:
                    return typeof (FormulaImpl);
                                                   
                case ObjectType.FormulaTree:
                    return typeof (FormulaTreeImpl);

                case ObjectType.FullTextIndex:
                    return typeof (FullTextIndexImpl);
                                                   
                case ObjectType.AppointedFormula:
                    return typeof (AppointedFormulaImpl);
                                                   
                case ObjectType.FormulaParameter:
                    return typeof (FormulaParameterImpl);
                                                   
                case ObjectType.EvaluationPropertyInfo:
                    return typeof (EvaluationPropertyInfoImpl);
                                                   
                // Enum property definitions come in bool, double, int and string variants, each
                // paired with an item class. Their matching value classes appear much later,
                // beside the EnumWithDescription kinds.
                case ObjectType.EnumBoolPropertyDefinition:
                    return typeof (EnumBoolPropertyDefinitionImpl);
                                                   
                case ObjectType.EnumBoolItem:
                    return typeof (EnumBoolItemImpl);
                                                   
                case ObjectType.EnumDoublePropertyDefinition:
                    return typeof (EnumDoublePropertyDefinitionImpl);
                                                   
                case ObjectType.EnumDoubleItem:
                    return typeof (EnumDoubleItemImpl);

                case ObjectType.EnumIntPropertyDefinition:
                    return typeof (EnumIntPropertyDefinitionImpl);
                                                   
                case ObjectType.EnumIntItem:
                    return typeof (EnumIntItemImpl);
                                                   
                case ObjectType.EnumStringPropertyDefinition:
                    return typeof (EnumStringPropertyDefinitionImpl);
                                                   
                case ObjectType.EnumStringItem:
                    return typeof (EnumStringItemImpl);
                                                   
                case ObjectType.HierarchicalTableSettings:
                    return typeof (HierarchicalTableSettingsImpl);
                                                   
                case ObjectType.TableColumnDefinition:
                    return typeof (TableColumnDefinitionImpl);
                                                   
                case ObjectType.UserTableSettings:
                    return typeof (UserTableSettingsImpl);

                case ObjectType.Permission:
                    return typeof (PermissionImpl);
                                                   
                case ObjectType.PermissionItem:
                    return typeof (PermissionItemImpl);
                                                
                case ObjectType.SerialNumbers:
                    return typeof (SerialNumbersImpl);
                                                
                case ObjectType.UserOptions:
                    return typeof (UserOptionsImpl);
                                                
                case ObjectType.DataPatch:
                    return typeof (DataPatchImpl);
                                                
                case ObjectType.RunTimeClassifierReflection:
                    return typeof (RunTimeClassifierReflectionImpl);
                                                
                case ObjectType.LinkedPropertyInfo:
                    return typeof (LinkedPropertyInfoImpl);
                                                
                case ObjectType.TablePropertyDefinition:
                    return typeof (TablePropertyDefinitionImpl);
                                                
                case ObjectType.TablePropertyValue:
                    return typeof (TablePropertyValueImpl);
                                                
                case ObjectType.TablePropertyDefinitionColumn:
                    return typeof (TablePropertyDefinitionColumnImpl);
                                                
                case ObjectType.TablePropertyRow:
                    return typeof (TablePropertyRowImpl);
                                                
                case ObjectType.NestedContractPropertySourceWrapper:
                    return typeof (NestedContractPropertySourceWrapperImpl);
                    
                case ObjectType.TablePropertyValueColumn:
                    return typeof (TablePropertyValueColumnImpl);
                                                
                case ObjectType.SetPropertyDefinitionItem:
                    return typeof (SetPropertyDefinitionItemImpl);
                                                 
                case ObjectType.FavoritesCatalog:
                    return typeof (FavoritesCatalogImpl);
                                                 
                case ObjectType.FavoritesGroup:
                    return typeof (FavoritesGroupImpl);
                                                 
                case ObjectType.FavoritesTree:
                    return typeof (FavoritesTreeImpl);
                                                 
                case ObjectType.StoredCondition:
                    return typeof (StoredConditionImpl);
                                                 
                case ObjectType.ElementFactory:
                    return typeof (ElementFactoryImpl);
                                                 
                case ObjectType.ElementFactoryTable:
                    return typeof (ElementFactoryTableImpl);
                                                 
                case ObjectType.ElementFactoryTableRow:
                    return typeof (ElementFactoryTableRowImpl);
                                                 
                case ObjectType.ViewpointTableDefinition:
                    return typeof (ViewpointTableDefinitionImpl);
                                                 
                case ObjectType.ViewpointFactoryTable:
                    return typeof (ViewpointFactoryTableImpl);
                                                 
                case ObjectType.ViewpointFactoryTableRow:
                    return typeof (ViewpointFactoryTableRowImpl);
                                                 
                case ObjectType.MultiCatalogedItem:
                    return typeof (MultiCatalogedItemImpl);
                                                 
                case ObjectType.Viewpoint2dFactoryTable:
                    return typeof (Viewpoint2dFactoryTableImpl);
                                                 
                case ObjectType.Viewpoint3dFactoryTable:
                    return typeof (Viewpoint3dFactoryTableImpl);

                case ObjectType.FullTextSearchScope:
                    return typeof (FullTextSearchScopeImpl);
                                                
                case ObjectType.CatalogSecurity:
                    return typeof (CatalogSecurityImpl);
                                                 
                case ObjectType.GroupSecurity:
                    return typeof (GroupSecurityImpl);
                                                 
                case ObjectType.IntersectPropertyOwnerScope:
                    return typeof (IntersectPropertyOwnerScopeImpl);
                                                 
                case ObjectType.ExceptPropertyOwnerScope:
                    return typeof (ExceptPropertyOwnerScopeImpl);
                                                 
                case ObjectType.UnionPropertyOwnerScope:
                    return typeof (UnionPropertyOwnerScopeImpl);
                                                 
                case ObjectType.LinkedWithPropertyOwnerScope:
                    return typeof (LinkedWithPropertyOwnerScopeImpl);
                    
                case ObjectType.SessionMetadata:
                    return typeof (SessionMetadataImpl);
                                                 
                case ObjectType.ComparingConditionDefinition:
                    return typeof (ComparingConditionDefinitionImpl);
                                                 
                case ObjectType.ComparingConditionDefinitionEnd:
                    return typeof (ComparingConditionDefinitionEndImpl);
                                                 
                case ObjectType.ComparingConditionForElement:
                    return typeof (ComparingConditionForElementImpl);
                                                 
                case ObjectType.ComparingConditionForPropValue:
                    return typeof (ComparingConditionForPropValueImpl);
                                                 
                case ObjectType.CompatibilityConditionForPropValue:
                    return typeof (CompatibilityConditionForPropValueImpl);
                                                 
                case ObjectType.CompatibilityConditionForElement:
                    return typeof (CompatibilityConditionForElementImpl);

                case ObjectType.JoinPointsCount:
                    return typeof (JoinPointsCountImpl);
                                                 
                case ObjectType.FullMetaInformation:
                    return typeof (FullMetaInformationImpl);

                // Ticket and business-process display kinds begin here. Further ticket-related
                // kinds, such as TicketsCategory and TicketMigrationManager, follow near the end.
                case ObjectType.TicketsManager:
                    return typeof (TicketsManagerImpl);

                case ObjectType.Ticket:
                    return typeof(TicketImpl);
                    
                case ObjectType.TicketMessage:
                    return typeof (TicketMessageImpl);
                    
                case ObjectType.BusinessProcessCommand:
                    return typeof (BusinessProcessCommandImpl);
                    
           case ObjectType.TicketStructureItemContextStorage:
                    return typeof (TicketStructureItemContextStorageImpl);
                                                 
                case ObjectType.AccountableSecurityElementsContainer:
                    return typeof (AccountableSecurityElementsContainerImpl);
                                                 
                case ObjectType.ApprovementStage:
                    return typeof (ApprovementStageImpl);
                                                
                case ObjectType.RestrictedList:
                    return typeof (RestrictedListImpl);
                    
                case ObjectType.RestrictedListRole:
                    return typeof (RestrictedListRoleImpl);
                                                 
                case ObjectType.RestrictedListGroupPropertyOwnerItem:
                    return typeof (RestrictedListGroupPropertyOwnerItemImpl);
                    
                case ObjectType.AdditionalUserOptions:
                    return typeof (AdditionalUserOptionsImpl);
                                                 
                case ObjectType.UserOptionsForRestrictedList:
                    return typeof (UserOptionsForRestrictedListImpl);
                                                 
                case ObjectType.BusinessProcessDisplayItem:
                    return typeof (BusinessProcessDisplayItemImpl);
                                                 
                case ObjectType.Numerator:
                    return typeof (NumeratorImpl);
                                                 
                case ObjectType.NotificationSystem:
                    return typeof (NotificationSystemImpl);
                                                 
                case ObjectType.MailNotificationSystem:
                    return typeof (MailNotificationSystemImpl);

                case ObjectType.TicketConceptAppointer:
                    return typeof (TicketConceptAppointerImpl);

                case ObjectType.SimilarCharactersTable:
                    return typeof (SimilarCharactersTableImpl);

                case ObjectType.SimilarCharacters:
                    return typeof(SimilarCharactersImpl);
                    
                case ObjectType.TicketsLog:
                    return typeof (TicketsLogImpl);

                case ObjectType.TicketsLogRecord:
                    return typeof (TicketsLogRecordImpl);

                case ObjectType.RabbitMqConfiguration:
                    return typeof (RabbitMqConfigurationImpl);
                    
                case ObjectType.ExternalAuthorization:
                    return typeof (ExternalAuthorizationImpl);

                case ObjectType.SslConfiguration:
                    return typeof (SslConfigurationImpl);

                // BaseCatalog, BaseGroup, Condition, Tree and similar base kinds sit in this later
                // block. They are exact-value matches, not catch-alls for the concrete catalogs,
                // groups, conditions and trees listed earlier.
                case ObjectType.BaseCatalog:
                    return typeof (BaseCatalogImpl);

                case ObjectType.BaseGroup:
                    return typeof (BaseGroupImpl);
                    
                case ObjectType.BrokerConfiguration:
                    return typeof (BrokerConfigurationImpl);
                    
                case ObjectType.ComparingCondition:
                    return typeof (ComparingConditionImpl);
                    
                case ObjectType.CompatibilityCondition:
                    return typeof (CompatibilityConditionImpl);
                    
                case ObjectType.Condition:
                    return typeof (ConditionImpl);
                    
                case ObjectType.ContractPropertySource:
                    return typeof (ContractPropertySourceImpl);
                    
                case ObjectType.EnumBoolPropertyValue:
                    return typeof (EnumBoolPropertyValueImpl);
                    
                case ObjectType.EnumDoublePropertyValue:
                    return typeof (EnumDoublePropertyValueImpl);
                    
                case ObjectType.EnumIntPropertyValue:
                    return typeof (EnumIntPropertyValueImpl);
                    
                case ObjectType.EnumStringPropertyValue:
                    return typeof (EnumStringPropertyValueImpl);
                    
                case ObjectType.EnumWithDescriptionItem:
                    return typeof (EnumWithDescriptionItemImpl);
                    
                case ObjectType.EnumWithDescriptionPropertyDefinition:
                    return typeof (EnumWithDescriptionPropertyDefinitionImpl);
                    
                case ObjectType.EnumWithDescriptionPropertyValue:
                    return typeof (EnumWithDescriptionPropertyValueImpl);
                    
                case ObjectType.MultiCatalog:
                    return typeof (MultiCatalogImpl);
                    
                case ObjectType.MultiGroup:
                    return typeof (MultiGroupImpl);
                    
                case ObjectType.RawPropertyValue:
                    return typeof (RawPropertyValueImpl);
                    
                case ObjectType.RecordsGroup:
                    return typeof (RecordsGroupImpl);
                    
                case ObjectType.RowPropertyDefinition:
                    return typeof (RowPropertyDefinitionImpl);
                    
                case ObjectType.RowPropertyDefinitionItem:
                    return typeof (RowPropertyDefinitionItemImpl);
                    
                case ObjectType.SecurityAccessSubject:
                    return typeof (SecurityAccessSubjectImpl);
                    
                case ObjectType.SecurityElement:
                    return typeof (SecurityElementImpl);
                    
                case ObjectType.SimpleRowPropertyDefinition:
                    return typeof (SimpleRowPropertyDefinitionImpl);
                    
                case ObjectType.SimpleRowPropertyDefinitionItem:
                    return typeof (SimpleRowPropertyDefinitionItemImpl);
                    
                case ObjectType.TableSettings:
                    return typeof (TableSettingsImpl);
                    
                case ObjectType.TimedRecordsGroup:
                    return typeof (TimedRecordsGroupImpl);
                    
                case ObjectType.Tree:
                    return typeof (TreeImpl);

                case ObjectType.TicketsCategory:
                    return typeof (TicketsCategoryImpl);
                    
                case ObjectType.UserNotificationOptions:
                    return typeof (UserNotificationOptionsImpl);
                    
                case ObjectType.ToastMessage:
                    return typeof (ToastMessageImpl);
                    
                case ObjectType.RestrictedListUserOptions:
                    return typeof (RestrictedListUserOptionsImpl);
                    
                case ObjectType.TicketMigrationManager:
                    return typeof (TicketMigrationManagerImpl);

                // Business process elements pair a runtime class with a Definition class: start
                // and finish events, gateways, lanes, sequence flows and user tasks each have
                // both.
                case ObjectType.BusinessProcess:
                    return typeof (BusinessProcessImpl);

                case ObjectType.BusinessProcessDefinition:
                    return typeof (BusinessProcessDefinitionImpl);

                case ObjectType.FinishEvent:
                    return typeof (FinishEventImpl);

                case ObjectType.FinishEventDefinition:
                    return typeof (FinishEventDefinitionImpl);

                case ObjectType.Gateway:
                    return typeof (GatewayImpl);

                case ObjectType.GatewayDefinition:
                    return typeof (GatewayDefinitionImpl);

                case ObjectType.Lane:
                    return typeof (LaneImpl);

                case ObjectType.LaneDefinition:
                    return typeof (LaneDefinitionImpl);

                case ObjectType.SequenceFlow:
                    return typeof (SequenceFlowImpl);

                case ObjectType.SequenceFlowDefinition:
                    return typeof (SequenceFlowDefinitionImpl);

                case ObjectType.StartEvent:
                    return typeof (StartEventImpl);

                case ObjectType.StartEventDefinition:
                    return typeof (StartEventDefinitionImpl);

                case ObjectType.UserTask:
                    return typeof (UserTaskImpl);

                case ObjectType.UserTaskDefinition:
                    return typeof (UserTaskDefinitionImpl);

                case ObjectType.BusinessProcessContext:
                    return typeof (BusinessProcessContextImpl);

                case ObjectType.TicketStructureItemContext:
                    return typeof (TicketStructureItemContextImpl);

                case ObjectType.BusinessProcessItem:
                    return typeof (BusinessProcessItemImpl);

                case ObjectType.BusinessProcessDisplayItemStored:
                    return typeof (BusinessProcessDisplayItemStoredImpl);
                    
                // Reached for any value without a case. The exception is created with no parameter
                // name or message, so the unmatched ObjectType value does not appear in it.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Get-or-create: returns the SessionService registered for serviceId, or creates and
        /// registers a new one. The lookup and the add run under one lock, so two threads asking
        /// for the same new id get the same instance and Add never meets a duplicate key. The
        /// SessionService constructor runs while the lock is held, so other registry callers wait
        /// until it returns.
        /// </summary>
        public static SessionService EnsureSessionService(Guid serviceId)
        {
            lock (SessionServices)
            {
                if (SessionServices.TryGetValue(serviceId, out var existed))
                    return existed;

                var sessionService = new SessionService(serviceId);
                SessionServices.Add(serviceId, sessionService);

                return sessionService;
            }
        }

        /// <summary>
        /// Removes the registry entry only; the SessionService is not disposed here. An unknown id
        /// does nothing, because Dictionary.Remove simply returns false.
        /// </summary>
        public static void RemoveSessionService(Guid serviceId)
        {
            lock (SessionServices)
            {
                SessionServices.Remove(serviceId);
            }
        }

        /// <summary>
        /// Disposes every registered session service that has been idle for at least ten minutes.
        /// It first sleeps three seconds on the calling thread. When called from
        /// BackgroundGarbageCollect, that sleep falls inside the no-GC region.
        /// </summary>
        public static void CheckInactiveSessions()
        {
            Thread.Sleep(TimeSpan.FromSeconds(3));

            List<SessionService> sessionServices;

            // Only the selection runs under the lock. ToList copies the matches, so the dictionary
            // can change after the lock is released without affecting the loop below.
            lock (SessionServices)
            {
                var now = DateTime.UtcNow;
                // A service counts as idle when ActiveTime plus ten minutes is at or before now.
                // For example, ActiveTime 12:00:00 and now 12:10:00 give 12:10:00 <= 12:10:00, so
                // that service is closed; at 12:09:59 it would be kept. now is read once, so every
                // service is judged against the same instant.
                sessionServices = SessionServices.Values.Where(sessionService => sessionService.ActiveTime.AddMinutes(10) <= now).ToList();
            }

            // Disposal runs outside the lock, so other threads can still call EnsureSessionService
            // and RemoveSessionService while sessions close. This method does not itself remove
            // disposed services from the dictionary.
            foreach (var sessionService in sessionServices)
            {
                // The warning is written before Dispose is called, so it is logged even when
                // disposal then fails.
                LogWarn($"Session Id: {sessionService.SessionId} forcibly closed by timeout.");

                try
                {
                    sessionService.Dispose();
                }
                catch (Exception e)
                {
                    // A failing Dispose is logged without a session id, and the loop continues
                    // with the next service, so one failure does not stop the rest from closing.
                    LogError(e);
                }
            }
        }
    }
}
