using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification
{
	/// <summary>
	/// Описывает строку, имеющую "соседей"
	/// </summary>
	public interface IHavingSiblings
	{
		/// <summary>
		/// Objects that share a parent with this one. Their codes are what a new code is compared
		/// with.
		/// </summary>
		IEnumerable<ICodeableApiObject> Siblings { get; }
	}
}
