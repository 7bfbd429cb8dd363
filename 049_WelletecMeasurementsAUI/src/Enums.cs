namespace Welletec.Measurements.AUI
{
	/// <summary>How the filter text is matched against names and designations.</summary>
	public enum FilteringMethod
	{
		Contains,
		StartsWith,
		Coincides
	}

	/// <summary>Which entities the filter text is matched against.</summary>
	public enum FilteringObject
	{
		Any,
		Nature,
		Unit
	}

	internal enum SortOrder
	{
		Ascending,
		Descending
	}

	/// <summary>Sort key of <see cref="UnitVMComparer"/>; ByNature groups units by their nature first.</summary>
	internal enum UnitVMComparisionType
	{
		ByNature,
		ByIsBasic,
		ByName,
		ByDesignation,
		ByDescription,
		ByValue,
		ByAttribute
	}

	/// <summary>How a unit converts from the basic unit: by a factor or by a pair of formulas.</summary>
	public enum UnitVMConversionType
	{
		None,
		Factor,
		Formula
	}
}
