namespace Welletec.Polynom.Wrapper.Security;

using System.Runtime.Serialization;
using Welletec.Polynom.Engine.Core;

/// <summary>
/// Режим применения цветов:
/// Always - всегда
/// Never - никогда
/// OnRequest - по запросу
/// </summary>
public enum ApplyColor : uint
{
	/// <summary>
	/// Always is zero, the default, so an unset value reads as Always.
	/// </summary>
	[EnumMember(Value="Always")]
	[Description("Всегда")]
	Always = 0,

	[EnumMember(Value="Never")]
	[Description("Никогда")]
	Never = 1u,

	[EnumMember(Value="OnRequest")]
	[Description("По запросу")]
	OnRequest = 2u,
}
