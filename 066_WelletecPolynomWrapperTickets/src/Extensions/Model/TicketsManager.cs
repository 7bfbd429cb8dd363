/*
 * Exposes the ticket model's shared entry points: category views whose Tickets collections back
 * the All/My* properties, pass-throughs to the registry that create tickets, messages and logs,
 * and two cached flags about the current user's administrative rights. Categories and the
 * migration manager are built on first read through the registry's TicketsModelFactory and then
 * reused. The two flags are calculated members tied to the publishers that the Get* methods list.
 * The edit flag reads the tickets-administrator flag, so evaluating it can also create that second
 * member.
 */
namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Welletec.Polynom.Common.Subscriptions;
  using Welletec.Polynom.Engine.Core;
  using Welletec.Polynom.Wrapper.Common;
  using Welletec.Polynom.Wrapper.Common.Extensions.Model;
  using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
  using Welletec.Polynom.Wrapper.Common.Extensions.Model.Numerators;
  using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
  using Welletec.Polynom.Wrapper.Security.Extensions.Model;
  using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Categories;
  using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess;
  using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketsLogs;

  /// <summary>
  /// The same registry is handed to the base class and kept here, so every lazily built member and
  /// category comes from that one registry.
  /// </summary>
  public class TicketsManager : ModelObject, ITicketsManager
  {
    public const string DefaultCounterTemplate = "[counter:d9]";

    private readonly ITicketsModelRegistry _registry;
#pragma warning disable SA1305
    /// <summary>
    /// Copied from the registry once in the constructor and used to build the edit-rights member.
    /// </summary>
    private readonly IMembersFactory _membersFactory;
#pragma warning restore SA1305

    /// <summary>
    /// Both calculated members stay null until their property is first read, then hold the member
    /// whose Value is returned on later reads.
    /// </summary>
    private ICalculatedMember<bool> _canCurrentUserEditTicketsAsAdministratorMember;
    private ICalculatedMember<bool> _isCurrentUserTicketsAdministratorMember;

    /// <summary>
    /// Each category stays null until its property is first read; afterwards that same instance is
    /// returned.
    /// </summary>
    private ITicketsCategory _allTicketsCategory;
    private ITicketsCategory _myFinishedTicketsCategory;
    private ITicketsCategory _myInactiveTicketsCategory;
    private ITicketsCategory _myIncomingTicketsCategory;
    private ITicketsCategory _myOutgoingTicketsCategory;
    private ITicketsCategory _myProcessedTicketsCategory;
    private ITicketsCategory _myRelatedTicketsCategory;

    private ITicketMigrationManager _ticketMigrationManager;

    public TicketsManager(ITicketsManagerData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
      : base(data, subscriptionsManager, registry)
    {
      this._registry = registry;
      this._membersFactory = this._registry.MembersFactory;
    }

    /// <summary>
    /// The constructor only accepts ITicketsManagerData, so this cast of the base data matches what
    /// was passed in.
    /// </summary>
    public new ITicketsManagerData Data => (ITicketsManagerData)base.Data;

    /// <summary>
    /// Reading this creates the all-tickets category on first use.
    /// </summary>
    public IModelCollection<ITicket> AllTickets => this.AllTicketsCategory.Tickets;

    INumeratorOwnerData INumeratorOwner.Data => this.Data;

    /// <summary>
    /// Unlike the categories, this is not cached: the factory is called again with the stored
    /// numerator data on every read.
    /// </summary>
    public INumerator Numerator => this._registry.CommonModelRegistry.ModelObjectsFactory.CreateNumerator(this.Data.Numerator);

    public IModelCollection<ITicket> MyRelatedTickets => this.MyRelatedTicketsCategory.Tickets;

    public IModelCollection<ITicket> MyInactiveTickets => this.MyInactiveTicketsCategory.Tickets;

    public IModelCollection<ITicket> MyOutgoingTickets => this.MyOutgoingTicketsCategory.Tickets;

    public IModelCollection<ITicket> MyFinishedTickets => this.MyFinishedTicketsCategory.Tickets;

    public IModelCollection<ITicket> MyIncomingTickets => this.MyIncomingTicketsCategory.Tickets;

    public IModelCollection<ITicket> MyProcessedTickets => this.MyProcessedTicketsCategory.Tickets;

    /// <summary>
    /// On first read the member is built with the calculation method and the publisher-list method
    /// below, under this property's name; later reads go straight to the stored member's Value.
    /// </summary>
    public bool CanCurrentUserEditTicketsAsAdministrator => (this._canCurrentUserEditTicketsAsAdministratorMember ?? (this._canCurrentUserEditTicketsAsAdministratorMember = this._membersFactory.CreateCalculatedMember(this, this.CalculateCanCurrentUserEditTicketsAsAdministrator, nameof(this.CanCurrentUserEditTicketsAsAdministrator), this.GetPublishersCanCurrentUserEditTicketsAsAdministrator))).Value;

    public bool IsCurrentUserTicketsAdministrator => (this._isCurrentUserTicketsAdministratorMember ?? (this._isCurrentUserTicketsAdministratorMember = this._registry.MembersFactory.CreateCalculatedMember(this, this.CalculateIsCurrentUserTicketsAdministrator, nameof(this.IsCurrentUserTicketsAdministrator), this.GetPublishersIsCurrentUserTicketsAdministrator))).Value;

    public ITicket CreateTicket(string structureItemLocation)
    {
      // Local wall-clock time, not UTC, becomes the creation time handed to the registry.
      DateTime currentTime = DateTime.Now;
      return this._registry.CreateTicket(structureItemLocation, currentTime);
    }

    public ITicketStructureItemContextStorage GetAccountableUsersSettingsFor(IStructureItem structureItem)
    {
      return this._registry.EnsureTicketAccountableUsersInfoStorage(structureItem);
    }

    public ITicketsLog GetTicketsLog(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IClassificationItem sourceObject)
    {
      return this._registry.GetTicketsLog(sourceObject);
    }

    public ITicketMessage CreateTicketMessage(ITicketMessagesOwner ticketMessagesOwner, TicketMessageType messageType, string body, string header, DateTime dateOfCreation, bool isEdited, IUser author)
    {
      return this._registry.CreateTicketMessage(ticketMessagesOwner, messageType, body, header, dateOfCreation, isEdited, author);
    }

    public static Guid SequenceId = Guid.Parse("235FA849-8807-408C-9C57-F684D46B55CB");

    public ITicketMigrationManager TicketMigrationManager => this._ticketMigrationManager ?? (this._ticketMigrationManager = this._registry.TicketsModelFactory.CreateTicketMigrationManager());

    /// <summary>
    /// Each category factory receives this manager, so the category can reach back to it.
    /// </summary>
    public ITicketsCategory AllTicketsCategory => this._allTicketsCategory ?? (this._allTicketsCategory = this._registry.TicketsModelFactory.CreateAllTicketsCategory(this));

    public ITicketsCategory MyRelatedTicketsCategory => this._myRelatedTicketsCategory ?? (this._myRelatedTicketsCategory = this._registry.TicketsModelFactory.CreateMyRelatedTicketsCategory(this));

    public ITicketsCategory MyInactiveTicketsCategory => this._myInactiveTicketsCategory ?? (this._myInactiveTicketsCategory = this._registry.TicketsModelFactory.CreateMyInactiveTicketsCategory(this));

    public ITicketsCategory MyOutgoingTicketsCategory => this._myOutgoingTicketsCategory ?? (this._myOutgoingTicketsCategory = this._registry.TicketsModelFactory.CreateMyOutgoingTicketsCategory(this));

    public ITicketsCategory MyFinishedTicketsCategory => this._myFinishedTicketsCategory ?? (this._myFinishedTicketsCategory = this._registry.TicketsModelFactory.CreateMyFinishedTicketsCategory(this));

    public ITicketsCategory MyIncomingTicketsCategory => this._myIncomingTicketsCategory ?? (this._myIncomingTicketsCategory = this._registry.TicketsModelFactory.CreateMyIncomingTicketsCategory(this));

    public ITicketsCategory MyProcessedTicketsCategory => this._myProcessedTicketsCategory ?? (this._myProcessedTicketsCategory = this._registry.TicketsModelFactory.CreateMyProcessedTicketsCategory(this));

    /// <summary>
    /// Returns true only for Canceled, Completed and CompletedWithDelay; any other status, such as
    /// one still in progress, gives false.
    /// </summary>
    public static bool StatusIsFinished(TicketStatus ticketStatus)
    {
      switch (ticketStatus)
      {
        case TicketStatus.Canceled:
        case TicketStatus.Completed:
        case TicketStatus.CompletedWithDelay:
          return true;

        default:
          return false;
      }
    }

    /// <summary>
    /// Grants edit rights in three cases, checked in order: no current user, a user who is a system
    /// administrator, or a user holding the tickets-administrators role. For example, a
    /// non-administrator without that role gets false.
    /// </summary>
    private bool CalculateCanCurrentUserEditTicketsAsAdministrator()
    {
      IUser currentUser = this._registry.CurrentUser;
      return currentUser == null || currentUser.IsAdministrator || this.IsCurrentUserTicketsAdministrator;
    }

    private IList<IPublisher> GetPublishersCanCurrentUserEditTicketsAsAdministrator()
    {
      var result = new List<IPublisher>();
      var currentUser = this._registry.CurrentUser;
      if (currentUser != null)
      {
        // The user's IsAdministrator is only listed as a publisher when a user exists at the
        // moment this list is built.
        result.Add(new MemberProxy(currentUser, nameof(currentUser.IsAdministrator)));
      }

      // Always listed, because the calculation falls through to the tickets-administrator flag
      // whenever the user is not a system administrator.
      result.Add(new MemberProxy(this, nameof(this.IsCurrentUserTicketsAdministrator)));
      return result;
    }

    private bool CalculateIsCurrentUserTicketsAdministrator()
    {
      // A missing user gives false; otherwise the result is whether the user's full role set
      // contains the tickets-administrators role from the security registry.
      return this._registry.CurrentUser != null && this._registry.CurrentUser.AllRoles.Contains(this._registry.PropertiesModelRegistry.SecurityModelRegistry.TicketsAdministratorsRole);
    }

    private IList<IPublisher> GetPublishersIsCurrentUserTicketsAdministrator()
    {
      var result = new List<IPublisher>();
      var currentUser = this._registry.CurrentUser;
      if (currentUser != null)
      {
        // The role collection itself is the publisher, so a change to the user's roles can trigger
        // recalculation. With no user the list stays empty.
        result.Add(currentUser.AllRoles);
      }

      return result;
    }
  }
}
