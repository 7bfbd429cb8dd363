/*
 * Lists three colour themes stored as uint; Dark is numbered 3, so the stored numeric values are
 * 0, 1 and 3.
 */
namespace Welletec.Polynom.Wrapper.Security;

using System.Runtime.Serialization;
using Welletec.Polynom.Engine.Core;

/// <summary>
/// Цветовые темы
/// </summary>
public enum ColorTheme : uint
{
	[EnumMember(Value="Light")]
	[Description("Светлая")]
	Light = 0,

	[EnumMember(Value="Gray")]
	[Description("Серая")]
	Gray = 1u,

	[EnumMember(Value="Dark")]
	[Description("Темная")]
	Dark = 3u,
}
