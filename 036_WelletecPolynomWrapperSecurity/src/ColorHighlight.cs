/*
 * Lists three highlight colours stored as uint 0 to 2, each serialized by its EnumMember name and
 * shown through its Description.
 */
namespace Welletec.Polynom.Wrapper.Security;

using System.Runtime.Serialization;
using Welletec.Polynom.Engine.Core;

/// <summary>
/// Цвета выделения
/// </summary>
public enum ColorHighlight : uint
{
	[EnumMember(Value="Blue")]
	[Description("Голубой")]
	Blue = 0,

	[EnumMember(Value="Green")]
	[Description("Зеленый")]
	Green = 1u,

	[EnumMember(Value="Pink")]
	[Description("Розовый")]
	Pink = 2u,
}
