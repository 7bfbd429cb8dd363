/*
 * Static proxy classes each resolve one runtime interface from RunTimeModelManagerFactory by a
 * fixed GUID and expose selected entries of its AllMembers by position, cast to attribute or role
 * types. Every property getter calls RunTimeInterface() again, so the factory is asked on each
 * access and nothing is held here. The indices only work while the order of AllMembers matches the
 * positions written below.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
	using System;
	using Welletec.Polynom.Engine;
	using Welletec.Polynom.Engine.Common;
	using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
	using Welletec.Polynom.Engine.Runtimemodel.Classes;

	public static class IPropertyValueOwnerDataProxy
	{
		/// <summary>
		/// The exposed positions run from 3 to 12: position 3 is read as an attribute and positions
		/// 4 through 12 as roles.
		/// </summary>
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("c6bff849-acbf-4937-a040-b20326e7bcda")); }


		/// <summary>
		/// The explicit interface cast throws InvalidCastException if the member at position 3 does
		/// not implement IRunTimeAttribute, and a null entry comes back as null.
		/// </summary>
		public static IRunTimeAttribute AttributeHash { get { return (IRunTimeAttribute)RunTimeInterface().AllMembers[3];} }
		public static IRunTimeRole RoleRealizedContract { get { return (IRunTimeRole)RunTimeInterface().AllMembers[4];} }
		public static IRunTimeRole RoleContractRealizationData { get { return (IRunTimeRole)RunTimeInterface().AllMembers[5];} }
		public static IRunTimeRole RoleCompatibilityConditions { get { return (IRunTimeRole)RunTimeInterface().AllMembers[6];} }
		public static IRunTimeRole RoleContractPropertySource { get { return (IRunTimeRole)RunTimeInterface().AllMembers[7];} }
		public static IRunTimeRole RoleContractPropValueData { get { return (IRunTimeRole)RunTimeInterface().AllMembers[8];} }
		public static IRunTimeRole RolePropertyQualifier { get { return (IRunTimeRole)RunTimeInterface().AllMembers[9];} }
		public static IRunTimeRole RolePropertyImplementationData { get { return (IRunTimeRole)RunTimeInterface().AllMembers[10];} }
		public static IRunTimeRole RoleDirectFormulaSource { get { return (IRunTimeRole)RunTimeInterface().AllMembers[11];} }
		public static IRunTimeRole RoleOwnerFormulaData { get { return (IRunTimeRole)RunTimeInterface().AllMembers[12];} }

	}
	public static class ISinglePropertyValueOwnerDataProxy
	{
		/// <summary>
		/// Gives only the interface lookup, with no member accessors.
		/// </summary>
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("cfd7e56d-16cd-4985-a2b1-76656087689d")); }
	}
	public static class ICustomPropertyValueOwnerDataProxy
	{
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("91c2fc82-7b2f-4a88-bbb4-7a82d8b98f8e")); }

		/// <summary>
		/// Here the roles sit at the start of AllMembers, positions 0 and 1.
		/// </summary>
		public static IRunTimeRole RolePropDef { get { return (IRunTimeRole)RunTimeInterface().AllMembers[0];} }
		public static IRunTimeRole RoleDirectPropValueData { get { return (IRunTimeRole)RunTimeInterface().AllMembers[1];} }
	}
	public static class IPropertyQualifierDataProxy
	{
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("fc4ff650-dcad-46eb-a3a0-b03a0484b0fa")); }

		/// <summary>
		/// The accessors begin at position 1 and run through 6, each read as a role.
		/// </summary>
		public static IRunTimeRole RoleComparingConditionDefinitionEnd { get { return (IRunTimeRole)RunTimeInterface().AllMembers[1];} }
		public static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier { get { return (IRunTimeRole)RunTimeInterface().AllMembers[2];} }
		public static IRunTimeRole RolePropValueOwnerImpl { get { return (IRunTimeRole)RunTimeInterface().AllMembers[3];} }
		public static IRunTimeRole RolePropertyImplementationData { get { return (IRunTimeRole)RunTimeInterface().AllMembers[4];} }
		public static IRunTimeRole RoleStructureItemTableSettings { get { return (IRunTimeRole)RunTimeInterface().AllMembers[5];} }
		public static IRunTimeRole RoleTableColumnDefinitionData { get { return (IRunTimeRole)RunTimeInterface().AllMembers[6];} }
	}
	public static class IPropertyOwnerDataProxy
	{
		/// <summary>
		/// Like ISinglePropertyValueOwnerDataProxy, gives only the interface lookup by its own
		/// GUID.
		/// </summary>
		public static IRunTimeInterface RunTimeInterface() { return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("6b0ccc9e-b467-4d55-98a0-dea5ceb29162")); }
	}
}
