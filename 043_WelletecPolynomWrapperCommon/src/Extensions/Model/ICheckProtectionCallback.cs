namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
	/// <summary>
	/// Callback для проверки доступа к атрибуту.
	/// </summary>
	public interface ICheckProtectionCallback
	{
		/// <summary>
		/// Проверить доступ к атрибуту.
		/// </summary>
		bool CheckAccess(IModelObject owner);
	}
}
