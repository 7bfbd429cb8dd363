namespace Welletec.Polynom.Wrapper.Security;

using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Runtimemodel;

/// <summary>
/// Mixin that links an object to IUserOptionsData through IUserRecent link records. UserOptions
/// lists the linked options and UserRecent the link records. The Ensure, Get and Remove operations
/// each take one options object. Ensure and Get return the link record, and Remove returns a bool.
/// </summary>
public interface IAbleToBeRecentData : ICoreObject, IAccessControlObject, IAccessable, IObjectIdentifier, IIdentificable, IEquatable<IIdentificable>, IStateOwnership, IPublisher, ISubscriptionMember
{
	/// <summary>
	/// Пользовательские опции
	/// </summary>
	[EntityInfo(true, "UserOptions")]
	[Description("Пользовательские опции")]
	ICoreObjectWrapperCollection<IUserOptionsData> UserOptions { get; }

	/// <summary>
	/// Связать объект  [IUserOptionsData] по роли [UserOptions]
	/// </summary>
	[ServiceOperation]
	IUserRecent EnsureRoleUserOptions(IUserOptionsData obj);

	/// <summary>
	/// Найти объект  [IUserOptionsData] по роли [UserOptions]
	/// </summary>
	[ServiceOperation]
	IUserRecent GetRoleUserOptions(IUserOptionsData obj);

	/// <summary>
	/// Удалить связь с объектом  [IUserOptionsData] по роли [UserOptions]
	/// </summary>
	[ServiceOperation]
	bool RemoveRoleUserOptions(IUserOptionsData obj);

	/// <summary>
	/// Последние объекты
	/// </summary>
	[EntityInfo(true, "UserRecent")]
	[Description("Последние объекты")]
	ICoreObjectWrapperCollection<IUserRecent> UserRecent { get; }
}
