/*
 * The only restricted list statistic item is All, with value 0.
 */
#pragma warning disable 1591
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists.Statistic
{
	public enum RestrictedListStatisticItem : uint
	{
        All = 0x00000
	}
}
#pragma warning restore 1591
