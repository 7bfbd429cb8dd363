/*
 * Registers default access rights for the runtime classes of the data model, and for the tickets
 * part also grants a role rights on two concrete objects. SetDefaultRights is the single entry
 * point and calls a fixed sequence of per-area methods. Each method fetches runtime classes
 * through the static RunTimeClass() or RunTimeInterface() accessors, writes a class default with
 * SetDefaultRightForClass, and then writes member rights for named members with
 * SetDefaultMemberRightForClass. The class has no fields; the only shared inputs are the access
 * control manager and, for the last step, the tickets registry. Several runtime classes are
 * written from more than one method, so the call order in SetDefaultRights decides which write
 * lands later.
 */
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Notifications;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Storage;
using Welletec.Polynom.Wrapper.Tickets;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Numerators;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Deployment
{
    public static class DefaultRightsForModelClassesManager
    {
        /// <summary>
        /// Applies each area's defaults in a fixed order and finishes with the tickets settings.
        /// Only the last call reads the registry; every other call takes just the access control
        /// manager. There is no try/catch, so if one write throws, the rights written by earlier
        /// calls stay in the manager and later areas are never written.
        /// </summary>
        public static void SetDefaultRights(ITicketsModelRegistry registry, IAccessControlManager accessControlManager)
        {
            #region Справочник

            // The element, viewpoint, document and file classes get a (false, false) default
            // first, with selected members widened to (true, true).
            SetDefaultRightsForElements(accessControlManager);
            // The next three calls share one shape: a (true, false) class default, plus (true,
            // true) on the Hash and BigHash members named by their own proxy interface.
            SetDefaultRightsForSecuritableCatalogConceptRight(accessControlManager);
            SetDefaultRightsForSecuritableCatalogNodeConceptRight(accessControlManager);
            SetDefaultRightsForSecuritableCatalogNodeRight(accessControlManager);
            SetDefaultRightsForSecuritableCatalogNodeSecurity(accessControlManager);
            // Sets (false, false) on the three group classes. Two calls later,
            // SetDefaultRightsForStructureItemWithCustomizableTable adds more member rights to the
            // same GroupData, DocumentGroupData and ViewpointGroupData classes.
            SetDefaultRightsForSecuritableCatalogNodes(accessControlManager);
            SetDefaultRightsForSecuritableCatalogRight(accessControlManager);
            // Writes only member rights, on six catalog and group classes. The class defaults for
            // CatalogData, DocumentCatalogData and ViewpointCatalogData are written further down
            // by SetDefaultRightsForSecuritableCatalog, so for those classes the member writes
            // come first.
            SetDefaultRightsForStructureItemWithCustomizableTable(accessControlManager);

            #endregion

            #region Стандартные ссылки

            // These three calls cover the reference right, reference security and reference
            // classes. SetDefaultRightsForConceptOwnerScope, right after them, writes the
            // ReferenceData class default again.
            SetDefaultRightsForStandardReferenceRight(accessControlManager);
            SetDefaultRightsForStandardReferenceSecurity(accessControlManager);
            SetDefaultRightsForStandardReference(accessControlManager);

            #endregion

            #region Концепции, отношения и определения

            SetDefaultRightsForConceptOwnerScope(accessControlManager);
            SetDefaultRightsForLinkDefinition(accessControlManager);
            SetDefaultRightsForLinkDefinitionEnd(accessControlManager);
            SetDefaultRightsForLink(accessControlManager);
            SetDefaultRightsForLinkMember(accessControlManager);
            SetDefaultRightsForConceptPropValue(accessControlManager);
            // Expands to one shared helper call per property definition runtime class, so every
            // property definition class gets the same class default and member set.
            SetDefaultRightsForPropertyDefinitions(accessControlManager);
            SetDefaultRightsForSecuritableCatalogSecurity(accessControlManager);
            // Runs after the customizable-table call above, so the catalog class defaults written
            // here follow that call's member writes on the same classes.
            SetDefaultRightsForSecuritableCatalog(accessControlManager);
            SetDefaultRightsForStructureSecurityConceptSecurity(accessControlManager);
            SetDefaultRightsForCustomizedPropertySource(accessControlManager);
            SetDefaultRightsForContractPropertySource(accessControlManager);
            // The concept class gets its own members and then the shared contract members through
            // SetDefaultRightsForContract, the same helper that the table property definition
            // class receives.
            SetDefaultRightsForConcept(accessControlManager);
            SetDefaultRightsForContractRealization(accessControlManager);
            SetDefaultRightsForConceptManager(accessControlManager);
            SetDefaultRightsForDefinitionCatalog(accessControlManager);
            SetDefaultRightsForDefinitionCatalogNode(accessControlManager);
            SetDefaultRightsForDefinitionsSecurity(accessControlManager);
            SetDefaultRightsForReferenceManager(accessControlManager);
            SetDefaultRightsForMeasureElements(accessControlManager);
            SetDefaultRightsForFormulaCatalog(accessControlManager);
            SetDefaultRightsForFormulaGroups(accessControlManager);
            SetDefaultRightsForFormulas(accessControlManager);
            SetDefaultRightsForFormulaParameters(accessControlManager);
            SetDefaultRightsForStorageOptions(accessControlManager);
            SetDefaultRightsForRowItems(accessControlManager);
            SetDefaultRightsForTablePropertyValue(accessControlManager);
            SetDefaultRightsForAbleToBeFavorite(accessControlManager);
            SetDefaultRightsForAbleToBeRecent(accessControlManager);
            SetDefaultRightsForComparingConditionDefinition(accessControlManager);
            SetDefaultRightsForRestrictedList(accessControlManager);
            SetDefaultRightsForRestrictedList(accessControlManager);
            // Works from the implementors of the owner-scope interface, so only classes that
            // implement it are touched.
            SetDefaultRightsForOwnerScope(accessControlManager);
            // Sets the numerator class default before SetDefaultRightsForTicketsSettings grants
            // the tickets administrators role an explicit right on one numerator instance.
            SetDefaultRightsForNumerator(accessControlManager);

            #endregion
            // Runs last and is the only step that needs the registry, because it resolves a role
            // and concrete objects rather than only runtime classes.
            SetDefaultRightsForTicketsSettings(registry, accessControlManager);
        }

        /// <summary>
        /// Public, so it can be called on its own. It gives NumeratorData a (true, false) class
        /// default and writes no member rights.
        /// </summary>
        public static void SetDefaultRightsForNumerator(IAccessControlManager accessControlManager)
        {
            var right = new Right(true, false);
            IRunTimeClass numeratorRuntimeClass = NumeratorData.RunTimeClass();
            accessControlManager.SetDefaultRightForClass(numeratorRuntimeClass, right);
        }

        /// <summary>
        /// Applies the tickets defaults in three parts: class and optional member defaults from a
        /// table of pairs, explicit rights for the tickets administrators role on the tickets
        /// manager and its numerator, and one member right on the user class. The registry, its
        /// nested security registry, the tickets manager and its numerator are dereferenced
        /// directly, so each must be non-null before this runs.
        /// </summary>
        public static void SetDefaultRightsForTicketsSettings(ITicketsModelRegistry registry, IAccessControlManager accessControlManager)
        {
            Right classRight = new Right(true, false);
            // Each pair is a runtime class and the member that receives the wider (true, true)
            // right. A null member name means the class gets only the (true, false) default. The
            // business process entry uses a literal member name, while the other named entries use
            // RTE name constants.
            var classiferrights = new List<(IRunTimeClass, string)>
            {
                (BusinessProcessDefinitionData.RunTimeClass(), "BusinessProcesses"),
                (FinishEventDefinitionData.RunTimeClass(),  FinishEventDefinitionData.RealizationsRTEName),
                (GatewayDefinitionData.RunTimeClass(), GatewayDefinitionData.RealizationsRTEName),
                (LaneDefinitionData.RunTimeClass(), LaneDefinitionData.LanesRTEName),
                (SequenceFlowDefinitionData.RunTimeClass(), SequenceFlowDefinitionData.RealizationsRTEName),
                (StartEventDefinitionData.RunTimeClass(), StartEventDefinitionData.RealizationsRTEName),
                (UserTaskDefinitionData.RunTimeClass(), UserTaskDefinitionData.RealizationsRTEName),
                (BusinessProcessItemDefinitionNextNodesToPrevNodesData.RunTimeClass(), null),
                (TicketStructureItemContextStorageData.RunTimeClass(), null),
                (ApprovementStageData.RunTimeClass(), null),
                (AccountableSecurityElementsContainerData.RunTimeClass(), null),
                (TicketsManagerData.RunTimeClass(), TicketsManagerData.AllTicketsRTEName)
            };
            // (true, true) is shared by three things: the member rights in the loop, the two role
            // grants and the toast messages member below.
            Right classExRight = new Right(true, true);       

            // For example, the lane entry sets (true, false) on LaneDefinitionData and then (true,
            // true) on LanesRTEName. The ApprovementStageData entry stops after the class default
            // because its name is null.
            foreach ((IRunTimeClass classifier, string memberName) in classiferrights)
            {
                accessControlManager.SetDefaultRightForClass(classifier, classRight);
                // The null check is what lets the table mix classes with and without a member
                // entry; passing null on to SetDefaultMemberRightForClass is avoided entirely.
                if (memberName != null)
                {
                    accessControlManager.SetDefaultMemberRightForClass(classifier, memberName, classExRight);
                }
            }
            
            // Walks from the tickets registry through its properties and security registries to
            // the administrators role. The tickets manager and its numerator come from the same
            // registry, so all three refer to the live model the registry holds.
            var administratortRole = registry.PropertiesModelRegistry.SecurityModelRegistry.TicketsAdministratorsRole;
            var ticketsManager = registry.TicketsManager;
            var numerator = ticketsManager.Numerator;

            // Unlike the default calls above, SetRight takes a role and a specific Data object.
            // These two grants therefore apply to the single tickets manager and numerator held by
            // the registry, not to their classes.
            accessControlManager.SetRight(administratortRole, ticketsManager.Data, classExRight);
            accessControlManager.SetRight(administratortRole, numerator.Data, classExRight);

            // Only the toast messages member of the user class is written; this method gives the
            // user class no class default.
            IRunTimeClass userDataClass = UserData.RunTimeClass();
       
            accessControlManager.SetDefaultMemberRightForClass(userDataClass, UserData.ToastMessagesRTEName, classExRight);
        }
        #region Owner scope

        /// <summary>
        /// Uses the three-argument Right with its third flag false, and writes only a member right
        /// on each implementor, leaving their class defaults to other methods.
        /// </summary>
        public static void SetDefaultRightsForOwnerScope(IAccessControlManager accessControlManager)
        {
            IRunTimeClassifier runTimeInterface = IOwnerScopeDataProxy.RunTimeInterface();

            var right = new Right(true, true, false);

            // Implementors is enumerated once, at call time. If the interface has no implementors,
            // the loop writes nothing.
            foreach (IRunTimeClass implementor in runTimeInterface.Implementors)
            {
                // The member key comes from RoleScopeStoredCondition.Name rather than an RTE name
                // constant, so renaming that member changes the key used here.
                accessControlManager.SetDefaultMemberRightForClass(implementor, IOwnerScopeDataProxy.RoleScopeStoredCondition.Name, right);
            }
        }

        #endregion

        #region Compare condition

        /// <summary>
        /// Two rights are used. (true, false) is the class default for the definition and its end
        /// class. The three-argument (true, true, false) goes on the definition's
        /// ComparingCondition member and is also the class default of the three condition classes.
        /// </summary>
        private static void SetDefaultRightsForComparingConditionDefinition(IAccessControlManager accessControlManager)
        {
            var right = new Right(true, false);
            var rightEx = new Right(true, true, false);

            IRunTimeClass runTimeClass = ComparingConditionDefinitionData.RunTimeClass();
            accessControlManager.SetDefaultRightForClass(runTimeClass, right);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClass, ComparingConditionDefinitionData.ComparingConditionRTEName, rightEx);

            // The end class gets only the narrower class default, with no member widened.
            IRunTimeClass compName = ComparingConditionDefinitionEndData.RunTimeClass();
            accessControlManager.SetDefaultRightForClass(compName, right);

            // The condition classes get the wider three-argument right at class level, not just on
            // one member as the definition does above.
            IRunTimeClass compatibilityConditionRunTimeClass = CompatibilityConditionData.RunTimeClass();
            accessControlManager.SetDefaultRightForClass(compatibilityConditionRunTimeClass, rightEx);

            IRunTimeClass comparingCondition = ComparingConditionForPropertyOwnerData.RunTimeClass();
            accessControlManager.SetDefaultRightForClass(comparingCondition, rightEx);

            IRunTimeClass comparingConditionForPropValue = ComparingConditionForPropValueData.RunTimeClass();
            accessControlManager.SetDefaultRightForClass(comparingConditionForPropValue, rightEx);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The table value, row and column classes get one shared (false, false) class default and
        /// no member rights here. TablePropertyValue is reached as a widened member of the table
        /// column definition class in SetDefaultRightsForContractPropertySource.
        /// </summary>
        private static void SetDefaultRightsForTablePropertyValue(IAccessControlManager accessControlManager)
        {
            var right = new Right(false, false);
            IRunTimeClass runTimeClass = TablePropertyValueData.RunTimeClass();
            IRunTimeClass runTimeRowClass = TablePropertyRowData.RunTimeClass();
            IRunTimeClass runTimeColumnClass = TablePropertyValueColumnData.RunTimeClass();

            accessControlManager.SetDefaultRightForClass(runTimeClass, right);
            accessControlManager.SetDefaultRightForClass(runTimeRowClass, right);
            accessControlManager.SetDefaultRightForClass(runTimeColumnClass, right);
        }

        /// <summary>
        /// Gives each implementor of the favourite interface (true, true) on two members. One name
        /// comes from a proxy constant and the other is a literal, so a renamed model member must
        /// be updated here by hand.
        /// </summary>
        private static void SetDefaultRightsForAbleToBeFavorite(IAccessControlManager accessControlManager)
        {
            var right = new Right(true, true);

            IRunTimeClassifier runTimeInterface = IAbleToBeFavoriteDataProxy.RunTimeInterface();

            // If the interface has no implementors, nothing is written. Otherwise each implementor
            // gets both members, two writes per class.
            foreach (IRunTimeClass implementor in runTimeInterface.Implementors)
            {
                accessControlManager.SetDefaultMemberRightForClass(implementor, IAbleToBeFavoriteDataProxy.FavoritesStructureItemRTEName, right);
                accessControlManager.SetDefaultMemberRightForClass(implementor, "FavoritesStructureItemFavorite", right);
            }
        }

        /// <summary>
        /// Same pattern as the favourite helper, for the recent interface: the literal UserRecent
        /// and the UserOptions constant get (true, true) on each implementor.
        /// </summary>
        private static void SetDefaultRightsForAbleToBeRecent(IAccessControlManager accessControlManager)
        {
            var right = new Right(true, true);

            IRunTimeClassifier runTimeInterface = IAbleToBeRecentDataProxy.RunTimeInterface();

            foreach (IRunTimeClass implementor in runTimeInterface.Implementors)
            {
                accessControlManager.SetDefaultMemberRightForClass(implementor, "UserRecent", right);
                accessControlManager.SetDefaultMemberRightForClass(implementor, IAbleToBeRecentDataProxy.UserOptionsRTEName, right);
            }
        }

        /// <summary>
        /// Six item classes get a (true, false) class default, then (true, true) on the members
        /// that hold their values. The four typed enum item classes share the literal member name
        /// PropValueEnum.
        /// </summary>
        private static void SetDefaultRightsForRowItems(IAccessControlManager accessControlManager)
        {
            var rtRowItemContextSetPropertyClass = SetPropertyDefinitionItemData.RunTimeClass();
            var rtRowItemContextEnumClass = EnumPropertyDefinitionItemData.RunTimeClass();
            var rtRowItemContextEnumBoolClass = EnumBoolItemData.RunTimeClass();
            var rtRowItemContextEnumDoubleClass = EnumDoubleItemData.RunTimeClass();
            var rtRowItemContextEnumIntClass = EnumIntItemData.RunTimeClass();
            var rtRowItemContextEnumStringClass = EnumStringItemData.RunTimeClass();

            var itemRight = new Right(true, false);

            accessControlManager.SetDefaultRightForClass(rtRowItemContextSetPropertyClass, itemRight);
            accessControlManager.SetDefaultRightForClass(rtRowItemContextEnumClass, itemRight);
            accessControlManager.SetDefaultRightForClass(rtRowItemContextEnumBoolClass, itemRight);
            accessControlManager.SetDefaultRightForClass(rtRowItemContextEnumDoubleClass, itemRight);
            accessControlManager.SetDefaultRightForClass(rtRowItemContextEnumIntClass, itemRight);
            accessControlManager.SetDefaultRightForClass(rtRowItemContextEnumStringClass, itemRight);


            // The member names below are literals, not RTE name constants, so they must match the
            // model's member names exactly or the right is recorded under a name nothing uses.
            var memberRight = new Right(true, true);

            // The set item class is the only one with two widened members; the enum item class has
            // one, and each typed enum item class has one.
            accessControlManager.SetDefaultMemberRightForClass(rtRowItemContextSetPropertyClass, "SetPropertyValues", memberRight);
            accessControlManager.SetDefaultMemberRightForClass(rtRowItemContextSetPropertyClass, "SetPropertyValueItemData", memberRight);

            accessControlManager.SetDefaultMemberRightForClass(rtRowItemContextEnumClass, "EnumPropertyValue", memberRight);

            accessControlManager.SetDefaultMemberRightForClass(rtRowItemContextEnumBoolClass, "PropValueEnum", memberRight);
            accessControlManager.SetDefaultMemberRightForClass(rtRowItemContextEnumDoubleClass, "PropValueEnum", memberRight);
            accessControlManager.SetDefaultMemberRightForClass(rtRowItemContextEnumIntClass, "PropValueEnum", memberRight);
            accessControlManager.SetDefaultMemberRightForClass(rtRowItemContextEnumStringClass, "PropValueEnum", memberRight);

        }

        /// <summary>
        /// Writes only the link instance class default, with no member rights.
        /// </summary>
        private static void SetDefaultRightsForLinkMember(IAccessControlManager accessControlManager)
        {
            //Правила доступа для всех операций над ЗС
            Right ExtraRight = new Right(true, false);
            IRunTimeClass runTimeClassObject = LinkInstanceData.RunTimeClass();

            accessControlManager.SetDefaultRightForClass(runTimeClassObject, ExtraRight);
        }

        /// <summary>
        /// Same as the link member helper but for LinkData; both use (true, false) at class level.
        /// </summary>
        private static void SetDefaultRightsForLink(IAccessControlManager accessControlManager)
        {
            //Правила доступа для всех операций над ЗС
            IRunTimeClass runTimeClassObject = LinkData.RunTimeClass();
            Right ExtraRight = new Right(true, false);

            accessControlManager.SetDefaultRightForClass(runTimeClassObject, ExtraRight);
        }


        #endregion

        #region Measures

        /// <summary>
        /// The measure manager, entity and unit classes share one (true, false) right object,
        /// passed to each of the three calls.
        /// </summary>
        private static void SetDefaultRightsForMeasureElements(IAccessControlManager accessControlManager)
        {
            var right = new Right(true, false);

            accessControlManager.SetDefaultRightForClass(MeasureManagerData.RunTimeClass(), right);
            accessControlManager.SetDefaultRightForClass(MeasureEntityData.RunTimeClass(), right);
            accessControlManager.SetDefaultRightForClass(MeasureUnitData.RunTimeClass(), right);
        }

        #endregion

        #region Formulas

        /// <summary>
        /// The formula catalog, group and parameter helpers each write a single (true, false) class
        /// default. Formula member rights are set only in SetDefaultRightsForFormulas.
        /// </summary>
        private static void SetDefaultRightsForFormulaCatalog(IAccessControlManager accessControlManager)
        {
            var right = new Right(true, false);

            accessControlManager.SetDefaultRightForClass(FormulaCatalogData.RunTimeClass(), right);
        }

        private static void SetDefaultRightsForFormulaGroups(IAccessControlManager accessControlManager)
        {
            var right = new Right(true, false);

            accessControlManager.SetDefaultRightForClass(FormulaGroupData.RunTimeClass(), right);
        }

        /// <summary>
        /// FormulaData gets (true, false) at class level and (true, true) on its appointed and
        /// in-owner formula members; both names come from the formula proxy interface.
        /// </summary>
        private static void SetDefaultRightsForFormulas(IAccessControlManager accessControlManager)
        {
            IRunTimeClass runTimeClass = FormulaData.RunTimeClass();
            var right = new Right(true, false);

            accessControlManager.SetDefaultRightForClass(runTimeClass, right);

            var appointedRight = new Right(true, true);

            accessControlManager.SetDefaultMemberRightForClass(runTimeClass, IFormulaDataProxy.AppointedFormulasRTEName, appointedRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClass, IFormulaDataProxy.InOwnerFormulasRTEName, appointedRight);
        }

        /// <summary>
        /// Formula parameters get only the (true, false) class default.
        /// </summary>
        private static void SetDefaultRightsForFormulaParameters(IAccessControlManager accessControlManager)
        {
            var right = new Right(true, false);

            accessControlManager.SetDefaultRightForClass(FormulaParameterData.RunTimeClass(), right);
        }

        #endregion
        /// <summary>
        /// Gives the four schema element classes a (false, false) class default, then widens a list
        /// of their members to (true, true). Not every member is set on every class. Links and
        /// CompatibilityConditions are set only on ElementData. SerialNumbers is set on
        /// ElementData, ViewpointData and DocumentData but not on FileData. Hash and
        /// ContractRealizationData are set on all four classes.
        /// </summary>
        private static void SetDefaultRightsForElements(IAccessControlManager accessControlManager)
        {
            //Правила доступа для всех операций над элементами схемы данных         
            Right ZeroRight = new Right(false, false);
            IRunTimeClass runTimeClassObject = ElementData.RunTimeClass();
            IRunTimeClass runTimeClassView = ViewpointData.RunTimeClass();
            IRunTimeClass runTimeClassDoc = DocumentData.RunTimeClass();
            IRunTimeClass runTimeClassFile = FileData.RunTimeClass();

            // The class defaults are written before any member of the same class in this method,
            // so each class first has its narrow default and then its widened members.
            accessControlManager.SetDefaultRightForClass(runTimeClassObject, ZeroRight);
            accessControlManager.SetDefaultRightForClass(runTimeClassView, ZeroRight);
            accessControlManager.SetDefaultRightForClass(runTimeClassDoc, ZeroRight);
            accessControlManager.SetDefaultRightForClass(runTimeClassFile, ZeroRight);

            //Для доступа к полю расчета хеша
            Right ExtraRight = new Right(true, true);
            // Each line pairs a class with its own RTE name constant, except the restricted-list
            // group owner member. DocumentData and ElementData both take that name from the shared
            // IRestrictedListPropOwnerDataProxy constant.
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassDoc, DocumentData.DocumentOwnerRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassView, ViewpointData.ElementsRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassObject, ElementData.LinksRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassObject, ElementData.CompatibilityConditionsRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassObject, ElementData.HashRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassView, ViewpointData.HashRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassDoc, DocumentData.HashRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassFile, FileData.HashRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassObject, ElementData.ContractRealizationDataRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassView, ViewpointData.ContractRealizationDataRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassDoc, DocumentData.ContractRealizationDataRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassFile, FileData.ContractRealizationDataRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassObject, ElementData.SerialNumbersRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassView, ViewpointData.SerialNumbersRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassDoc, DocumentData.SerialNumbersRTEName, ExtraRight);
            // Only DocumentData and ElementData get the restricted-list members; the viewpoint and
            // file classes are left at their class default for them.
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassDoc, DocumentData.RestrictedListsRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassDoc, IRestrictedListPropOwnerDataProxy.RestrictedListGroupPropertyOwnerDataRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassObject, ElementData.RestrictedListsRTEName, ExtraRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassObject, IRestrictedListPropOwnerDataProxy.RestrictedListGroupPropertyOwnerDataRTEName, ExtraRight);
        }

        /// <summary>
        /// Catalog concept right storage: (true, false) for the class, and (true, true) for the
        /// Hash and BigHash members named by ICatalogConceptRightProxy.
        /// </summary>
        private static void SetDefaultRightsForSecuritableCatalogConceptRight(IAccessControlManager accessControlManager)
        {
            IRunTimeClass securableCatalogElementalPermissionsRuntimeClass = CatalogConceptRightStorableData.RunTimeClass();
            var securableCatalogElementalPermissionsRight = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(securableCatalogElementalPermissionsRuntimeClass, securableCatalogElementalPermissionsRight);

            Right memberExRight = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(securableCatalogElementalPermissionsRuntimeClass, ICatalogConceptRightProxy.HashRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(securableCatalogElementalPermissionsRuntimeClass, ICatalogConceptRightProxy.BigHashRTEName, memberExRight);
        }

        /// <summary>
        /// Same shape as the catalog concept right helper, applied to group concept right storage,
        /// with member names from IGroupConceptRightProxy.
        /// </summary>
        private static void SetDefaultRightsForSecuritableCatalogNodeConceptRight(IAccessControlManager accessControlManager)
        {
            IRunTimeClass alogElementalPermissionsRuntimeClass = GroupConceptRightStorableData.RunTimeClass();
            var alogElementalPermissionsRight = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(alogElementalPermissionsRuntimeClass, alogElementalPermissionsRight);

            Right memberExRight = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(alogElementalPermissionsRuntimeClass, IGroupConceptRightProxy.HashRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(alogElementalPermissionsRuntimeClass, IGroupConceptRightProxy.BigHashRTEName, memberExRight);
        }

        /// <summary>
        /// Same shape again for group right storage, with the Hash and BigHash names taken from
        /// IGroupRightProxy.
        /// </summary>
        private static void SetDefaultRightsForSecuritableCatalogNodeRight(IAccessControlManager accessControlManager)
        {
            IRunTimeClass alogElementalPermissionsRuntimeClass = GroupRightStorableData.RunTimeClass();
            var alogElementalPermissionsRight = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(alogElementalPermissionsRuntimeClass, alogElementalPermissionsRight);

            Right memberExRight = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(alogElementalPermissionsRuntimeClass, IGroupRightProxy.HashRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(alogElementalPermissionsRuntimeClass, IGroupRightProxy.BigHashRTEName, memberExRight);
        }

        /// <summary>
        /// Group security storage gets a (true, false) class default and (true, true) on its
        /// SecuritableCatalogNode member, named by a constant on the storage class itself.
        /// </summary>
        private static void SetDefaultRightsForSecuritableCatalogNodeSecurity(IAccessControlManager accessControlManager)
        {
            var securityRight = new Right(true, false);

            IRunTimeClass securableCatalogGroupSecurityRunTimeClass = GroupSecurityStorableData.RunTimeClass();

            accessControlManager.SetDefaultRightForClass(securableCatalogGroupSecurityRunTimeClass, securityRight);
            Right memberExRight = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(securableCatalogGroupSecurityRunTimeClass, GroupSecurityStorableData.SecuritableCatalogNodeRTEName, memberExRight);
        }

        /// <summary>
        /// The three group classes get (false, false) at class level; only their Security member is
        /// widened to (true, true). One IGroupDataProxy constant names that member on all three
        /// classes.
        /// </summary>
        private static void SetDefaultRightsForSecuritableCatalogNodes(IAccessControlManager accessControlManager)
        {
            //Правила доступа для всех операций над элементами
            var ZeroRight = new Right(false, false);
            IRunTimeClass runTimeClassGroup = GroupData.RunTimeClass();
            IRunTimeClass runTimeClassViewpointGroup = ViewpointGroupData.RunTimeClass();
            IRunTimeClass runTimeClassDocumentGroup = DocumentGroupData.RunTimeClass();

            accessControlManager.SetDefaultRightForClass(runTimeClassGroup, ZeroRight);
            accessControlManager.SetDefaultRightForClass(runTimeClassViewpointGroup, ZeroRight);
            accessControlManager.SetDefaultRightForClass(runTimeClassDocumentGroup, ZeroRight);

            var SecurabelCatalogNodeMember = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassGroup, IGroupDataProxy.SecurityRTEName, SecurabelCatalogNodeMember);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassViewpointGroup, IGroupDataProxy.SecurityRTEName, SecurabelCatalogNodeMember);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassDocumentGroup, IGroupDataProxy.SecurityRTEName, SecurabelCatalogNodeMember);
        }

        /// <summary>
        /// Catalog right storage follows the same Hash/BigHash pattern as the other right storage
        /// helpers, with names from ICatalogRightProxy.
        /// </summary>
        private static void SetDefaultRightsForSecuritableCatalogRight(IAccessControlManager accessControlManager)
        {
            IRunTimeClass securableCatalogNodePermissionsRuntimeClass = CatalogRightStorableData.RunTimeClass();
            var securableCatalogNodePermissionsRight = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(securableCatalogNodePermissionsRuntimeClass, securableCatalogNodePermissionsRight);

            Right memberExRight = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(securableCatalogNodePermissionsRuntimeClass, ICatalogRightProxy.HashRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(securableCatalogNodePermissionsRuntimeClass, ICatalogRightProxy.BigHashRTEName, memberExRight);
        }

        /// <summary>
        /// Adds (true, true) on the User and UserTableSettingsData members to six catalog and group
        /// classes and writes no class default. The group class defaults come from
        /// SetDefaultRightsForSecuritableCatalogNodes, and the catalog ones from
        /// SetDefaultRightsForSecuritableCatalog.
        /// </summary>
        private static void SetDefaultRightsForStructureItemWithCustomizableTable(IAccessControlManager accessControlManager)
        {

            IRunTimeClass catalogRTC = CatalogData.RunTimeClass();
            IRunTimeClass groupRTC = GroupData.RunTimeClass();
            IRunTimeClass documentCatalogRTC = DocumentCatalogData.RunTimeClass();
            IRunTimeClass documentGroupRTC = DocumentGroupData.RunTimeClass();
            IRunTimeClass viewpointCatalogRTC = ViewpointCatalogData.RunTimeClass();
            IRunTimeClass viewpointGroupRTC = ViewpointGroupData.RunTimeClass();

            // Both member names come from IStructureItemWithCustomizableTableDataProxy and are the
            // same for all six classes, which gives twelve member writes in total.
            Right rightExtra = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(catalogRTC, IStructureItemWithCustomizableTableDataProxy.UserRTEName, rightExtra);
            accessControlManager.SetDefaultMemberRightForClass(groupRTC, IStructureItemWithCustomizableTableDataProxy.UserRTEName, rightExtra);
            accessControlManager.SetDefaultMemberRightForClass(documentCatalogRTC, IStructureItemWithCustomizableTableDataProxy.UserRTEName, rightExtra);
            accessControlManager.SetDefaultMemberRightForClass(documentGroupRTC, IStructureItemWithCustomizableTableDataProxy.UserRTEName, rightExtra);
            accessControlManager.SetDefaultMemberRightForClass(viewpointCatalogRTC, IStructureItemWithCustomizableTableDataProxy.UserRTEName, rightExtra);
            accessControlManager.SetDefaultMemberRightForClass(viewpointGroupRTC, IStructureItemWithCustomizableTableDataProxy.UserRTEName, rightExtra);
            accessControlManager.SetDefaultMemberRightForClass(catalogRTC, IStructureItemWithCustomizableTableDataProxy.UserTableSettingsDataRTEName, rightExtra);
            accessControlManager.SetDefaultMemberRightForClass(groupRTC, IStructureItemWithCustomizableTableDataProxy.UserTableSettingsDataRTEName, rightExtra);
            accessControlManager.SetDefaultMemberRightForClass(documentCatalogRTC, IStructureItemWithCustomizableTableDataProxy.UserTableSettingsDataRTEName, rightExtra);
            accessControlManager.SetDefaultMemberRightForClass(documentGroupRTC, IStructureItemWithCustomizableTableDataProxy.UserTableSettingsDataRTEName, rightExtra);
            accessControlManager.SetDefaultMemberRightForClass(viewpointCatalogRTC, IStructureItemWithCustomizableTableDataProxy.UserTableSettingsDataRTEName, rightExtra);
            accessControlManager.SetDefaultMemberRightForClass(viewpointGroupRTC, IStructureItemWithCustomizableTableDataProxy.UserTableSettingsDataRTEName, rightExtra);
        }

        /// <summary>
        /// Reference right class: a (true, false) default plus (true, true) on the Hash and BigHash
        /// members from IEntityReferenceRightProxy.
        /// </summary>
        private static void SetDefaultRightsForStandardReferenceRight(IAccessControlManager accessControlManager)
        {

            IRunTimeClass referenceRightClass = ReferenceRightData.RunTimeClass();
            var rightComposite = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(referenceRightClass, rightComposite);

            Right memberExRight = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(referenceRightClass, IEntityReferenceRightProxy.HashRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(referenceRightClass, IEntityReferenceRightProxy.BigHashRTEName, memberExRight);
        }

        /// <summary>
        /// Reference security gets only a (true, false) class default.
        /// </summary>
        private static void SetDefaultRightsForStandardReferenceSecurity(IAccessControlManager accessControlManager)
        {
            var rightComposite = new Right(true, false);

            IRunTimeClass referenceSecurityClass = ReferenceSecurityData.RunTimeClass();
            accessControlManager.SetDefaultRightForClass(referenceSecurityClass, rightComposite);
        }

        /// <summary>
        /// ReferenceData gets (true, false) at class level. Its entry member, named by a constant,
        /// and ReferenceEntryItemData, named by a literal, get (true, true).
        /// </summary>
        private static void SetDefaultRightsForStandardReference(IAccessControlManager accessControlManager)
        {

            IRunTimeClass referenceClass = ReferenceData.RunTimeClass();
            var rightComposite = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(referenceClass, rightComposite);

            Right memberExRight = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(referenceClass, IEntityReferenceProxy.EntryRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(referenceClass, "ReferenceEntryItemData", memberExRight);
        }

        /// <summary>
        /// Writes the (true, false) class default for ReferenceData, the same class and value that
        /// SetDefaultRightsForStandardReference writes, so the two agree whichever write the
        /// manager keeps.
        /// </summary>
        private static void SetDefaultRightsForConceptOwnerScope(IAccessControlManager accessControlManager)
        {
            IRunTimeClass referenceClass = ReferenceData.RunTimeClass();
            var rightComposite = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(referenceClass, rightComposite);
        }

        /// <summary>
        /// The link definition class gets a single (true, false) class default.
        /// </summary>
        private static void SetDefaultRightsForLinkDefinition(IAccessControlManager accessControlManager)
        {
            //Правила доступа для всех операций над ЗС
            IRunTimeClass runTimeClassObject = LinkDefinitionData.RunTimeClass();
            Right ExtraRight = new Right(true, false);

            accessControlManager.SetDefaultRightForClass(runTimeClassObject, ExtraRight);
        }

        /// <summary>
        /// Link definition end: (true, false) at class level, widened to (true, true) on its Links
        /// and CompatibilityConditions members, the same two member kinds that ElementData widens.
        /// </summary>
        private static void SetDefaultRightsForLinkDefinitionEnd(IAccessControlManager accessControlManager)
        {
            //Правила доступа для операций над ролью
            IRunTimeClass runTimeClassEnd = LinkDefinitionEndData.RunTimeClass();
            Right ExtraRight = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(runTimeClassEnd, ExtraRight);

            Right memberExRight = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassEnd, LinkDefinitionEndData.LinksRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassEnd, LinkDefinitionEndData.CompatibilityConditionsRTEName, memberExRight);
        }

        /// <summary>
        /// ContractPropValueData gets (false, false) and no member rights here.
        /// </summary>
        private static void SetDefaultRightsForConceptPropValue(IAccessControlManager accessControlManager)
        {
            IRunTimeClass runTimeClassObject = ContractPropValueData.RunTimeClass();
            var Right = new Right(false, false);
            accessControlManager.SetDefaultRightForClass(runTimeClassObject, Right);
        }

        /// <summary>
        /// Seventeen property definition classes go through SetDefaulRightsForPropertyDefinition.
        /// The table definition class goes through it too and then also gets the contract members
        /// from SetDefaultRightsForContract.
        /// </summary>
        private static void SetDefaultRightsForPropertyDefinitions(IAccessControlManager accessControlManager)
        {
            SetDefaulRightsForPropertyDefinition(accessControlManager, BinaryPropertyDefinitionData.RunTimeClass());
            SetDefaulRightsForPropertyDefinition(accessControlManager, BooleanPropertyDefinitionData.RunTimeClass());
            SetDefaulRightsForPropertyDefinition(accessControlManager, ColorPropertyDefinitionData.RunTimeClass());
            SetDefaulRightsForPropertyDefinition(accessControlManager, DateTimePropertyDefinitionData.RunTimeClass());
            SetDefaulRightsForPropertyDefinition(accessControlManager, DoublePropertyDefinitionData.RunTimeClass());
            SetDefaulRightsForPropertyDefinition(accessControlManager, EnumPropertyDefinitionData.RunTimeClass());
            SetDefaulRightsForPropertyDefinition(accessControlManager, GuidPropertyDefinitionData.RunTimeClass());
            SetDefaulRightsForPropertyDefinition(accessControlManager, ImagePropertyDefinitionData.RunTimeClass());
            SetDefaulRightsForPropertyDefinition(accessControlManager, IntegerPropertyDefinitionData.RunTimeClass());
            SetDefaulRightsForPropertyDefinition(accessControlManager, OpticPropertyDefinitionData.RunTimeClass());
            SetDefaulRightsForPropertyDefinition(accessControlManager, SetPropertyDefinitionData.RunTimeClass());
            SetDefaulRightsForPropertyDefinition(accessControlManager, RtfPropertyDefinitionData.RunTimeClass());
            SetDefaulRightsForPropertyDefinition(accessControlManager, StringPropertyDefinitionData.RunTimeClass());
            SetDefaulRightsForPropertyDefinition(accessControlManager, EnumBoolPropertyDefinitionData.RunTimeClass());
            SetDefaulRightsForPropertyDefinition(accessControlManager, EnumDoublePropertyDefinitionData.RunTimeClass());
            SetDefaulRightsForPropertyDefinition(accessControlManager, EnumIntPropertyDefinitionData.RunTimeClass());
            SetDefaulRightsForPropertyDefinition(accessControlManager, EnumStringPropertyDefinitionData.RunTimeClass());

            // The table class is held in a local because it is passed to two helpers, so the
            // property definition members and the contract members land on the same runtime class.
            IRunTimeClass tablePropertyDefinitionRuntimeClass = TablePropertyDefinitionData.RunTimeClass();
            SetDefaulRightsForPropertyDefinition(accessControlManager, tablePropertyDefinitionRuntimeClass);
            SetDefaultRightsForContract(accessControlManager, tablePropertyDefinitionRuntimeClass);
        }

        /// <summary>
        /// Shared per-class step: a (true, false) class default, then the three-argument (true,
        /// true, false) on four members. Three of the names come from
        /// IContractPropertyDefinitionDataProxy and one from IPropertyDefinitionDataProxy. A new
        /// property definition class needs only one call to this helper to get the same set.
        /// </summary>
        private static void SetDefaulRightsForPropertyDefinition(IAccessControlManager accessControlManager, IRunTimeClass runTimeClass)
        {
            var mainRitght = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(runTimeClass, mainRitght);

            var Right = new Right(true, true, false);

            accessControlManager.SetDefaultMemberRightForClass(runTimeClass, IContractPropertyDefinitionDataProxy.PropValuesRTEName, Right);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClass, IContractPropertyDefinitionDataProxy.InSearchConditionsRTEName, Right);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClass, IContractPropertyDefinitionDataProxy.DirectOwnerRTEName, Right);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClass, IPropertyDefinitionDataProxy.StructureItemTableSettingsRTEName, Right);
        }

        /// <summary>
        /// Catalog security storage gets a (true, false) default and (true, true) on its
        /// SecuritableCatalog member.
        /// </summary>
        private static void SetDefaultRightsForSecuritableCatalogSecurity(IAccessControlManager accessControlManager)
        {
            IRunTimeClass securableCatalogSecurityRunTimeClass = CatalogSecurityStorableData.RunTimeClass();

            var securityRight = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(securableCatalogSecurityRunTimeClass, securityRight);

            Right memberExRight = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(securableCatalogSecurityRunTimeClass, CatalogSecurityStorableData.SecuritableCatalogRTEName, memberExRight);
        }

        /// <summary>
        /// The catalog classes get (false, false) by default. Security is widened on all three,
        /// while StandardReference and TableSettings are widened only on CatalogData. Every member
        /// name comes from IStructureItemWithCustomizableTableDataProxy.
        /// </summary>
        private static void SetDefaultRightsForSecuritableCatalog(IAccessControlManager accessControlManager)
        {
            IRunTimeClass securableCatalogRunTimeClass = CatalogData.RunTimeClass();
            IRunTimeClass documentCatalogRunTimeClass = DocumentCatalogData.RunTimeClass();
            IRunTimeClass viewpointCatalogRunTimeClass = ViewpointCatalogData.RunTimeClass();

            var Right = new Right(false, false);
            accessControlManager.SetDefaultRightForClass(securableCatalogRunTimeClass, Right);
            accessControlManager.SetDefaultRightForClass(documentCatalogRunTimeClass, Right);
            accessControlManager.SetDefaultRightForClass(viewpointCatalogRunTimeClass, Right);

            var Right1 = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(securableCatalogRunTimeClass, IStructureItemWithCustomizableTableDataProxy.StandardReferenceRTEName, Right1);
            accessControlManager.SetDefaultMemberRightForClass(securableCatalogRunTimeClass, IStructureItemWithCustomizableTableDataProxy.SecurityRTEName, Right1);
            accessControlManager.SetDefaultMemberRightForClass(documentCatalogRunTimeClass, IStructureItemWithCustomizableTableDataProxy.SecurityRTEName, Right1);
            accessControlManager.SetDefaultMemberRightForClass(viewpointCatalogRunTimeClass, IStructureItemWithCustomizableTableDataProxy.SecurityRTEName, Right1);
            accessControlManager.SetDefaultMemberRightForClass(securableCatalogRunTimeClass, IStructureItemWithCustomizableTableDataProxy.TableSettingsRTEName, Right1);
        }

        /// <summary>
        /// Structure concept security gets only a (true, false) class default.
        /// </summary>
        private static void SetDefaultRightsForStructureSecurityConceptSecurity(IAccessControlManager accessControlManager)
        {
            IRunTimeClass conceptSecurityRuntimeClass = StructureConceptSecurityData.RunTimeClass();
            var conceptSecurityRight = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(conceptSecurityRuntimeClass, conceptSecurityRight);
        }

        /// <summary>
        /// Handles ContractPropertySourceData directly with six (true, true) members. The list
        /// matches the one in the overload that takes a runtime class, except that
        /// InPropertyConditions is not among them.
        /// </summary>
        private static void SetDefaultRightsForCustomizedPropertySource(IAccessControlManager accessControlManager)
        {
            IRunTimeClass customizedPropertySourceRuntimeClass = ContractPropertySourceData.RunTimeClass();
            var customizedPropertySourceRight = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(customizedPropertySourceRuntimeClass, customizedPropertySourceRight);

            Right memberExRight = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(customizedPropertySourceRuntimeClass, IContractPropertySourceDataProxy.FormulaAppointerRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(customizedPropertySourceRuntimeClass, IContractPropertySourceDataProxy.PropValueOwnerImplRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(customizedPropertySourceRuntimeClass, IContractPropertySourceDataProxy.FormulaOwnerRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(customizedPropertySourceRuntimeClass, IContractPropertySourceDataProxy.UniqueValuesRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(customizedPropertySourceRuntimeClass, IContractPropertySourceDataProxy.PropValueOwnerRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(customizedPropertySourceRuntimeClass, IPropertyDefinitionDataProxy.StructureItemTableSettingsRTEName, memberExRight);
        }

        /// <summary>
        /// Runs the shared property-source overload for the concept property source and the table
        /// column classes, then adds TablePropertyValue on the column class only.
        /// </summary>
        private static void SetDefaultRightsForContractPropertySource(IAccessControlManager accessControlManager)
        {
            IRunTimeClass conceptPropertySourceRuntimeClass = ConceptPropertySourceData.RunTimeClass();
            IRunTimeClass runTimeClass = TablePropertyDefinitionColumnData.RunTimeClass();

            // These calls resolve to the overload that takes a runtime class, because they pass a
            // second argument; the method they are called from takes only the manager.
            SetDefaultRightsForContractPropertySource(accessControlManager, conceptPropertySourceRuntimeClass);
            SetDefaultRightsForContractPropertySource(accessControlManager, runTimeClass);

            var memberExRight = new Right(true, true);
            // This extra member is what links the table column definition to TablePropertyValue,
            // whose own class default is (false, false) in SetDefaultRightsForTablePropertyValue.
            accessControlManager.SetDefaultMemberRightForClass(runTimeClass, ITablePropertyDefinitionColumnDataProxy.TablePropertyValueRTEName, memberExRight);

        }

        /// <summary>
        /// Overload that takes the target class: a (true, false) class default and (true, true) on
        /// seven property-source members, the same list for every class passed in.
        /// </summary>
        private static void SetDefaultRightsForContractPropertySource(IAccessControlManager accessControlManager, IRunTimeClass runTimeClass)
        {
            var customizedPropertySourceRight = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(runTimeClass, customizedPropertySourceRight);

            Right memberExRight = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClass, IContractPropertySourceDataProxy.FormulaAppointerRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClass, IContractPropertySourceDataProxy.PropValueOwnerImplRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClass, IContractPropertySourceDataProxy.FormulaOwnerRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClass, IContractPropertySourceDataProxy.UniqueValuesRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClass, IContractPropertySourceDataProxy.PropValueOwnerRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClass, IContractPropertySourceDataProxy.InPropertyConditionsRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClass, IPropertyDefinitionDataProxy.StructureItemTableSettingsRTEName, memberExRight);
        }

        /// <summary>
        /// Concept class: a (true, false) default, (true, true) on three concept-specific members,
        /// then the shared contract members.
        /// </summary>
        private static void SetDefaultRightsForConcept(IAccessControlManager accessControlManager)
        {
            IRunTimeClass conceptRunTimeClass = ConceptData.RunTimeClass();
            var conceptRight = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(conceptRunTimeClass, conceptRight);

            Right memberExRight = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(conceptRunTimeClass, ConceptData.StructureSecurityRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(conceptRunTimeClass, ConceptData.ConceptAppointingRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(conceptRunTimeClass, ConceptData.ClonedConceptImplsRTEName, memberExRight);

            SetDefaultRightsForContract(accessControlManager, conceptRunTimeClass);
        }

        /// <summary>
        /// Adds only member rights: (true, true) on the contract realization data, realizer and
        /// search-condition members. Both callers in this class set the class default before
        /// calling it.
        /// </summary>
        private static void SetDefaultRightsForContract(IAccessControlManager accessControlManager, IRunTimeClass contractRunTimeClass)
        {

            Right memberExRight = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(contractRunTimeClass, IContractDataProxy.ContractRealizationDataRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(contractRunTimeClass, IContractDataProxy.ContractRealizerRTEName, memberExRight);
            accessControlManager.SetDefaultMemberRightForClass(contractRunTimeClass, IContractDataProxy.InSearchConditionRTEName, memberExRight);
        }

        /// <summary>
        /// Three levels on one class: (false, false) by default, (true, false) on the realizer and
        /// realized-contract members, and (true, true) on Options.
        /// </summary>
        private static void SetDefaultRightsForContractRealization(IAccessControlManager accessControlManager)
        {
            IRunTimeClass contractRealizationRuntimeClass = ContractRealizationData.RunTimeClass();
            var contractRealizationRight = new Right(false, false);
            accessControlManager.SetDefaultRightForClass(contractRealizationRuntimeClass, contractRealizationRight);

            Right memberRight = new Right(true, false);
            accessControlManager.SetDefaultMemberRightForClass(contractRealizationRuntimeClass, ContractRealizationData.ContractRealizerRTEName, memberRight);
            accessControlManager.SetDefaultMemberRightForClass(contractRealizationRuntimeClass, ContractRealizationData.RealizedContractRTEName, memberRight);

            Right memberExRight = new Right(true, true);
            accessControlManager.SetDefaultMemberRightForClass(contractRealizationRuntimeClass, ContractRealizationData.OptionsRTEName, memberExRight);
        }

        /// <summary>
        /// The concept manager gets only a (true, false) class default.
        /// </summary>
        private static void SetDefaultRightsForConceptManager(IAccessControlManager accessControlManager)
        {
            IRunTimeClass conceptManagerRuntimeClass = ConceptManagerData.RunTimeClass();
            var conceptManagerRight = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(conceptManagerRuntimeClass, conceptManagerRight);
        }

        /// <summary>
        /// The link and property definition catalog classes share one (true, false) right object.
        /// </summary>
        private static void SetDefaultRightsForDefinitionCatalog(IAccessControlManager accessControlManager)
        {
            IRunTimeClass definitionCatalogRunTimeClass = LinkDefCatalogData.RunTimeClass();
            var definitionCatalogRight = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(definitionCatalogRunTimeClass, definitionCatalogRight);

            IRunTimeClass propertyDefCatalogData = PropDefCatalogData.RunTimeClass();
            accessControlManager.SetDefaultRightForClass(propertyDefCatalogData, definitionCatalogRight);
        }

        /// <summary>
        /// The definition group class gets a single (true, false) class default.
        /// </summary>
        private static void SetDefaultRightsForDefinitionCatalogNode(IAccessControlManager accessControlManager)
        {
            IRunTimeClass definitionCatalogNodeRunTimeClass = DefinitionGroupData.RunTimeClass();
            var definitionCatalogNodeRight = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(definitionCatalogNodeRunTimeClass, definitionCatalogNodeRight);
        }

        /// <summary>
        /// Definitions security gets a single (true, false) class default.
        /// </summary>
        private static void SetDefaultRightsForDefinitionsSecurity(IAccessControlManager accessControlManager)
        {
            IRunTimeClass runTimeClass = DefinitionsSecurityData.RunTimeClass();
            var Right = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(runTimeClass, Right);
        }

        /// <summary>
        /// The references manager gets a single (true, false) class default.
        /// </summary>
        private static void SetDefaultRightsForReferenceManager(IAccessControlManager accessControlManager)
        {
            IRunTimeClass referenceManagerRuntimeClass = ReferencesManagerData.RunTimeClass();
            var referenceManagerRight = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(referenceManagerRuntimeClass, referenceManagerRight);
        }

        /// <summary>
        /// StorageData gets a single (true, false) class default.
        /// </summary>
        private static void SetDefaultRightsForStorageOptions(IAccessControlManager accessControlManager)
        {
            IRunTimeClass storageDataRuntimeClass = StorageData.RunTimeClass();
            var storageDataRight = new Right(true, false);
            accessControlManager.SetDefaultRightForClass(storageDataRuntimeClass, storageDataRight);
        }

        /// <summary>
        /// Restricted list class: a (true, false) default and (true, true) on its two group
        /// property owner members, both named by IRestrictedListDataProxy.
        /// </summary>
        private static void SetDefaultRightsForRestrictedList(IAccessControlManager accessControlManager)
        {

            var runTimeClassrestrictedListDataRight = new Right(true, false);
            var runTimeClassrestrictedListDataExRight = new Right(true, true);

            IRunTimeClass runTimeClassrestrictedListData = RestrictedListData.RunTimeClass();
            accessControlManager.SetDefaultRightForClass(runTimeClassrestrictedListData, runTimeClassrestrictedListDataRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassrestrictedListData, IRestrictedListDataProxy.RestrictedListGroupPropertyOwnerDataRTEName, runTimeClassrestrictedListDataExRight);
            accessControlManager.SetDefaultMemberRightForClass(runTimeClassrestrictedListData, IRestrictedListDataProxy.GroupPropertyOwnersRTEName, runTimeClassrestrictedListDataExRight);
        }
    }
}
