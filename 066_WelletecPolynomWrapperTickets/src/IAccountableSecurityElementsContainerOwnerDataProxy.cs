/*
 * Resolves the container-owner interface by a fixed identifier and exposes its single role, the
 * link to the container.
 */
using Welletec.Polynom.Engine.Core.Exceptions;
namespace Welletec.Polynom.Wrapper.Tickets;

public static class IAccountableSecurityElementsContainerOwnerDataProxy
{
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
    {
        return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("51d04380-af07-4676-b45e-f427bf45ece7"));
    }

    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContainer
    {
        get
        {
            // Same position 0 at which ApprovementStageData reads its own container role.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[0];
        }
    }
}
