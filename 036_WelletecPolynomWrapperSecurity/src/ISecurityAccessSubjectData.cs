using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Security
{
	/// <summary>Stored data of a subject rights are given to (a user or a role).</summary>
	public interface ISecurityAccessSubjectData : ICoreObject
	{
	}

	/// <summary>Stored data of an object told when a new role is created.</summary>
	public interface IAwaiterOfRoleCreationEventData : ICoreObject
	{
	}

	/// <summary>
	/// Static access to the run-time interface of <see cref="IAwaiterOfRoleCreationEventData"/>.
	/// </summary>
	public static class IAwaiterOfRoleCreationEventDataProxy
	{
		public static IRunTimeInterface RunTimeInterface() =>
			RunTimeModelManagerFactory.GetRunTimeInterface($"Security.{nameof(IAwaiterOfRoleCreationEventData)}");
	}
}
