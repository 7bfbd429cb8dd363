/*
 * Reads and changes the current session user's options: the view and auto-save flags, the
 * restricted-list settings and the notification channels. Each public method finds the user
 * through Session.SecurityManager.CurrentUser and throws DataNotFoundException.User() when there
 * is none, so every call needs a logged-in session user. Writes run inside Transaction on the
 * shared Session and then map the changed options back with the injected mapper, while reads only
 * map. The interface-facing members wrap the internal UserOptions results and convert them to web
 * models, and UpdateAsync turns the request's Optional values into nullable flags for EditAsync.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Security;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.UserOptions;
using IWebUserOptions = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IUserOptions;
using IWebUserOptionsForRestrictedList = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IUserOptionsForRestrictedList;
using IUserNotificationsOptions = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IUserNotificationsOptions;
using WebModels = Welletec.Polynom.Web.Api.Data.Models;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

public class UserOptionsRepository : Repository<UserOptions>, IUserOptionsDataService
{
    public UserOptionsRepository(IPolynomApiMapper mapper, ISession session)
        : base(mapper, session) { }

    /// <summary>
    /// Every argument is optional: a null flag leaves that setting untouched, so a call with all
    /// nulls changes nothing and just returns the current options mapped. Each tuple pairs a
    /// restricted list's ObjectId with its new enabled value.
    /// </summary>
    public async Task<UserOptions> EditAsync(
        bool? viewApplicableOnly,
        bool? objectsAutoSave,
        bool? isSuitableForAllRestrictedLists,
        bool? isWithoutAllRestrictedLists,
        IEnumerable<(int, bool?)>? userOptionsForRestrictedLists,
        CancellationToken cancellationToken = default
    )
    {
        return await Run(
            () =>
            {
                return Transaction(
                    Session,
                    () =>
                    {
                        // The lookup happens inside the transaction, so the changes below apply to
                        // the same options instance that is mapped on return.
                        var userOptions = Session.SecurityManager.CurrentUser?.Options
                            ?? throw DataNotFoundException.User();

                        // additional and userOptions.AdditionalUserOptions are the same object:
                        // the flag setters below write through the property, and the list loop
                        // reads through this local.
                        var additional = userOptions.AdditionalUserOptions;
                        if (viewApplicableOnly.HasValue)
                            userOptions.ViewApplicableOnly = viewApplicableOnly.Value;
                        if (objectsAutoSave.HasValue)
                            userOptions.ObjectsAutoSave = objectsAutoSave.Value;
                        if (isSuitableForAllRestrictedLists.HasValue)
                            userOptions.AdditionalUserOptions.IsSuitableForAllRestrictedLists =
                                isSuitableForAllRestrictedLists.Value;
                        if (isWithoutAllRestrictedLists.HasValue)
                            userOptions.AdditionalUserOptions.IsWithoutAllRestrictedLists =
                                isWithoutAllRestrictedLists.Value;

                        // A null list skips this whole block, and an empty list changes nothing.
                        if (userOptionsForRestrictedLists != null)
                        {
                            foreach (var userOptionsForRestrictedList in userOptionsForRestrictedLists)
                            {
                                // Entries are matched on the ObjectId of their RestrictedList. An
                                // id with no entry throws DataNotFoundException.UserOptions and
                                // stops the loop at that pair. A pair whose bool is null must
                                // still match an entry, but its IsEnabled is left as is. Example:
                                // (7, false) finds the entry whose RestrictedList.ObjectId is 7
                                // and disables it.
                                var item =
                                    additional.UserOptionsForRestrictedLists.FirstOrDefault(c =>
                                        c.RestrictedList.ObjectId == userOptionsForRestrictedList.Item1
                                    ) ?? throw DataNotFoundException.UserOptions();

                                if (userOptionsForRestrictedList.Item2.HasValue)
                                    item.IsEnabled = userOptionsForRestrictedList.Item2.Value;
                            }
                        }

                        return Mapper.Map<UserOptions>(userOptions);
                    }
                );
            },
            cancellationToken
        );
    }

    public async Task<UserOptions> GetAsync(CancellationToken cancellationToken = default) =>
        await Run(
            () =>
            {
                var user = Session.SecurityManager.CurrentUser ?? throw DataNotFoundException.User();
                var userOptions = user.Options;
                return Mapper.Map<UserOptions>(userOptions);
            },
            cancellationToken
        );

    /// <summary>
    /// Unlike EditAsync, the entry is matched on its own ObjectId, not on its RestrictedList's
    /// ObjectId, so callers pass the option entry's id here. A miss throws
    /// DataNotFoundException.UserOptions.
    /// </summary>
    public async Task<UserOptionsForRestrictedList> GetUserOptionsForRestrictedListAsync(
        int objectId,
        CancellationToken cancellationToken = default
    ) =>
        await Task.Run(
            () =>
            {
                var user = Session.SecurityManager.CurrentUser ?? throw DataNotFoundException.User();
                var userOptionsForRestrictedList =
                    user.Options.AdditionalUserOptions.UserOptionsForRestrictedLists.FirstOrDefault(c =>
                        c.ObjectId == objectId
                    ) ?? throw DataNotFoundException.UserOptions();
                return Mapper.Map<UserOptionsForRestrictedList>(userOptionsForRestrictedList);
            }
        );

    /// <summary>
    /// Converts the internal options model to the web model that the IUserOptionsDataService
    /// members return.
    /// </summary>
    private IWebUserOptions ToModel(UserOptions userOptions) => Mapper.Map<UserOptions, WebModels.Security.UserOptions>(userOptions);

    /// <inheritdoc />
    async Task<IWebUserOptions> IUserOptionsDataService.GetAsync(CancellationToken cancellationToken)
        => ToModel(await GetAsync(cancellationToken));

    /// <inheritdoc />
    public async Task<IWebUserOptionsForRestrictedList> GetUserOptionsForRestrictedListAsync(IIdentifierRequest request,
        CancellationToken cancellationToken = default)
        => Mapper.Map<UserOptionsForRestrictedList, WebModels.Security.UserOptionsForRestrictedList>(
            await GetUserOptionsForRestrictedListAsync(request.ObjectId, cancellationToken));

    /// <summary>
    /// The values the request gives are set; the restricted lists' options are found by their restricted list.
    /// </summary>
    public async Task<IWebUserOptions> UpdateAsync(IUpdateUserOptionsRequest request, CancellationToken cancellationToken = default)
        => ToModel(await EditAsync(Given(request.ViewApplicableOnly), Given(request.ObjectsAutoSave), Given(request.IsSuitableForAllRestrictedLists),
            Given(request.IsWithoutAllRestrictedLists), request.UserOptionsForRestrictedLists?.Select(o => (o.RestrictedList.ObjectId, (bool?)o.IsEnabled)),
            cancellationToken));

    /// <summary>
    /// An absent value becomes null, which EditAsync reads as "leave unchanged". A present false
    /// stays false, so it is applied.
    /// </summary>
    private static bool? Given(Welletec.Polynom.Web.Api.Data.Optional<bool> value) => value.HasValue ? value.Value : null;

    /// <summary>
    /// Pop-up (toast) and e-mail notifications of ticket events, from the user's notification options.
    /// </summary>
    public Task<IUserNotificationsOptions> GetUserNotificationsOptions(CancellationToken cancellationToken = default) =>
        Run<IUserNotificationsOptions>(() =>
        {
            // A user without notification options is not an error here: options is null and the
            // flags fall back to None.
            var options = (Session.SecurityManager.CurrentUser ?? throw DataNotFoundException.User()).Options.UserNotificationOptions;
            var types = options?.NotificationTypes ?? NotificationTypes.None;
            // With null options the result has ObjectId 0 and both flags false. Example: types
            // Toast|Email gives true for both, and Toast alone gives popup true and e-mail false.
            return new WebModels.Security.UserNotificationsOptions
            {
                ObjectId = options?.ObjectId ?? 0,
                RecievePopupTicketEvents = types.HasFlag(NotificationTypes.Toast),
                RecieveEmailTicketEvents = types.HasFlag(NotificationTypes.Email)
            };
        }, cancellationToken);

    /// <summary>
    /// Pop-up and e-mail notifications of ticket events are switched as the request gives them.
    /// </summary>
    public Task SetUserNotificationsOptions(IUpdateUserNotificationsOptionsRequest request, CancellationToken cancellationToken = default) =>
        Run(() => Transaction(Session, () =>
        {
            // Unlike the getter, missing notification options throw
            // DataNotFoundException.UserOptions here, since there is nothing to write to.
            var options = (Session.SecurityManager.CurrentUser ?? throw DataNotFoundException.User()).Options.UserNotificationOptions
                          ?? throw DataNotFoundException.UserOptions();
            var types = options.NotificationTypes;
            // Each flag is only touched when the request gives it, and all other bits of types are
            // kept. Example: starting from Toast|Email with popup false and e-mail absent, types &
            // ~Toast leaves Email.
            if (request.RecievePopupTicketEvents.HasValue)
                types = request.RecievePopupTicketEvents.Value ? types | NotificationTypes.Toast : types & ~NotificationTypes.Toast;
            if (request.RecieveEmailTicketEvents.HasValue)
                types = request.RecieveEmailTicketEvents.Value ? types | NotificationTypes.Email : types & ~NotificationTypes.Email;
            // The combined value is written once, after both flags have been decided.
            options.NotificationTypes = types;
        }), cancellationToken);
}
