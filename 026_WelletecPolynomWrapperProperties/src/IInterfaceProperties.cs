/*
 * Static proxies resolve runtime interfaces from the runtime model manager factory by fixed GUIDs.
 * They re-resolve on every call and cache nothing.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Sequences;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties 
{
	public static class ISimpleRowPropertyDefinitionItemDataProxy 
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("ccc51ec5-07e1-ac0d-3908-63a2e5b21780")); 
		}

		/// <summary>
		/// Casts the interface to IRunTimeClassifier and returns the second entry (index 1) of
		/// AllMembers. A member of another type raises InvalidCastException.
		/// </summary>
		public static IRunTimeAttribute AttributeValue { get{ return (IRunTimeAttribute)(((IRunTimeClassifier)RunTimeInterface()).AllMembers[1]); } }
	}
		
	public static class ISimpleRowPropertyDefinitionDataProxy 
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("8a5c9b1f-8068-0aaf-7b46-5e7e25665fe4")); 
		}
	}
		
	public static class ISimpleRowPropertyValueDataProxy 
	{
		public static IRunTimeInterface RunTimeInterface()
		{
			return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("7b47fd87-0716-52a8-8a77-1e22fdc2b251")); 
		}
	}
		
}
