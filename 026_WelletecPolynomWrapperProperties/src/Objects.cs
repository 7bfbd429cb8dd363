/*
 * Exposes three static proxies that give typed access to members of run-time interfaces of the
 * Polynom engine model. Each proxy fetches its interface from RunTimeModelManagerFactory by a
 * fixed Guid. Each property then reads one entry of that interface's AllMembers by a fixed
 * position and casts it to a role or an attribute. Nothing is cached, so every property access
 * repeats the interface lookup.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
	using System;

	using Welletec.Polynom.Engine.Runtimemodel.Classes;
	using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
#region IDoublePropertyDefinitionDataProxy
	#region Реализация Интерфейс данных IDoublePropertyDefinitionDataProxy
	public static class IDoublePropertyDefinitionDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{ 
			// A new Guid is parsed from the literal on every call, and the factory is asked again
			// each time rather than the result being stored.
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("08bb6403-511b-ae79-f341-6817e129efc2"));
		}
	
		/// <summary>
		/// Оцениваемые объекты
		/// </summary>
		public static IRunTimeRole RoleMeasureEntity 
		{
			get
			{
				// Position 19 is hard-coded, so if the member order of this interface changes, the
				// cast can fail or return a different role.
				return (IRunTimeRole)RunTimeInterface().AllMembers[19];
			}
		}
 

	}
	#endregion Реализация Интерфейс данных IDoublePropertyDefinitionDataProxy

#endregion IDoublePropertyDefinitionDataProxy

#region IDoublePropertyValueDataProxy
	#region Реализация Интерфейс данных IDoublePropertyValueDataProxy
	public static class IDoublePropertyValueDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{ 
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("106fd37e-d8ca-cabc-bc86-a000852338f4"));
		}
	
		/// <summary>
		/// Единица измерения
		/// </summary>
		public static IRunTimeRole RoleMeasureUnit 
		{
			get
			{
				// Indices 4 and 5 refer to this interface's own member list, not to the lists of
				// the other proxies.
				return (IRunTimeRole)RunTimeInterface().AllMembers[4];
			}
		}
		/// <summary>
		/// Значение свойства
		/// </summary>
		public static IRunTimeRole RoleUnmeasuredDoublePropertyValue 
		{
			get
			{
				return (IRunTimeRole)RunTimeInterface().AllMembers[5];
			}
		}
 

	}
	#endregion Реализация Интерфейс данных IDoublePropertyValueDataProxy

#endregion IDoublePropertyValueDataProxy

#region IUnmeasuredDoublePropertyValueDataProxy
	#region Реализация Интерфейс данных IUnmeasuredDoublePropertyValueDataProxy
	public static class IUnmeasuredDoublePropertyValueDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{ 
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("09afa68b-4f09-625b-1812-e4b8d5bc4c9e"));
		}
	
		/// <summary>
		/// Числовое значение
		/// </summary>
		public static IRunTimeAttribute AttributeValue 
		{
			get
			{
				// In this interface, indices 0 through 4 are read as attributes and index 5 as a
				// role, so the properties follow AllMembers order.
				return (IRunTimeAttribute)RunTimeInterface().AllMembers[0];
			}
		}
		/// <summary>
		/// Минимальное разрешенное значение
		/// </summary>
		public static IRunTimeAttribute AttributeMinValue 
		{
			get
			{
				return (IRunTimeAttribute)RunTimeInterface().AllMembers[1];
			}
		}
		/// <summary>
		/// Максимальное разрешенное значение
		/// </summary>
		public static IRunTimeAttribute AttributeMaxValue 
		{
			get
			{
				return (IRunTimeAttribute)RunTimeInterface().AllMembers[2];
			}
		}
		/// <summary>
		/// Тип представления
		/// </summary>
		public static IRunTimeAttribute AttributeFormatType 
		{
			get
			{
				return (IRunTimeAttribute)RunTimeInterface().AllMembers[3];
			}
		}
		/// <summary>
		/// Хэш
		/// </summary>
		public static IRunTimeAttribute AttributeHash 
		{
			get
			{
				// This getter and IDoublePropertyValueDataProxy.RoleMeasureUnit both use index 4,
				// but they index different interfaces, so they return unrelated members.
				return (IRunTimeAttribute)RunTimeInterface().AllMembers[4];
			}
		}
		/// <summary>
		/// Значения свойства
		/// </summary>
		public static IRunTimeRole RoleDoublePropertyValues 
		{
			get
			{
				return (IRunTimeRole)RunTimeInterface().AllMembers[5];
			}
		}
 

	}
	#endregion Реализация Интерфейс данных IUnmeasuredDoublePropertyValueDataProxy

#endregion IUnmeasuredDoublePropertyValueDataProxy


}
