namespace Welletec.Polynom.Wrapper.Security;

using System;
using System.Linq.Expressions;
using System.ServiceModel;
using Welletec.Polynom;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Extensions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Notifications;

/// <summary>
/// User account. Login and LowerLogin have separate setters, so a change to Login does not update
/// LowerLogin through this contract. LowerLogin carries the same _H1 and _H2 service pair that
/// IPermissionData puts beside Code. The password is stored as PasswordHash, PasswordSalt,
/// PasswordIterationsCount and PasswordAlgorithm. A hash can only be checked with the salt, count
/// and algorithm that produced it, so these four are written together. IsAdministrator is a flag on
/// the user itself, separate from the Roles collection. Positions and roles are many-to-many
/// through IUserPosition and IUserRole. Each has a record collection, a far-end collection, and
/// Ensure, Get and Remove operations. Position links are declared with
/// ReferentialConstraint.Restrict and role links with Cascade. Options points to one
/// IUserOptionsData with Cascade, under the same UserOptions entity name that IAbleToBeRecentData
/// uses for its options collection.
/// </summary>
[ServiceContract, ContainerMixin]
public interface IUserData : IAbleToHaveConflictData, ISecurityAccessSubjectData, ISecurityElementData, IAbleToHaveDescriptionData, ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember, IAbleToHaveIdData, IAbleToHaveExternalIdData, IPersistentSubscriberData, IToastOwnerData
{
	/// <summary>
	/// Дополнительно
	/// </summary>
	[Description("Дополнительно")]
	string AdditionalInfo { get; set; }

	/// <summary>
	/// Адрес электронной почты
	/// </summary>
	[Description("Адрес электронной почты")]
	string Email { get; set; }

	/// <summary>
	/// Имя
	/// </summary>
	[Description("Имя")]
	string FirstName { get; set; }

	/// <summary>
	/// Администратор
	/// </summary>
	[Description("Администратор")]
	bool IsAdministrator { get; set; }

	/// <summary>
	/// Фамилия
	/// </summary>
	[Description("Фамилия")]
	string LastName { get; set; }

	/// <summary>
	/// Логин
	/// </summary>
	[Description("Логин")]
	string Login { get; set; }

	/// <summary>
	/// Логин в нижнем регистре
	/// </summary>
	[Description("Логин в нижнем регистре")]
	string LowerLogin { get; set; }

	/// <summary>
	/// H1
	/// </summary>
	[Description("H1")]
	int LowerLogin_H1 { get; set; }

	/// <summary>
	/// H2
	/// </summary>
	[Description("H2")]
	System.Guid LowerLogin_H2 { get; set; }

	/// <summary>
	/// Контакт для мгновенного обмена сообщениями
	/// </summary>
	[Description("Контакт для мгновенного обмена сообщениями")]
	string Messenger { get; set; }

	/// <summary>
	/// Алгоритм шифрования пароля
	/// </summary>
	[Description("Алгоритм шифрования пароля")]
	int PasswordAlgorithm { get; set; }

	/// <summary>
	/// Хэш пароля
	/// </summary>
	[Description("Хэш пароля")]
	[ShowDataType(false)]
	byte[] PasswordHash { get; set; }

	/// <summary>
	/// Количество итераций для шифрования пароля
	/// </summary>
	[Description("Количество итераций для шифрования пароля")]
	int PasswordIterationsCount { get; set; }

	/// <summary>
	/// Соль пароля
	/// </summary>
	[Description("Соль пароля")]
	[ShowDataType(false)]
	byte[] PasswordSalt { get; set; }

	/// <summary>
	/// Отчество
	/// </summary>
	[Description("Отчество")]
	string Patronymic { get; set; }

	/// <summary>
	/// Рабочий телефон
	/// </summary>
	[Description("Рабочий телефон")]
	string Phone { get; set; }

	/// <summary>
	/// Фотокарточка
	/// </summary>
	[Description("Фотокарточка")]
	[ShowDataType(false)]
	[UploadFile]
	byte[] Photo { get; set; }

	/// <summary>
	/// Статус пользователя
	/// </summary>
	[Description("Статус пользователя")]
	UserStatus Status { get; set; }

	/// <summary>
	/// Адрес web-страницы
	/// </summary>
	[Description("Адрес web-страницы")]
	string Web { get; set; }

	/// <summary>
	/// Опции интерфейса
	/// </summary>
	[AssociationInfo(2, nameof(UserOptionsData), "User", ReferentialConstraint.Cascade, false, 7000u)]
	[EntityInfo(true, "UserOptions")]
	[Description("Опции интерфейса")]
	IUserOptionsData Options { get; set; }

	/// <summary>
	/// Должности
	/// </summary>
	[AssociationInfo(4, nameof(PositionData), "UserPosition", ReferentialConstraint.Ignore, true, 2000u)]
	[EntityInfo(true, "Users")]
	[Description("Должности")]
	ICoreObjectWrapperCollection<IPositionData> Positions { get; }

	/// <summary>
	/// Связать объект  [IPositionData] по роли [Positions]
	/// </summary>
	[ServiceOperation]
	IUserPosition EnsureRolePositions(IPositionData obj);

	/// <summary>
	/// Найти объект  [IPositionData] по роли [Positions]
	/// </summary>
	[ServiceOperation]
	IUserPosition GetRolePositions(IPositionData obj);

	/// <summary>
	/// Удалить связь с объектом  [IPositionData] по роли [Positions]
	/// </summary>
	[ServiceOperation]
	bool RemoveRolePositions(IPositionData obj);

	/// <summary>
	/// Роли
	/// </summary>
	[AssociationInfo(4, nameof(RoleData), "UserRole", ReferentialConstraint.Cascade, true, 7000u)]
	[EntityInfo(true, "Users")]
	[Description("Роли")]
	ICoreObjectWrapperCollection<IRoleData> Roles { get; }

	/// <summary>
	/// Связать объект  [IRoleData] по роли [Roles]
	/// </summary>
	[ServiceOperation]
	IUserRole EnsureRoleRoles(IRoleData obj);

	/// <summary>
	/// Найти объект  [IRoleData] по роли [Roles]
	/// </summary>
	[ServiceOperation]
	IUserRole GetRoleRoles(IRoleData obj);

	/// <summary>
	/// Удалить связь с объектом  [IRoleData] по роли [Roles]
	/// </summary>
	[ServiceOperation]
	bool RemoveRoleRoles(IRoleData obj);

	/// <summary>
	/// Связи с должностями
	/// </summary>
	[AssociationInfo(4, nameof(Welletec.Polynom.Wrapper.Security.UserPosition), "User", ReferentialConstraint.Restrict, true, 2000u)]
	[Description("Связи с должностями")]
	ICoreObjectWrapperCollection<IUserPosition> UserPosition { get; }

	/// <summary>
	/// Связи с ролями
	/// </summary>
	[AssociationInfo(4, nameof(Welletec.Polynom.Wrapper.Security.UserRole), "User", ReferentialConstraint.Cascade, true, 7000u)]
	[Description("Связи с ролями")]
	ICoreObjectWrapperCollection<IUserRole> UserRole { get; }
}
