using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Storage
{
	/// <summary>Прокси аттрибутов интерфейса ISimilarCharactersData</summary>
	public static class ISimilarCharactersDataProxy
	{
		/// <summary>Создает runtime объект для интерфейса ISimilarCharactersData</summary>
		/// <returns>IRunTimeInterface</returns>
		public static IRunTimeInterface RunTimeInterface() => RunTimeModelManagerFactory.GetRunTimeInterface(new System.Guid("2cddaaf9-ef5a-13c2-49e0-8688de4f1af2"));
		/// <summary>Создает runtime объект для атрибута SourceSymbol</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static IRunTimeAttribute AttributeSourceSymbol { get => (IRunTimeAttribute)RunTimeInterface().AllMembers[0]; }
		/// <summary>Создает runtime объект для атрибута SimilarSymbol</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static IRunTimeAttribute AttributeSimilarSymbol { get => (IRunTimeAttribute)RunTimeInterface().AllMembers[1]; }
		/// <summary>Создает runtime объект для роли SimilarCharactersTable</summary>
		/// <returns>IRunTimeRole</returns>
		public static IRunTimeRole RoleSimilarCharactersTable { get => (IRunTimeRole)RunTimeInterface().AllMembers[2]; }
	}
}
