namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Options for link definition classification tree building
	/// </summary>
	[Flags]
	public enum LinkDefClassificationTreeOptions
	{
		/// <summary>
		/// No options
		/// </summary>
		None = 0,
		/// <summary>
		/// Show all link definitions ends at nested levels
		/// </summary>
		ShowLinkDefinitionEnds = 1,
		/// <summary>
		/// Show only link definitions with compatibility conditions
		/// </summary>
		ShowOnlyLinksWithCompatibilityConditions = 2,
		/// <summary>
		/// Default options
		/// </summary>
		Default = LinkDefClassificationTreeOptions.None,
	}
}
