namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Samples of link end multiplicity (cardinality of the relationship, as indicated by an association).
	/// </summary>
	public enum LinkEndMultiplicity
	{
		/// <summary>
		/// Values are not in order: ZeroOrOne is 4 and OneOrMany is 2, so do not rely on ordering.
		/// </summary>
		None = 0,
		One = 1,
		ZeroOrOne = 4,
		OneOrMany = 2,
		ZeroOrMany = 8
	}
}
