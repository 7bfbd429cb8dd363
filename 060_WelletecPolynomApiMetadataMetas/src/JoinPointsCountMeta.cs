/*
 * Describes the API object that holds a join-point count, either as a single value or as a minimum
 * and maximum range, and gives each bound its own infinity flag. The constructor passes the object
 * type to the base class, registers seven plain attributes and keeps each returned meta in a
 * get-only property.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
	/// <summary>Описание диапазона количества точек соединения</summary>
	public class JoinPointsCountMeta : ApiObjectMeta
	{
		/// <summary> Конструктор. </summary>
		public JoinPointsCountMeta(ObjectType objectType) : base(objectType)
		{
			// Registration follows the property order below: first the range flag, then the
			// single-value pair, then the minimum pair and the maximum pair.
			IsRange = RegisterAttributeMeta("IsRange", MemberTypes.Attribute);
			Value = RegisterAttributeMeta("Value", MemberTypes.Attribute);
			IsValueInfinity = RegisterAttributeMeta("IsValueInfinity", MemberTypes.Attribute);
			MinValue = RegisterAttributeMeta("MinValue", MemberTypes.Attribute);
			IsMinValueInfinity = RegisterAttributeMeta("IsMinValueInfinity", MemberTypes.Attribute);
			MaxValue = RegisterAttributeMeta("MaxValue", MemberTypes.Attribute);
			IsMaxValueInfinity = RegisterAttributeMeta("IsMaxValueInfinity", MemberTypes.Attribute);
		}

		/// <summary>Диапазон</summary>
		public AttributeMeta IsRange { get; }

		/// <summary>Значение</summary>
		public AttributeMeta Value { get; }

		/// <summary>Бесконечное значение</summary>
		public AttributeMeta IsValueInfinity { get; }

		/// <summary>Минимальное значение</summary>
		public AttributeMeta MinValue { get; }

		/// <summary>Минимальное значение - бесконечность</summary>
		public AttributeMeta IsMinValueInfinity { get; }

		/// <summary>Максимальное значение</summary>
		public AttributeMeta MaxValue { get; }

		/// <summary>Максимальное значение - бесконечность</summary>
		public AttributeMeta IsMaxValueInfinity { get; }
	}
}
