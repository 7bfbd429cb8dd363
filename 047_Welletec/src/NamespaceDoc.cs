namespace Welletec
{
	/// <summary>
	/// Контейнер для описания пространства имен.
	/// </summary>
	internal class NamespaceDoc
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="NamespaceDoc"/>.
		/// </summary>
		public NamespaceDoc()
		{
		}
	}
}
