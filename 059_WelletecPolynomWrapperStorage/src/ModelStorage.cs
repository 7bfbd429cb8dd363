using Welletec.Polynom.Engine.Core.Interfaces; using Welletec.Polynom.Wrapper.Common; using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Storage
{
	/// <summary>Класс ModelStorage</summary>
	[Welletec.Polynom.Engine.Metamodel.StandardStereotypes.IsModelClass]
	public static class ModelStorage
	{
		/// <summary>
		/// Метод Deploy выполняет действия при создании новой библиотеки
		/// </summary>
		public static void Deploy(ICoreObjectManager objectManager)
		{
		}
		/// <summary>
		/// Метод OpenObjectSpace выполняет действия при подключении к базе данных
		/// </summary>
		public static void OpenObjectSpace(ICoreObjectManager objectManager)
		{
		}
	}
}
