/*
 * Declares numeric operation codes grouped by hundreds: server mode and configuration below 100,
 * then sessions, users, roles, attributes, units and posts, products, nodes, and from 800
 * synchronization, bulk import and export, and the actions log. Every member has an explicit
 * value, so the codes do not depend on member order.
 */
namespace Welletec.Common.Web.DataModels;

/// <summary>
/// The type of action.
/// </summary>
public enum ActionType
{
    /// <summary>
    /// Zero is also the default of an ActionType field that was never assigned, so such a value
    /// reads as Unknown.
    /// </summary>
    Unknown = 0,

    SwitchServerToNormalMode = 1,

    SwitchServerToMaintenanceMode = 2,

    /// <summary>
    /// Codes 11 to 16 read or update server configuration sections; 21 stands apart for the
    /// repository log.
    /// </summary>
    GetServerConfiguration = 11,

    UpdateServerConfiguration = 12,

    UpdateRepositoryConfiguration = 13,

    UpdateAuthenticationConfiguration = 14,

    UpdateSecurityConfiguration = 15,

    UpdateSynchronizationConfiguration = 16,

    GetRepositoryLog = 21,

    Login = 101,

    Logout = 102,

    GetSession = 103,

    UpdateAccessToken = 104,

    ExchangeAccessToken = 105,

    AddUser = 201,

    DeleteUser = 202,

    UpdateUser = 203,

    UpdateUserAttributes = 204,

    UpdateUserPassword = 205,

    UpdateUserStatus = 206,

    UpdateUserPrimaryPost = 207,

    LinkUserWithRole = 208,

    UnlinkUserWithRole = 209,

    GetAllUsers = 210,

    GetUser = 211,

    GetUserStatus = 212,

    GetUserRoles = 213,

    GetUserPosts = 214,

    GetUserPrimaryPost = 215,

    GetUserAttributes = 216,

    UpdateUserPhoto = 217,

    UpdateUserCertificate = 218,

    AutoBlockInactiveUser = 219,

    ChangePassword = 220,

    GetUserPhoto = 221,

    /// <summary>
    /// User codes run without gaps from 201 to 221, so the next free user code is 222; role codes
    /// begin here.
    /// </summary>
    AddRole = 301,

    DeleteRole = 302,

    UpdateRole = 303,

    SetRoleAttributes = 304,

    GetAllRoles = 305,

    GetRole = 306,

    GetRoleAttributes = 307,

    GetRolePosts = 308,

    GetRoleUsers = 309,

    AddAttribute = 401,

    DeleteAttribute = 402,

    UpdateAttribute = 403,

    GetAllAttributes = 404,

    GetAttribute = 405,

    /// <summary>
    /// Units and posts share the 500 range: 501 to 514 change structure and links, 515 to 528 read
    /// it, and 529 to 532 move or copy.
    /// </summary>
    AddUnit = 501,

    DeleteUnit = 502,

    UpdateUnit = 503,

    SetUnitAttributes = 504,

    AddUnitPost = 505,

    DeleteUnitPost = 506,

    UpdateUnitPost = 507,

    LinkUserWithPost = 508,

    UnlinkUserWithPost = 509,

    SetPostAttributes = 510,

    LinkPostWithRole = 511,

    UnlinkPostWithRole = 512,

    LinkPostWithDeputyPost = 513,

    UnlinkPostWithDeputyPost = 514,

    GetRootUnits = 515,

    GetUnit = 516,

    GetChildUnits = 517,

    GetParentUnit = 518,

    GetParentUnits = 519,

    GetUnitPost = 520,

    GetUnitPosts = 521,

    GetUsersWithPost = 522,

    GetPostAttributes = 523,

    GetPostRoles = 524,

    GetPostDeputies = 525,

    GetUnitUsers = 526,

    GetUnitAttributes = 527,

    GetOrganizationEntities = 528,

    MoveUnit = 529,

    MoveUnitPost = 530,

    CopyUnit = 531,

    CopyUnitPost = 532,

    /// <summary>
    /// In the 600 range the tens digit separates products (60x), components with their servers and
    /// databases (61x) and product kits (62x).
    /// </summary>
    GetAllProducts = 601,

    GetProduct = 602,

    UpdateProduct = 603,

    GetAllProductComponents = 611,

    GetProductComponent = 612,

    AddProductServer = 613,

    UpdateProductServer = 614,

    DeleteProductServer = 615,

    AddProductDatabase = 616,

    UpdateProductDatabase = 617,

    DeleteProductDatabase = 618,

    GetAllProductsKits = 621,

    GetProductsKit = 622,

    AddProductsKit = 623,

    UpdateProductsKit = 624,

    DeleteProductsKit = 625,

    GetAllProductsKitComponents = 626,

    UpdateProductsKitComponents = 627,

    /// <summary>
    /// Node and parameter codes, including single-node import and export, run 701 to 710.
    /// </summary>
    AddNode = 701,

    DeleteNode = 702,

    UpdateNode = 703,

    AddParameter = 704,

    DeleteParameter = 705,

    UpdateParameter = 706,

    ImportNode = 707,

    GetNodes = 708,

    GetParameters = 709,

    ExportNode = 710,

    /// <summary>
    /// Codes 801 to 803 act on all data at once, while 811 and 812 act on the actions log.
    /// </summary>
    SynchronizeAll = 801,

    ImportAll = 802,

    ExportAll = 803,

    DeleteFromActionsLog = 811,

    ExportActionsLog = 812,

    // Message types of peer servers' synchronization messages.
    ReplaceAccessControlList = 821,

    CreateModel = 822,

    CreateModelEmpty = 823,

    // Members the application server's callers use.
    InsertUserWithAction = 824,
    /// <summary>
    /// Codes 824 to 836 repeat insert, update and delete for user, role, unit and post in turn,
    /// with CreateAccount at 827 between the user and role triples.
    /// </summary>
    UpdateUserWithAction = 825,
    DeleteUserWithAction = 826,
    CreateAccount = 827,
    InsertRoleWithAction = 828,
    UpdateRoleWithAction = 829,
    DeleteRoleWithAction = 830,
    InsertUnitWithAction = 831,
    UpdateUnitWithAction = 832,
    DeleteUnitWithAction = 833,
    InsertPostWithAction = 834,
    UpdatePostWithAction = 835,
    DeletePostWithAction = 836,
}
