/*
 * Exposes a runtime interface fetched by a fixed GUID and two roles taken from its member list by
 * position. Each property access calls RunTimeInterface again, so nothing is held between
 * accesses.
 */
using System;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.DataLayer;
using EngineRunTimeModel = Welletec.Polynom.Engine.Runtimemodel;
namespace Welletec.Polynom.Wrapper.Properties
{
public static class IEnumPropertyDefinitionItemDataProxy
{
#region Public Methods
public static EngineRunTimeModel.Interfaces.IRunTimeInterface RunTimeInterface()
{
	return EngineRunTimeModel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("ece82303-1929-39b7-6fe8-a3934f3e6772"));
}
#endregion


#region Public Proxy Properties (roles)
public static EngineRunTimeModel.Interfaces.IRunTimeRole RolePropertyDefinition
{
	get
	{
		// Positions 2 and 3 of AllMembers are fixed here, so a reordered member list would return
		// the wrong role or fail the cast.
		return (EngineRunTimeModel.Interfaces.IRunTimeRole)((EngineRunTimeModel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[2];
	}
}

public static EngineRunTimeModel.Interfaces.IRunTimeRole RoleEnumPropertyValue
{
	get
	{
		return (EngineRunTimeModel.Interfaces.IRunTimeRole)((EngineRunTimeModel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[3];
	}
}

#endregion

}
}
