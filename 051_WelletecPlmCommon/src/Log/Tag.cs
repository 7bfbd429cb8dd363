/*
 * Wraps a tag string; the implicit conversion lets a plain string be passed wherever a Tag is
 * expected.
 */
namespace Welletec.Plm.Common.Log
{
	public class Tag
	{
		public string? Value { get; set; }

		public static implicit operator Tag(string value)
		{
			return new Tag()
			{
				Value = value
			};
		}

		public override string ToString()
		{
			return Value;
		}
	}
}
