using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Storage
{
	/// <summary>Прокси аттрибутов интерфейса ISimilarCharactersTableData</summary>
	public static class ISimilarCharactersTableDataProxy
	{
		/// <summary>Создает runtime объект для интерфейса ISimilarCharactersTableData</summary>
		/// <returns>IRunTimeInterface</returns>
		public static IRunTimeInterface RunTimeInterface() => RunTimeModelManagerFactory.GetRunTimeInterface(new System.Guid("4a525494-84da-3874-a819-04cb21639ad2"));
		/// <summary>Создает runtime объект для атрибута UseTable</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static IRunTimeAttribute AttributeUseTable { get => (IRunTimeAttribute)RunTimeInterface().AllMembers[0]; }
		/// <summary>Создает runtime объект для роли AllSimilarCharacters</summary>
		/// <returns>IRunTimeRole</returns>
		public static IRunTimeRole RoleAllSimilarCharacters { get => (IRunTimeRole)RunTimeInterface().AllMembers[1]; }
	}
}
