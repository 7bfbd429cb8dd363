/*
 * Exposes one role of a runtime interface found by a fixed GUID, resolving the interface anew on
 * every access.
 */
using System;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.DataLayer;
using EngineRunTimeModel = Welletec.Polynom.Engine.Runtimemodel;
namespace Welletec.Polynom.Wrapper.Properties
{
public static class IEnumPropertyValueDataProxy
{
#region Public Methods
public static EngineRunTimeModel.Interfaces.IRunTimeInterface RunTimeInterface()
{
	return EngineRunTimeModel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("70a4f83c-d8ce-c6a4-f2e9-1f260bce9eda"));
}
#endregion


#region Public Proxy Properties (roles)
public static EngineRunTimeModel.Interfaces.IRunTimeRole RoleValue
{
	get
	{
		// The interface is cast to a classifier to reach AllMembers, and position 4 must hold a
		// role or the cast throws.
		return (EngineRunTimeModel.Interfaces.IRunTimeRole)((EngineRunTimeModel.Interfaces.IRunTimeClassifier)RunTimeInterface()).AllMembers[4];
	}
}

#endregion

}
}
