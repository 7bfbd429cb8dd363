/*
 * Runs as a background job that finds one structure item in the session's object store and
 * attaches event handlers to it. Later renames, deletion and changes to its child collections are
 * then sent as progress text through the events hub. The constructor only stores the session, the
 * item identifier and the hub. All the work happens in JobAction, which resolves the object, tests
 * its kind in a fixed order and wires handlers for the first kind that matches. The handlers
 * capture the object and the hub, so they keep reporting after JobAction has returned.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.BackgroundTask;
using Welletec.Polynom.Web.Api.Infrastructure.Worker;
using Welletec.Polynom.Web.Localization.Resources;
using System.Threading;

using IdentifiableObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.BackgroundTask
{    
    public class SubscribeOnStructureItemJob : Job
    {
        /// <summary>
        /// Session whose object store resolves the item identifier into a live API object.
        /// </summary>
        private readonly ISession _session;

        /// <summary>
        /// Object id and type id of the item to watch; JobAction combines both into an
        /// ApiObjectIdentifier.
        /// </summary>
        private IdentifiableObject StructureItemId { get; }

        /// <summary>
        /// Receives every progress message, both the not-found error and all event notifications.
        /// </summary>
        private IPolynomApiEventsHub PolynomApiEventsHub { get; }

        public SubscribeOnStructureItemJob(ISession session, IdentifiableObject structureItemId, IPolynomApiEventsHub polynomApiEventsHub)
        {
            _session = session;
            StructureItemId = structureItemId;
            PolynomApiEventsHub = polynomApiEventsHub;
        }

        /// <summary>
        /// Subscribes rather than polls: the method returns right after attaching handlers, and all
        /// later reporting comes from the event callbacks.
        /// </summary>
        protected override void JobAction(CancellationToken cancellationToken)
        {
            // Set before the lookup, so a failed lookup moves the status from InProgress to Fail.
            // Every successful branch leaves it at InProgress within this method.
            BackgroundTaskStatus = BackgroundTaskStatus.InProgress;

            // The type id is cast to int for the identifier. For example, ObjectId 42 with TypeId
            // 3 looks up the object keyed by (42, 3).
            var apiObject = _session.Objects.Get<IApiObject>(ApiObjectIdentifier.Create(
                StructureItemId.ObjectId,
                (int)StructureItemId.TypeId));
            // A null result counts as not found: the job fails, a localized error goes to the hub,
            // and no handlers are attached.
            if (apiObject == null)
            {
                BackgroundTaskStatus = BackgroundTaskStatus.Fail;
                PolynomApiEventsHub.BackgroundTaskProgress(ErrorStrings.StructureItemNotFound);
                return;
            }

            // The checks run in this order and each branch returns, so an object matching several
            // interfaces only gets the handlers of the first match.
            if (apiObject is IReference reference)
            {
                reference.PropertyChanged += (c, @event) =>
                {
                    // Only changes to the Name property are reported; all other property
                    // notifications are ignored. For ObjectId 42 and ObjectType 3 the message
                    // reads "NameChanged in [42:3]".
                    if (@event.PropertyName == "Name")
                        PolynomApiEventsHub.BackgroundTaskProgress(
                            $"NameChanged in [{reference.ObjectId}:{(int)reference.ObjectType}]");
                };
                // Deletion is reported for every Deleted event, with the ids read from the
                // captured object.
                reference.Deleted += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"ObjectDeleted [{reference.ObjectId}:{(int)reference.ObjectType}]");
                // For a reference, only its Catalogs collection is watched.
                reference.Catalogs.CollectionChanged += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"CollectionChanged in [{reference.ObjectId}:{(int)reference.ObjectType}]");
                return;
            }

            if (apiObject is IGroup group)
            {
                group.PropertyChanged += (c, @event) =>
                {
                    if (@event.PropertyName == "Name")
                        PolynomApiEventsHub.BackgroundTaskProgress(
                            $"NameChanged in [{group.ObjectId}:{(int)group.ObjectType}]");
                };
                group.Deleted += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"ObjectDeleted [{group.ObjectId}:{(int)group.ObjectType}]");
                // Elements and Groups send identical text, so a receiver cannot tell which of the
                // two collections changed.
                group.Elements.CollectionChanged += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"CollectionChanged in [{group.ObjectId}:{(int)group.ObjectType}]");
                group.Groups.CollectionChanged += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"CollectionChanged in [{group.ObjectId}:{(int)group.ObjectType}]");
                return;
            }

            if (apiObject is ICatalog catalog)
            {
                catalog.PropertyChanged += (c, @event) =>
                {
                    if (@event.PropertyName == "Name")
                        PolynomApiEventsHub.BackgroundTaskProgress(
                            $"NameChanged in [{catalog.ObjectId}:{(int)catalog.ObjectType}]");
                };
                catalog.Deleted += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"ObjectDeleted [{catalog.ObjectId}:{(int)catalog.ObjectType}]");
                // For a catalog, only its Groups collection is watched.
                catalog.Groups.CollectionChanged += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"CollectionChanged in [{catalog.ObjectId}:{(int)catalog.ObjectType}]");
                return;
            }

            if (apiObject is IDocumentGroup documentGroup)
            {
                documentGroup.PropertyChanged += (c, @event) =>
                {
                    if (@event.PropertyName == "Name")
                        PolynomApiEventsHub.BackgroundTaskProgress(
                            $"NameChanged in [{documentGroup.ObjectId}:{(int)documentGroup.ObjectType}]");
                };
                documentGroup.Deleted += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"ObjectDeleted [{documentGroup.ObjectId}:{(int)documentGroup.ObjectType}]");
                // Documents and DocumentGroups both send the same CollectionChanged message.
                documentGroup.Documents.CollectionChanged += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"CollectionChanged in [{documentGroup.ObjectId}:{(int)documentGroup.ObjectType}]");
                documentGroup.DocumentGroups.CollectionChanged += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"CollectionChanged in [{documentGroup.ObjectId}:{(int)documentGroup.ObjectType}]");
                return;
            }

            if (apiObject is IDocumentCatalog documentCatalog)
            {
                documentCatalog.PropertyChanged += (c, @event) =>
                {
                    if (@event.PropertyName == "Name")
                        PolynomApiEventsHub.BackgroundTaskProgress(
                            $"NameChanged in [{documentCatalog.ObjectId}:{(int)documentCatalog.ObjectType}]");
                };
                documentCatalog.Deleted += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"ObjectDeleted [{documentCatalog.ObjectId}:{(int)documentCatalog.ObjectType}]");
                documentCatalog.DocumentGroups.CollectionChanged += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"CollectionChanged in [{documentCatalog.ObjectId}:{(int)documentCatalog.ObjectType}]");
                return;
            }

            if (apiObject is IViewpointGroup viewpointGroup)
            {
                viewpointGroup.PropertyChanged += (c, @event) =>
                {
                    if (@event.PropertyName == "Name")
                        PolynomApiEventsHub.BackgroundTaskProgress(
                            $"NameChanged in [{viewpointGroup.ObjectId}:{(int)viewpointGroup.ObjectType}]");
                };
                viewpointGroup.Deleted += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"ObjectDeleted [{viewpointGroup.ObjectId}:{(int)viewpointGroup.ObjectType}]");
                // Viewpoints and ViewpointGroups are both watched and report with identical text.
                viewpointGroup.Viewpoints.CollectionChanged += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"CollectionChanged in [{viewpointGroup.ObjectId}:{(int)viewpointGroup.ObjectType}]");
                viewpointGroup.ViewpointGroups.CollectionChanged += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"CollectionChanged in [{viewpointGroup.ObjectId}:{(int)viewpointGroup.ObjectType}]");
                return;
            }

            // This is the last check and has no return. If none of the branches matches, no
            // handlers are attached and the status stays InProgress.
            if (apiObject is IViewpointCatalog viewpointCatalog)
            {
                viewpointCatalog.PropertyChanged += (c, @event) =>
                {
                    if (@event.PropertyName == "Name")
                        PolynomApiEventsHub.BackgroundTaskProgress(
                            $"NameChanged in [{viewpointCatalog.ObjectId}:{(int)viewpointCatalog.ObjectType}]");
                };
                viewpointCatalog.Deleted += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"ObjectDeleted [{viewpointCatalog.ObjectId}:{(int)viewpointCatalog.ObjectType}]");
                viewpointCatalog.ViewpointGroups.CollectionChanged += (c, i) => PolynomApiEventsHub.BackgroundTaskProgress(
                    $"CollectionChanged in [{viewpointCatalog.ObjectId}:{(int)viewpointCatalog.ObjectType}]");
            }
        }

        /// <summary>
        /// The body is empty, so the handlers attached in JobAction are not removed here.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
