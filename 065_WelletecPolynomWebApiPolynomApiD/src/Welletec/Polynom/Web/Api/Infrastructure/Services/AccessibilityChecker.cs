/*
 * Decides whether the current user of a session may use tickets. Administrators pass, and so does
 * a user with any role that has a true item in the permission object fetched by a fixed id; anyone
 * else gets AccessDeniedException. The try variant turns that outcome into a bool instead of an
 * exception.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Api;
using System;
using System.Linq;
using Welletec.Polynom.Web.Exceptions;

// ReSharper disable InconsistentNaming

namespace Welletec.Polynom.Web.Api.Infrastructure.Services;

/// <summary>
/// Класс для проверки доступности данных
/// </summary>
public static class AccessibilityChecker
{
    private static Guid _administratorsId = Guid.Parse("80a5d9ac-9618-45d3-a48a-d7ee7b426d8c");

    private static Guid _ticketsAdministratorsId = Guid.Parse("7D68EFFB-E6BC-4320-970C-B11D3A60D34B");

    private static Guid _expertsId = Guid.Parse("90e8b88c-dc54-475e-888f-6544ca3ef2e1");

    private static Guid _usersId = Guid.Parse("b9ecaa44-2b74-450e-90b8-9e3650f98971");

    private static Guid _editApplicabilityId { get; } = Guid.Parse("185EE7C5-8A1F-4C83-87C8-1838EF8EFB80");

    private static Guid _addLibraryComponentsId { get; } = Guid.Parse("165A0A81-48A5-4CEE-8370-E81FDCEB394B");

    private static Guid _verticalAdministrationId { get; } = Guid.Parse("F45EC18B-EDA7-48C2-9053-09F8574D832F");

    private static Guid _verticalEditreportsId { get; } = Guid.Parse("7F9FFB47-5657-41A8-8B3E-1F80E968FD27");

    private static Guid _cuttingModesAdministrationId { get; } = Guid.Parse("3F477DD9-84DD-4EB5-AAB9-C0C368F34AD1");

    private static Guid _weldingAdministrationId { get; } = Guid.Parse("B1C6B1CF-52BF-4764-895D-88F04F394B7E");

    private static Guid _modnormAdministrationId { get; } = Guid.Parse("900FF95C-FBD7-44AA-BEEE-65DD3194B7D2");

    private static Guid _worknormAdministrationId { get; } = Guid.Parse("E18C9857-C810-4080-A478-C7D201B566A3");

    private static Guid _useAllTypesizesTabId { get; } = Guid.Parse("8AA3195F-0230-48ED-B2CA-AF53F53D1FE1");

    /// <summary>
    /// Expression-bodied properties parse the Guid again on every read, unlike the get-only
    /// auto-properties above, which parse once.
    /// </summary>
    private static Guid _editRestrictedLists => Guid.Parse("684C0237-F405-4FD9-A293-11DD8CEF0272");

    private static Guid _objectInAllRestrictedLists => Guid.Parse("5C336160-F76F-4535-9354-8BBEF1999BD8");

    private static Guid _useAllTicketsCategory => Guid.Parse("4CB9B224-CFAB-4225-8616-54CFED741DED");

    private static Guid _objectsWithoutRestrictiveLists => Guid.Parse("A7F5CDEC-A109-401A-AECB-805176122C1E");

    /// <summary>
    /// Метод для проверки доступности к билетам для текущей сессии.
    /// Генерирует исключение в случае, если данные недоступны.
    /// </summary>
    public static void CheckTicketAccessibility(ISession session)
    {
        var isAdmin = session.SecurityManager.CurrentUser.IsAdministrator;
        var permission = session.Objects.Get<IPermission>(_useAllTicketsCategory);
        // Only items whose Value is exactly true count. For example, roles {A, B} with items (A,
        // false) and (B, true) match through B, so the result is true.
        var hasUseAllTicketsCategoryPermission = session.SecurityManager.CurrentUser
            .Roles.Any(c => permission.PermissionItems
                .Any(x => x.Role == c && x.Value == true));
        // Access is refused only when the user is neither an administrator nor holds a granting
        // role.
        if (!(isAdmin || hasUseAllTicketsCategoryPermission)) throw new AccessDeniedException();
    }

    public static bool TryGetTicketAccessibity(ISession session, out bool accessibility)
    {
        // Any exception, not only AccessDeniedException, becomes false; the return value always
        // equals the out value.
        try
        {
            CheckTicketAccessibility(session);
            accessibility = true;
        }
        catch
        {
            accessibility = false;
        }

        return accessibility;
    }
}
