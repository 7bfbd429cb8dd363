/*
 * Byte codes for the kinds of API event, with None as 0.
 */
namespace Welletec.Polynom.Api.Enums
{
	public enum ApiEventType : byte
	{
		None,
		CollectionChanged,
		PropertyChanged,
		AsyncStateChanged,
		ObjectStateChanged,
		Callback,
		CoreExit
	}
}
