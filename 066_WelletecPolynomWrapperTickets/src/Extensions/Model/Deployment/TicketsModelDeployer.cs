using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Notifications.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Numerators;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Deployment
{
    /// <summary>
    /// Represents the default ticket model deployer.
    /// </summary>
    public static class TicketsModelDeployer
    {
        /// <summary>
        /// Id of the Number string property definition.
        /// </summary>
        public static Guid NumberStringPropertyDefinitionId = Guid.Parse("42E61ADE-893B-4B52-975A-B14676B5B244");

        /// <summary>
        /// Id of the Ticket nature enumeration property definition.
        /// </summary>
        public static Guid TicketNatureEnumPropertyDefinitionId = Guid.Parse("E9D53A59-4368-4A68-8CC7-ECF4CE5743F7");

        /// <summary>
        /// Id of the Ticket initiator string property definition.
        /// </summary>
        public static Guid TicketInitiatorStringPropertyDefinitionId = Guid.Parse("03FC403F-A991-43AE-9ADC-AD6ED27A10F7");

        /// <summary>
        /// Id of the Ticket current accountable user string property definition.
        /// </summary>
        public static Guid TicketCurrentAccountableUserStringPropertyDefinitionId = Guid.Parse("CADF22E9-227F-4444-8AA2-CFB12F66BBBA");

        /// <summary>
        /// Id of the Ticket status enumeration property definition.
        /// </summary>
        public static Guid TicketStatusEnumPropertyDefinitionId = Guid.Parse("EAB0BCA2-D5DB-4EAA-A3E4-D5C594BD09C3");

        /// <summary>
        /// Id of the Ticket priority enumeration property definition.
        /// </summary>
        public static Guid TicketPriorityEnumPropertyDefinitionId = Guid.Parse("DDB24722-2F24-41FD-BDD8-0ED5265FAA81");

        /// <summary>
        /// Id of the Planned date of completion date and time property definition.
        /// </summary>
        public static Guid PlannedDateOfCompletionDateTimePropertyDefinitionId = Guid.Parse("4F0CDCBB-7D80-4AB9-A52D-8BD87D3D0985");

        /// <summary>
        /// Id of the "Not specified" sign for the ticket nature.
        /// </summary>
        public static Guid TicketNatureNoneEnumItemId = Guid.Parse("50BB6C37-36AE-4453-AFDE-96AD70E4DD95");
        /// <summary>
        /// Id of the "Addition" sign for the ticket nature.
        /// </summary>
        public static Guid TicketNatureAdditionEnumItemId = Guid.Parse("E3E69B37-C566-4C9F-B72D-46A60CDBC8FA");
        /// <summary>
        /// Id of the "Changing" sign for the ticket nature.
        /// </summary>
        public static Guid TicketNatureChangingEnumItemId = Guid.Parse("37C3C8B7-9C69-4E80-80F9-8E648C3B45EF");
        /// <summary>
        /// Id of the "Deletion" sign for the ticket nature.
        /// </summary>
        public static Guid TicketNatureDeletionEnumItemId = Guid.Parse("779521FE-AC4E-49B5-A7A3-DE884FD8B21B");

        /// <summary>
        /// Id of the "Not specified" sign for the ticket status.
        /// </summary>
        public static Guid TicketStatusNoneEnumItemId = Guid.Parse("054AC90A-9F4A-49F8-B115-6777C05251C9");
        /// <summary>
        /// Id of the "Inactive" sign for the ticket status.
        /// </summary>
        public static Guid TicketStatusInactiveEnumItemId = Guid.Parse("185EA9E1-D4C2-4DE2-ABE2-E714D9B46ED7");
        /// <summary>
        /// Id of the "Canceled" sign for the ticket status.
        /// </summary>
        public static Guid TicketStatusCanceledEnumItemId = Guid.Parse("860F161B-65A8-4CFB-A48D-6D69B7349341");
        /// <summary>
        /// Id of the "Active" sign for the ticket status.
        /// </summary>
        public static Guid TicketStatusActiveEnumItemId = Guid.Parse("3353C792-187C-4178-A5D2-3239699D540A");
        /// <summary>
        /// Id of the "Returned" sign for the ticket status.
        /// </summary>
        public static Guid TicketStatusReturnedEnumItemId = Guid.Parse("CE09971F-51E1-4B89-9698-014C43B2B412");
        /// <summary>
        /// Id of the "Rejected" sign for the ticket status.
        /// </summary>
        public static Guid TicketStatusRejectedEnumItemId = Guid.Parse("22501543-7974-4436-A36A-D98CB537C546");
        /// <summary>
        /// Id of the "Completed" sign for the ticket status.
        /// </summary>
        public static Guid TicketStatusCompletedEnumItemId = Guid.Parse("D20F96C0-BDD9-4C4C-B6CA-9D396CB10971");

        /// <summary>
        /// Id of the "Not specified" sign for the ticket priority.
        /// </summary>
        public static Guid TicketPriorityNoneEnumItemId = Guid.Parse("04ABA307-BFF2-4829-80E5-EBB9C7F32CD9");
        /// <summary>
        /// Id of the "Low" sign for the ticket priority.
        /// </summary>
        public static Guid TicketPriorityLowEnumItemId = Guid.Parse("D780933F-BD9E-444D-B227-84A21440BA42");
        /// <summary>
        /// Id of the "Medium" sign for the ticket priority.
        /// </summary>
        public static Guid TicketPriorityMediumEnumItemId = Guid.Parse("9F4348BF-3BC8-433A-B497-FEF99F2E21A6");
        /// <summary>
        /// Id of the "High" sign for the ticket priority.
        /// </summary>
        public static Guid TicketPriorityHighEnumItemId = Guid.Parse("2B4128D6-8493-4659-95A1-18070851B6BF");
        /// <summary>
        /// Id of the "Maximum" sign for the ticket priority.
        /// </summary>
        public static Guid TicketPriorityMaximumEnumItemId = Guid.Parse("83F0EEAB-07D3-4794-87E2-C3E87DBF0792");

        /// <summary>
        /// Id of the "Tickets" concept.
        /// </summary>
        public static Guid TicketsConceptId = Guid.Parse("42A5905D-773A-4B5B-8F9C-AFC893028144");

        /// <summary>
        /// Text information sign for the ticket nature "Not specified" value.
        /// </summary>
        public const string TicketNatureNoneText = "Не указан";
        /// <summary>
        /// Text information sign for the ticket nature "Addition" value.
        /// </summary>
        public const string TicketNatureAdditionText = "Добавление";
        /// <summary>
        /// Text information sign for the ticket nature "Changing" value.
        /// </summary>
        public const string TicketNatureChangingText = "Изменение";
        /// <summary>
        /// Text information sign for the ticket nature "Deletion" value.
        /// </summary>
        public const string TicketNatureDeletionText = "Удаление";

        /// <summary>
        /// Text information sign for the ticket status "Not specified" value.
        /// </summary>
        public const string TicketStatusNoneText = "Не указано";
        /// <summary>
        /// Text information sign for the ticket status "Inactive" value.
        /// </summary>
        public const string TicketStatusInactiveText = "Неактивна";
        /// <summary>
        /// Text information sign for the ticket status "Canceled" value.
        /// </summary>
        public const string TicketStatusCanceledText = "Отменена";
        /// <summary>
        /// Text information sign for the ticket status "Active" value.
        /// </summary>
        public const string TicketStatusActiveText = "Активна";
        /// <summary>
        /// Text information sign for the ticket status "Returned" value.
        /// </summary>
        public const string TicketStatusReturnedText = "Возвращена";
        /// <summary>
        /// Text information sign for the ticket status "Rejected" value.
        /// </summary>
        public const string TicketStatusRejectedText = "Отклонена";
        /// <summary>
        /// Text information sign for the ticket status "Completed" value.
        /// </summary>
        public const string TicketStatusCompletedText = "Завершена";

        /// <summary>
        /// Text information sign for the ticket priority "Not specified" value.
        /// </summary>
        public const string TicketPriorityNoneText = "Не указан";
        /// <summary>
        /// Text information sign for the ticket priority "Low" value.
        /// </summary>
        public const string TicketPriorityLowText = "Низкий";
        /// <summary>
        /// Text information sign for the ticket priority "Medium" value.
        /// </summary>
        public const string TicketPriorityMediumText = "Средний";
        /// <summary>
        /// Text information sign for the ticket priority "High" value.
        /// </summary>
        public const string TicketPriorityHighText = "Высокий";
        /// <summary>
        /// Text information sign for the ticket priority "Maximum" value.
        /// </summary>
        public const string TicketPriorityMaximumText = "Максимальный";

        #region Identifiers of actions
        #region Codes
        /// <summary>
        /// Code of the cancel icon in the search pattern terms font.
        /// </summary>
        public const int IconCodeCancel = 0xe57f;     // "&#xe57f;"
        /// <summary>
        /// Code of the activate icon in the search pattern terms font.
        /// </summary>
        public const int IconCodeActivate = 0xe57e;     // "&#xe57e;"
        /// <summary>
        /// Code of the taken in work icon in the search pattern terms font.
        /// </summary>
        public const int IconCodeTakeInWork = 0xe582;     // "&#xe582;"
        /// <summary>
        /// Code of the return icon in the search pattern terms font.
        /// </summary>
        public const int IconCodeReturn = 0xe584;     // "&#xe584;"
        /// <summary>
        /// Code of the reject icon in the search pattern terms font.
        /// </summary>
        public const int IconCodeReject = 0xe585;     // "&#xe585;"
        /// <summary>
        /// Code of the confirm icon in the search pattern terms font.
        /// </summary>
        public const int IconCodeConfirm = 0xe583;     // "&#xe583;"
        #endregion
        #endregion

        /// <summary>
        /// Deploys the default ticket model.
        /// </summary>
        /// <param name="registry">The ticket model registry.</param>
        /// <param name="accessControlManager">Access manager to user properties.</param>
        public static void Deploy(ITicketsModelRegistry registry, IAccessControlManager accessControlManager)
        {
            // System entities come first so the property definitions and the Ticket concept exist
            // before the process and notifications are set up. Default rights are applied last so
            // they cover every class created by the steps above.
            CreateSystemEntities(registry);
            BuildDefaultBusinessProcess(registry);
            // This runs after BuildDefaultBusinessProcess. It marks whole definition classes
            // permanent, not the individual objects tracked in CreateSystemEntities.
            MakeBusinessProcessDefinitionsPermanent(registry);
            CreateNotificationSystem(registry);
            // Sets access rights for all classes of the model
            DefaultRightsForModelClassesManager.SetDefaultRights(registry, accessControlManager);
        }

        /// <summary>
        /// Creates basic model objects and sets them to the permanent mode.
        /// </summary>
        /// <param name="registry">Tickets model registry.</param>
        private static void CreateSystemEntities(ITicketsModelRegistry registry)
        {
            // Every object created or fetched below is collected here and made permanent in one
            // pass at the end. An object that is not added to this list stays non-permanent.
            List<IModelObject> modelObjects = new List<IModelObject>();
            IPropDefGroup commonPropDefGroup = registry.PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.CommonPropDefGroup;

            // Create text property definition Number.
            IStringPropertyDefinition numberStringPropertyDef = registry.PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.CreateStringPropertyDefinition(NumberStringPropertyDefinitionId, commonPropDefGroup,
                "Номер", "@Number");
            modelObjects.Add(numberStringPropertyDef);

            // Creates enumeration property definition Ticket nature.
            IEnumPropertyDefinition ticketNatureEnumPropertyDef = registry.PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.CreateEnumPropertyDefinition(TicketNatureEnumPropertyDefinitionId, commonPropDefGroup,
                "Характер заявки", "@TicketNature");
            modelObjects.Add(ticketNatureEnumPropertyDef);
            // Each enum item id is a fixed Guid. It identifies the same item across deployments,
            // so it must not change once data refers to it.
            var natureItem = ticketNatureEnumPropertyDef.AddItem(TicketNatureNoneEnumItemId, TicketNatureNoneText);
            modelObjects.Add(natureItem);
            natureItem = ticketNatureEnumPropertyDef.AddItem(TicketNatureAdditionEnumItemId, TicketNatureAdditionText);
            modelObjects.Add(natureItem);
            natureItem = ticketNatureEnumPropertyDef.AddItem(TicketNatureChangingEnumItemId, TicketNatureChangingText);
            modelObjects.Add(natureItem);
            natureItem = ticketNatureEnumPropertyDef.AddItem(TicketNatureDeletionEnumItemId, TicketNatureDeletionText);
            modelObjects.Add(natureItem);

            // Create text property definition Ticket initiator.
            IStringPropertyDefinition ticketInitiatorStringPropDef = registry.PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.CreateStringPropertyDefinition(TicketInitiatorStringPropertyDefinitionId, commonPropDefGroup,
                "Инициатор", "@TicketInitiator");
            modelObjects.Add(ticketInitiatorStringPropDef);

            // Create text property definition Ticket current accountable user.
            IStringPropertyDefinition ticketCurrentAccountableUserStringPropDef = registry.PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.CreateStringPropertyDefinition(TicketCurrentAccountableUserStringPropertyDefinitionId, commonPropDefGroup,
                "Текущий ответственный", "@TicketCurrentAccountableUser");
            modelObjects.Add(ticketCurrentAccountableUserStringPropDef);

            // Creates enumeration property definition Ticket status.
            IEnumPropertyDefinition ticketStatusEnumPropertyDef = registry.PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.CreateEnumPropertyDefinition(TicketStatusEnumPropertyDefinitionId, commonPropDefGroup,
                "Состояние", "@TicketStatus");
            modelObjects.Add(ticketStatusEnumPropertyDef);
            // Seven status items are added, covering every TicketStatus value used by the process
            // steps below. A status used in the process needs a matching item here.
            var statusItem = ticketStatusEnumPropertyDef.AddItem(TicketStatusNoneEnumItemId, TicketStatusNoneText);
            modelObjects.Add(statusItem);
            statusItem = ticketStatusEnumPropertyDef.AddItem(TicketStatusInactiveEnumItemId, TicketStatusInactiveText);
            modelObjects.Add(statusItem);
            statusItem = ticketStatusEnumPropertyDef.AddItem(TicketStatusCanceledEnumItemId, TicketStatusCanceledText);
            modelObjects.Add(statusItem);
            statusItem = ticketStatusEnumPropertyDef.AddItem(TicketStatusActiveEnumItemId, TicketStatusActiveText);
            modelObjects.Add(statusItem);
            statusItem = ticketStatusEnumPropertyDef.AddItem(TicketStatusReturnedEnumItemId, TicketStatusReturnedText);
            modelObjects.Add(statusItem);
            statusItem = ticketStatusEnumPropertyDef.AddItem(TicketStatusRejectedEnumItemId, TicketStatusRejectedText);
            modelObjects.Add(statusItem);
            statusItem = ticketStatusEnumPropertyDef.AddItem(TicketStatusCompletedEnumItemId, TicketStatusCompletedText);
            modelObjects.Add(statusItem);

            // Creates enumeration property definition Ticket priority.
            IEnumPropertyDefinition ticketPriorityEnumPropertyDef = registry.PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.CreateEnumPropertyDefinition(TicketPriorityEnumPropertyDefinitionId, commonPropDefGroup,
                "Приоритет", "@TicketPriority");
            modelObjects.Add(ticketPriorityEnumPropertyDef);
            var priorityItem = ticketPriorityEnumPropertyDef.AddItem(TicketPriorityNoneEnumItemId, "Не указан");
            modelObjects.Add(priorityItem);
            priorityItem = ticketPriorityEnumPropertyDef.AddItem(TicketPriorityLowEnumItemId, TicketPriorityLowText);
            modelObjects.Add(priorityItem);
            priorityItem = ticketPriorityEnumPropertyDef.AddItem(TicketPriorityMediumEnumItemId, TicketPriorityMediumText);
            modelObjects.Add(priorityItem);
            priorityItem = ticketPriorityEnumPropertyDef.AddItem(TicketPriorityHighEnumItemId, TicketPriorityHighText);
            modelObjects.Add(priorityItem);
            priorityItem = ticketPriorityEnumPropertyDef.AddItem(TicketPriorityMaximumEnumItemId, TicketPriorityMaximumText);
            modelObjects.Add(priorityItem);

            // Create date and time property definition Planned date of completion.
            IDateTimePropertyDefinition plannedDateOfCompletionDateTimePropertyDef = registry.PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.CreateDateTimePropertyDefinition(PlannedDateOfCompletionDateTimePropertyDefinitionId, commonPropDefGroup,
                "Планируемая дата завершения", "@PlannedDateOfCompletion");
            modelObjects.Add(plannedDateOfCompletionDateTimePropertyDef);

            // Get standard property Date of creation.
            IDateTimePropertyDefinition dateOfCreationPropDef = registry.PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.DateOfCreationPropDef;

            // Create concept Ticket.
            IConcept ticketConcept = registry.PropertiesModelRegistry.ConceptsPackageRegistry.NameAndDescriptionConcept.CreateSubConcept(TicketsConceptId, "Заявка", "@Ticket");
            modelObjects.Add(ticketConcept);

            // Add indexable property source for property Number.
            IPropertySource numberPropSource = ticketConcept.CreatePropertySource(numberStringPropertyDef,
                CoreObjectStorageType.Persistent);
            modelObjects.Add(numberPropSource);
            // The concept property source is what carries per-concept flags such as IsIndexable
            // and IsHidden. It is fetched for each source and kept as well.
            IConceptPropertySource conceptNumberPropSource = ticketConcept.GetConceptPropertySource(numberPropSource);
            modelObjects.Add(conceptNumberPropSource);
            // Number is the only newly created property that is indexable. The other ticket fields
            // get plain relational sources.
            conceptNumberPropSource.IsIndexable = true;

            // Add property source for property Ticket nature.
            IPropertySource ticketNaturePropSource = ticketConcept.CreatePropertySource(ticketNatureEnumPropertyDef,
                CoreObjectStorageType.Persistent);
            modelObjects.Add(ticketNaturePropSource);
            IConceptPropertySource conceptTicketNaturePropSource = ticketConcept.GetConceptPropertySource(ticketNaturePropSource);
            modelObjects.Add(conceptTicketNaturePropSource);

            // Add property source for property Ticket initiator.
            IPropertySource ticketInitiatorPropSource = ticketConcept.CreatePropertySource(ticketInitiatorStringPropDef,
                CoreObjectStorageType.Persistent);
            modelObjects.Add(ticketInitiatorPropSource);
            IConceptPropertySource conceptTicketInitiatorPropSource = ticketConcept.GetConceptPropertySource(ticketInitiatorPropSource);
            modelObjects.Add(conceptTicketInitiatorPropSource);

            // Add property source for property Ticket current accountable user.
            IPropertySource ticketCurrentAccountableUserPropSource = 
                ticketConcept.CreatePropertySource(ticketCurrentAccountableUserStringPropDef, CoreObjectStorageType.Persistent);
            modelObjects.Add(ticketCurrentAccountableUserPropSource);
            IConceptPropertySource conceptTicketCurrentAccountableUserPropSource =
                ticketConcept.GetConceptPropertySource(ticketCurrentAccountableUserPropSource);
            modelObjects.Add(conceptTicketCurrentAccountableUserPropSource);

            // Add property source for property Ticket status.
            IPropertySource ticketStatusPropSource = ticketConcept.CreatePropertySource(ticketStatusEnumPropertyDef,
                CoreObjectStorageType.Persistent);
            modelObjects.Add(ticketStatusPropSource);
            IConceptPropertySource conceptTicketStatusPropSource = ticketConcept.GetConceptPropertySource(ticketStatusPropSource);
            modelObjects.Add(conceptTicketStatusPropSource);

            // Add property source for property Date of creation.
            IPropertySource dateOfCreationPropSource = ticketConcept.CreatePropertySource(dateOfCreationPropDef,
                CoreObjectStorageType.Persistent);
            modelObjects.Add(dateOfCreationPropSource);
            IConceptPropertySource conceptDateOfCreationPropSource = ticketConcept.GetConceptPropertySource(dateOfCreationPropSource);
            modelObjects.Add(conceptDateOfCreationPropSource);

            // Add property source for property Ticket priority.
            IPropertySource ticketPriorityPropSource = ticketConcept.CreatePropertySource(ticketPriorityEnumPropertyDef,
                CoreObjectStorageType.Persistent);
            modelObjects.Add(ticketPriorityPropSource);
            IConceptPropertySource conceptTicketPriorityPropSource = ticketConcept.GetConceptPropertySource(ticketPriorityPropSource);
            modelObjects.Add(conceptTicketPriorityPropSource);

            // Add property source for property Planned date of completion.
            IPropertySource plannedDateOfCompletionPropSource = ticketConcept.CreatePropertySource(plannedDateOfCompletionDateTimePropertyDef,
                CoreObjectStorageType.Persistent);
            modelObjects.Add(plannedDateOfCompletionPropSource);
            IConceptPropertySource conceptPlannedDateOfCompletionPropSource = ticketConcept.GetConceptPropertySource(plannedDateOfCompletionPropSource);
            modelObjects.Add(conceptPlannedDateOfCompletionPropSource);

            // Conceal property Description.
            IRtfPropertyDefinition descriptionRtfProperyDef = registry.PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.DescriptionPropDef;
            // Description and Name come from NameAndDescriptionConcept, the parent concept, so
            // their sources are fetched, not created. They are still added to the list so they
            // become permanent.
            IPropertySource descriptionRtfProperySource = ticketConcept.GetPropertySource(descriptionRtfProperyDef);
            modelObjects.Add(descriptionRtfProperySource);
            IConceptPropertySource conceptDescriptionRtfProperySource = ticketConcept.GetConceptPropertySource(descriptionRtfProperySource);
            modelObjects.Add(conceptDescriptionRtfProperySource);
            // Description is hidden only on the Ticket concept's own view of the source. The
            // shared definition keeps its normal setting.
            conceptDescriptionRtfProperySource.IsHidden = true;

            // Add indexable property source for property Name.
            IStringPropertyDefinition commentStringProperyDef = registry.PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.NamePropDef;
            IPropertySource commentStringProperySource = ticketConcept.GetPropertySource(commentStringProperyDef);
            modelObjects.Add(commentStringProperySource);
            IConceptPropertySource conceptCommentPropertySource = ticketConcept.GetConceptPropertySource(commentStringProperySource);
            modelObjects.Add(conceptCommentPropertySource);
            // Name is marked indexable, the same as Number. Both are text fields a ticket is
            // looked up by.
            conceptCommentPropertySource.IsIndexable = true;

            // Makes all created objects permanent.
            foreach (IModelObject model in modelObjects)
                MakePermanent(model);
        }

        /// <summary>
        /// Sets model objects to the permanent mode.
        /// </summary>
        /// <param name="modelObject">The model object.</param>
        private static void MakePermanent(IModelObject modelObject)
        {
            // Permanence is set on the object's Data, not on the wrapper itself.
            modelObject.Data.SetPermanent();
        }

        /// <summary>
        /// Make model classes created by TicketModelRegistry permanent.
        /// </summary>
        /// <param name="registry">The model registry.</param>
        private static void MakeBusinessProcessDefinitionsPermanent(ITicketsModelRegistry registry)
        {
            // These calls mark the definition classes created through the registry as permanent.
            // Each one works on a runtime class, not on an instance.
            registry.MakePermanent(BusinessProcessDefinitionData.RunTimeClass());
            registry.MakePermanent(FinishEventDefinitionData.RunTimeClass());
            registry.MakePermanent(GatewayDefinitionData.RunTimeClass());
            registry.MakePermanent(LaneDefinitionData.RunTimeClass());
            registry.MakePermanent(SequenceFlowDefinitionData.RunTimeClass());
            registry.MakePermanent(StartEventDefinitionData.RunTimeClass());
            registry.MakePermanent(UserTaskDefinitionData.RunTimeClass());
        }

        /// <summary>
        /// Creates the default tickets business process.
        /// </summary>
        /// <param name="registry">Tickets registry to map all required objects.</param>
        private static void BuildDefaultBusinessProcess(ITicketsModelRegistry registry)
        {
            // Initiation.
            registry.CommonModelRegistry.CreateNumerator(registry.TicketsManager, "[counter:d9]", TicketsManager.SequenceId);
            IBusinessProcessDefinition businessProcessDefinition = registry.CreateBusinessProcessDefinition();

            // Lane permissions differ: the initiator may delete, the executor may edit properties,
            // and the approver and finisher lanes get none.
            ILaneDefinition initiatorLaneDefinition = registry.CreateLaneDefinition(businessProcessDefinition, LaneDefinitionType.Other, LaneDefinition.NatureInitiation, LanePermissions.Deletion);
            IStartEventDefinition startEventDefinition = registry.CreateStartEventDefinition(initiatorLaneDefinition);

            // Activation has no command, an icon code of 0 and no notification. The start event
            // enters it directly, and it leaves the ticket Inactive until gateway_1 decides.
            IUserTaskDefinition ticketActivation = registry.CreateUserTaskDefinition(TicketsStringResources.UserTaskNameTicketActivation, initiatorLaneDefinition, null, 0, TicketStatus.Inactive, null, null, BusinessProcessItemDefinitionOptions.None);
            startEventDefinition.AddToNextNodes(ticketActivation);

            // gateway_1 chooses between taking the ticket into work and canceling it. Both edges
            // are added after the executor's first task exists.
            IGatewayDefinition gateway_1 = registry.CreateGatewayDefinition(initiatorLaneDefinition);
            ticketActivation.AddToNextNodes(gateway_1);

            IFinishEventDefinition ticketCanceledFinishEvent = registry.CreateFinishEventDefinition(initiatorLaneDefinition,
                                                                                                    TicketsStringResources.CommandNameCancel,
                                                                                                    IconCodeCancel,
                                                                                                    TicketStatus.Canceled,
                                                                                                    string.Format(TicketsStringResources.NotificationCancelledFoundation, "%ActionExecuterName%"),
                                                                                                    TicketsStringResources.NotificationHeaderCancelled,
                                                                                                    BusinessProcessItemDefinitionOptions.IsUserCommentNeeded);

            // Execution.
            string notificationMessage_1 = string.Format(TicketsStringResources.NotificationTaskExecutedFoundation, "%ActionExecuterName%", "%CurrentUserTaskName%");
            string notificationHeader_1 = TicketsStringResources.NotificationHeaderTaskExecuted;
            ILaneDefinition executorLaneDefinition = registry.CreateLaneDefinition(businessProcessDefinition, LaneDefinitionType.Execution, LaneDefinition.NatureExecution, LanePermissions.EditingProperties);
            // Only this task sets the date of start on execute. Later returns that loop back to
            // executeWork do not reset it.
            IUserTaskDefinition takeInWorkExecutor = registry.CreateUserTaskDefinition(TicketsStringResources.UserTaskNameTakeInWorkExecutor, executorLaneDefinition, TicketsStringResources.CommandNameActivate, IconCodeActivate, TicketStatus.Active, notificationMessage_1, notificationHeader_1, BusinessProcessItemDefinitionOptions.SetDateOfStartOnExecute);
            gateway_1.AddToNextNodes(takeInWorkExecutor);
            // ticketCanceledFinishEvent is one shared instance. It is reached both from here and
            // from gateway_3, so changing its command, status or comment option changes both
            // paths.
            gateway_1.AddToNextNodes(ticketCanceledFinishEvent);

            IUserTaskDefinition executeWork = registry.CreateUserTaskDefinition(TicketsStringResources.UserTaskNameExecuteWork, executorLaneDefinition, TicketsStringResources.CommandNameTakeInWork, IconCodeTakeInWork, TicketStatus.Active, notificationMessage_1, notificationHeader_1, BusinessProcessItemDefinitionOptions.None);
            takeInWorkExecutor.AddToNextNodes(executeWork);

            IGatewayDefinition gateway_2 = registry.CreateGatewayDefinition(executorLaneDefinition);
            executeWork.AddToNextNodes(gateway_2);

            // This message names the item owner instead of the current task. Both fix tasks use
            // it.
            string notificationMessage_2 = string.Format(TicketsStringResources.NotificationReturnedFoundation, "%ActionExecuterName%", "%TargetItemOwnerName%");
            // fix sits in the initiator lane, so a return from execution lands with the initiator.
            // It is created before gateway_2 so that gateway_2 can point to it.
            IUserTaskDefinition fix = registry.CreateUserTaskDefinition(TicketsStringResources.UserTaskNameFix, initiatorLaneDefinition, TicketsStringResources.CommandNameReturn, IconCodeReturn, TicketStatus.Returned, notificationMessage_2, TicketsStringResources.NotificationHeaderReturned, BusinessProcessItemDefinitionOptions.IsUserCommentNeeded);
            IGatewayDefinition gateway_3 = registry.CreateGatewayDefinition(initiatorLaneDefinition);
            fix.AddToNextNodes(gateway_3);

            // The initiator's confirm does not ask for a comment, while confirmReturn2 does.
            // Return, reject and cancel all require one.
            ISequenceFlowDefinition confirmReturn = registry.CreateSequenceFlowDefinition(TicketsStringResources.CommandNameConfirm, IconCodeConfirm, initiatorLaneDefinition, BusinessProcessItemDefinitionOptions.None);
            // This edge loops back to executeWork, so the graph has a cycle. Code that walks the
            // nodes must not assume it ends.
            confirmReturn.AddToNextNodes(executeWork);

            gateway_3.AddToNextNodes(confirmReturn);
            // This is the second edge into the same Canceled event. After a return, the initiator
            // can either confirm or cancel.
            gateway_3.AddToNextNodes(ticketCanceledFinishEvent);

            // Approving.
            IFinishEventDefinition ticketRejectedFinishEvent = registry.CreateFinishEventDefinition(executorLaneDefinition,
                                                                                                    TicketsStringResources.CommandNameReject,
                                                                                                    IconCodeReject,
                                                                                                    TicketStatus.Rejected,
                                                                                                    string.Format(TicketsStringResources.NotificationRejectedFoundation, "%ActionExecuterName%"),
                                                                                                    TicketsStringResources.NotificationHeaderRejected,
                                                                                                    BusinessProcessItemDefinitionOptions.IsUserCommentNeeded);

            // Approving is the only lane of type Approving. Initiation and finishing both use
            // Other and are told apart by their nature.
            ILaneDefinition approverLaneDefinition = registry.CreateLaneDefinition(businessProcessDefinition, LaneDefinitionType.Approving, LaneDefinition.NatureApproving, LanePermissions.None);
            // The approver takes the ticket with the Confirm command and must comment. The next
            // task, approve, uses the take-in-work command.
            IUserTaskDefinition takeInWorkApprover = registry.CreateUserTaskDefinition(TicketsStringResources.UserTaskNameTakeInWorkApprover, approverLaneDefinition, TicketsStringResources.CommandNameConfirm, IconCodeConfirm, TicketStatus.Active, notificationMessage_1, notificationHeader_1, BusinessProcessItemDefinitionOptions.IsUserCommentNeeded);
            gateway_2.AddToNextNodes(takeInWorkApprover);
            gateway_2.AddToNextNodes(fix);
            // gateway_2 offers three exits after execution: send to approval, return to the
            // initiator, or reject. ticketRejectedFinishEvent is shared with gateway_5.
            gateway_2.AddToNextNodes(ticketRejectedFinishEvent);

            IUserTaskDefinition approve = registry.CreateUserTaskDefinition(TicketsStringResources.UserTaskNameApprove, approverLaneDefinition, TicketsStringResources.CommandNameTakeInWork, IconCodeTakeInWork, TicketStatus.Active, notificationMessage_1, notificationHeader_1, BusinessProcessItemDefinitionOptions.None);
            takeInWorkApprover.AddToNextNodes(approve);

            IGatewayDefinition gateway_4 = registry.CreateGatewayDefinition(approverLaneDefinition);
            approve.AddToNextNodes(gateway_4);

            // fix_2 has the same task name as fix but sits in the executor lane. It receives
            // returns from approval.
            IUserTaskDefinition fix_2 = registry.CreateUserTaskDefinition(TicketsStringResources.UserTaskNameFix, executorLaneDefinition, TicketsStringResources.CommandNameReturn, IconCodeReturn, TicketStatus.Returned, notificationMessage_2, TicketsStringResources.NotificationHeaderReturned, BusinessProcessItemDefinitionOptions.IsUserCommentNeeded);
            IGatewayDefinition gateway_5 = registry.CreateGatewayDefinition(executorLaneDefinition);
            fix_2.AddToNextNodes(gateway_5);

            ISequenceFlowDefinition confirmReturn2 = registry.CreateSequenceFlowDefinition(TicketsStringResources.CommandNameConfirm, IconCodeConfirm, executorLaneDefinition, BusinessProcessItemDefinitionOptions.IsUserCommentNeeded);
            // This loops back to approve, forming a second cycle between the approver and executor
            // lanes.
            confirmReturn2.AddToNextNodes(approve);

            gateway_5.AddToNextNodes(confirmReturn2);
            gateway_5.AddToNextNodes(fix);
            // From gateway_5 the executor can confirm back to approval, pass the ticket on to the
            // initiator's fix task, or reject. A return from approval can therefore travel all the
            // way back to the initiator.
            gateway_5.AddToNextNodes(ticketRejectedFinishEvent);

            // Finishing.
            ILaneDefinition finisherLaneDefinition = registry.CreateLaneDefinition(businessProcessDefinition, LaneDefinitionType.Other, LaneDefinition.NatureFinish, LanePermissions.None);
            IFinishEventDefinition ticketCompletedFinishEvent = 
                registry.CreateFinishEventDefinition(finisherLaneDefinition, TicketsStringResources.CommandNameConfirm, IconCodeConfirm, TicketStatus.Completed, notificationMessage_1, notificationHeader_1, BusinessProcessItemDefinitionOptions.IsUserCommentNeeded | BusinessProcessItemDefinitionOptions.SetDateOfCompletionOnExecute);
            gateway_4.AddToNextNodes(ticketCompletedFinishEvent);
            // The other exit from approval returns the ticket to the executor through fix_2.
            gateway_4.AddToNextNodes(fix_2);

            // Only the Completed event becomes the process finish event. The Canceled and Rejected
            // finish events also end the flow, but they are not assigned here.
            businessProcessDefinition.Data.FinishEvent = ticketCompletedFinishEvent.Data;
        }

        /// <summary>
        /// Creates the default notification system.
        /// </summary>
        /// <param name="registry">The ticket model registry.</param>
        private static void CreateNotificationSystem(ITicketsModelRegistry registry)
        {
            INotificationsModelRegistry notificationsModelRegistry = registry.PropertiesModelRegistry.SecurityModelRegistry.NotificationsModelRegistry;

            // Mail and pop-up notification systems are both attached to the same shared
            // NotificationSystem. Their order here does not depend on each other in this code.
            notificationsModelRegistry.CreateMailNotificationSystem(notificationsModelRegistry.NotificationSystem);
            notificationsModelRegistry.CreateToastNotificationSystem(notificationsModelRegistry.NotificationSystem);
        }
    }
}
