namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Locations
{
	/// <summary>
	/// Определяет адрес фабрики элементов СЧО<code>[:том_данных]:путь_к_СЧО_в_дереве</code>, содержащей конкретные сущности.
	/// </summary>
	public interface IAbleToHaveElementFactoryLocation
	{
		/// <summary>
		/// Получает адрес фабрики элементов СЧО вида: <code>:Orl</code> или <code>Orl:TestContainer1:TestProduct2:Element1</code>
		/// </summary>
		/// <returns>адрес фабрики элементов</returns>
		string GetElementFactoryLocation();
	}
}
