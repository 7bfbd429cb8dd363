/*
 * Gives static access to a runtime interface found by a fixed GUID and to one role among its
 * members. Nothing is cached, so each access repeats the lookup.
 */
using System;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.DataLayer;
using EngineRunTimeModel = Welletec.Polynom.Engine.Runtimemodel;
namespace Welletec.Polynom.Wrapper.Properties
{
public static class IEnumPropertyDefinitionDataProxy
{
#region Public Methods
public static EngineRunTimeModel.Interfaces.IRunTimeInterface RunTimeInterface()
{
	return EngineRunTimeModel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("7bd52f87-2f4e-6f80-c5a3-a82fd35f4f8e"));
}
#endregion


#region Public Proxy Properties (roles)
public static EngineRunTimeModel.Interfaces.IRunTimeRole RoleItems
{
	get
	{
		// Index 19 of AllMembers must hold a role, or the cast throws.
		return (EngineRunTimeModel.Interfaces.IRunTimeRole)((EngineRunTimeModel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[19];
	}
}

#endregion

}
}
