using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Storage
{
	/// <summary>Прокси аттрибутов интерфейса IDataPatchData</summary>
	public static class IDataPatchDataProxy
	{
		/// <summary>Создает runtime объект для интерфейса IDataPatchData</summary>
		/// <returns>IRunTimeInterface</returns>
		public static IRunTimeInterface RunTimeInterface() => RunTimeModelManagerFactory.GetRunTimeInterface(new System.Guid("87eead55-0f34-09b0-26dc-1777843203f7"));
		/// <summary>Создает runtime объект для атрибута Applied</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static IRunTimeAttribute AttributeApplied { get => (IRunTimeAttribute)RunTimeInterface().AllMembers[3]; }
		/// <summary>Создает runtime объект для атрибута DateOfApplied</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static IRunTimeAttribute AttributeDateOfApplied { get => (IRunTimeAttribute)RunTimeInterface().AllMembers[4]; }
		/// <summary>Создает runtime объект для атрибута DateOfCreation</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static IRunTimeAttribute AttributeDateOfCreation { get => (IRunTimeAttribute)RunTimeInterface().AllMembers[5]; }
		/// <summary>Создает runtime объект для атрибута ProductVersion</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static IRunTimeAttribute AttributeProductVersion { get => (IRunTimeAttribute)RunTimeInterface().AllMembers[6]; }
	}
}
