namespace Welletec.Polynom.Api
{
	/// <summary> 
	/// Specifies the navigation directions for links comparing.
	/// </summary>
	public enum LinkDefinitionDirection
	{
		/// <summary>
		/// No direction
		/// </summary>
		None = 0,
		/// <summary>
		/// Cases when navigating directions are equal.
		/// </summary>
		Equal = 1,
		/// <summary>
		/// Cases when we can navigate from the source (preceding) to the target.
		/// </summary>
		Forward = 2,
		/// <summary>
		///  Cases when we can navigate from the target (subsequent) to the source. 
		/// </summary>
		Backward = 3,
	}
}
