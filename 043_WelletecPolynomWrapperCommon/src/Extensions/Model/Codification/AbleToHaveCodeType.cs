namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification
{
	/// <summary>
	/// Тип объекта, обладающего свойством Code и AbsoluteCode
	/// </summary>
	public enum AbleToHaveCodeType
	{
		/// <summary>
		/// Chooses which code prefix applies. Unknown is the default value of the type, 0.
		/// </summary>
		Unknown = 0,
		Concept = 1,
		PropertyDefinition = 2,
		LinkDefinition = 3,
		LinkDefinitionEnd = 4,
		ElementFactory = 5
	}
}
