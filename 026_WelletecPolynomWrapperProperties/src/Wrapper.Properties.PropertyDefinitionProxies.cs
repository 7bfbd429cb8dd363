/*
 * Three static classes each resolve a runtime interface from RunTimeModelManagerFactory by a fixed
 * Guid. The first also exposes five roles taken from fixed positions 14 to 18 of that interface's
 * AllMembers. Every property read repeats the factory lookup, since nothing is cached here.
 */
using System;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.DataLayer;


namespace Welletec.Polynom.Wrapper.Properties
{
	public static class IPropertyDefinitionDataProxy
	{
		// Model member names, for rules set by member name.
		public const string StructureItemTableSettingsRTEName = "StructureItemTableSettings";

		/// <summary>
		/// Each role property below calls this anew, so every role read goes through the factory.
		/// </summary>
		public static IRunTimeInterface RunTimeInterface()
		{			
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("73a2d9f7-105a-7d5c-7b9f-d2a0bf0880d4"));;
		}

		/// <summary>
		/// The cast assumes the member at that index is an IRunTimeRole, and the index must lie
		/// within AllMembers.
		/// </summary>
		public static IRunTimeRole RolePropValues
				{ get { return (IRunTimeRole)RunTimeInterface().AllMembers[14]; } }
		public static IRunTimeRole RoleInPropertySources
				{ get { return (IRunTimeRole)RunTimeInterface().AllMembers[15]; } }
		public static IRunTimeRole RoleInSearchConditions
				{ get { return (IRunTimeRole)RunTimeInterface().AllMembers[16]; } }
		public static IRunTimeRole RoleDirectOwner
				{ get { return (IRunTimeRole)RunTimeInterface().AllMembers[17]; } }
		public static IRunTimeRole RoleDirectPropValueData
				{ get { return (IRunTimeRole)RunTimeInterface().AllMembers[18]; } }
	}


	/// <summary>
	/// This class and the next follow the same lookup with their own Guid but have no role
	/// accessors.
	/// </summary>
	public static class IPropDefCatalogDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{			
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("4e9b6278-3309-f148-31a7-ea2b05caa28c"));;
		}
	}


	public static class IPropDefGroupDataProxy
	{
		public static IRunTimeInterface RunTimeInterface()
		{			
			return RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("58a6c593-91cf-836e-1fa5-92ff45ae97eb"));;
		}
	}
}
