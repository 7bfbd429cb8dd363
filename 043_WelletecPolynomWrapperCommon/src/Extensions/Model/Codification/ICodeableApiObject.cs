namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification
{
	/// <summary>
	/// Класс диктует объектам, имеющим код
	/// </summary>
	public interface ICodeableApiObject : IModelObject, IHavingSiblings
	{
		/// <summary>
		/// The local code of the object. It is checked against sibling codes.
		/// </summary>
		string Code { get; set; }		
	}
	/// <summary>
	/// Делегирует обе функциональности: добавление префиксов к кодам и проверку допустимости кода
	/// </summary>
	public interface ICodeableApiObjectBehavior
	{
		/// <summary>
		/// Runs before Code is set. It gets the old and new values and returns the value to store.
		/// </summary>
		string BeforeSetValueCode(string oldValue, string value);
		/// <summary>
		/// Returns the code with the prefix for the given type.
		/// </summary>
		string GetPrefixedCode(AbleToHaveCodeType type);
		string GetPrefixByType(AbleToHaveCodeType type);
		/// <summary>
		/// Applies the prefix for the given type to the given value instead of the current code.
		/// </summary>
		string GetPrefixedCode(AbleToHaveCodeType type, string value);
		/// <summary>
		/// Returns nothing. An invalid code is signalled by what the implementation does, not by a
		/// return value.
		/// </summary>
		void CheckCodeValid(string value);
	}
}
