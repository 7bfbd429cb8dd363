namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification
{
	/// <summary>
	/// Класс диктует объектам, имеющим абсолютный код
	/// </summary>
	public interface IAbsoluteCodeableApiObject: IModelObject
	{
		/// <summary>
		/// The full code of the object. This is the code built from qualifiers, not the local Code.
		/// </summary>
		string AbsoluteCode { get; set; }
	}
	/// <summary>
	/// Поведение, делегизуемое IAbsoluteCodeableApiObject
	/// </summary>
	public interface IAbsoluteCodeableApiObjectBehavior
	{
		/// <summary>
		/// Joins code qualifiers into one absolute code. The params array may be empty.
		/// </summary>
		string AggregateCodeQualifiers(params string[] qualifiers);
	}
}
