/*
 * Lists three group display modes, List, Table and Tile, stored as uint 0 to 2 with EnumMember
 * names used for serialization.
 */
namespace Welletec.Polynom.Wrapper.Security;

using System.Runtime.Serialization;
using Welletec.Polynom.Engine.Core;

/// <summary>
/// Режим отображения группы
/// </summary>
public enum GroupDisplayMode : uint
{
	[EnumMember(Value="List")]
	[Description("Список")]
	List = 0,

	[EnumMember(Value="Table")]
	[Description("Таблица")]
	Table = 1u,

	[EnumMember(Value="Tile")]
	[Description("Плитка")]
	Tile = 2u,
}
