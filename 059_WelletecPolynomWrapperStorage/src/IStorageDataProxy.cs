using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Storage
{
	/// <summary>Прокси аттрибутов интерфейса IStorageData</summary>
	public static class IStorageDataProxy
	{
		/// <summary>Создает runtime объект для интерфейса IStorageData</summary>
		/// <returns>IRunTimeInterface</returns>
		public static IRunTimeInterface RunTimeInterface() => RunTimeModelManagerFactory.GetRunTimeInterface(new System.Guid("fb0ef0c6-7353-8231-9f5c-ccc5e8c87d63"));
		/// <summary>Создает runtime объект для атрибута ProductModelLibrary</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static IRunTimeAttribute AttributeProductModelLibrary { get => (IRunTimeAttribute)RunTimeInterface().AllMembers[1]; }
		/// <summary>Создает runtime объект для атрибута CanCreateClassificationItemDuplicate</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static IRunTimeAttribute AttributeCanCreateClassificationItemDuplicate { get => (IRunTimeAttribute)RunTimeInterface().AllMembers[2]; }
		/// <summary>Создает runtime объект для атрибута CanCreatePropertyDefinitionDuplicate</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static IRunTimeAttribute AttributeCanCreatePropertyDefinitionDuplicate { get => (IRunTimeAttribute)RunTimeInterface().AllMembers[3]; }
		/// <summary>Создает runtime объект для атрибута DoRecalculateDoubleAfterMeasureUnitChanged</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static IRunTimeAttribute AttributeDoRecalculateDoubleAfterMeasureUnitChanged { get => (IRunTimeAttribute)RunTimeInterface().AllMembers[4]; }
		/// <summary>Создает runtime объект для атрибута DoAutoCreatePart</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static IRunTimeAttribute AttributeDoAutoCreatePart { get => (IRunTimeAttribute)RunTimeInterface().AllMembers[5]; }
		/// <summary>Создает runtime объект для атрибута ElementFactoryConnectionSettings</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static IRunTimeAttribute AttributeElementFactoryConnectionSettings { get => (IRunTimeAttribute)RunTimeInterface().AllMembers[6]; }
	}
}
