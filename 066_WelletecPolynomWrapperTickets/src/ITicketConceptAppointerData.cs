/*
 * Declares the ticket appointer data contract and a static proxy that reaches its tickets-manager
 * role through the run-time model interface, not through the concrete class.
 */
using Welletec.Polynom.Engine.Concurrency.Data;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Properties;
using System;

namespace Welletec.Polynom.Wrapper.Tickets
{
  /// <summary>
  /// Each call resolves the run-time interface again from the model manager by its Guid.
  /// </summary>
  public static class ITicketConceptAppointerDataProxy
  {
    public static IRunTimeInterface RunTimeInterface()
    {
      return RunTimeModelManagerFactory.GetRunTimeInterface(Guid.Parse("eb17fa22-2859-af1d-6d4a-4beb4b7bc052"));
    }
    /// <summary>
    /// Index 6 must match the position of the tickets-manager role in the interface's member list.
    /// The concrete data class uses the same index.
    /// </summary>
    public static IRunTimeRole RoleTicketsManager { get { return (IRunTimeRole)RunTimeInterface().AllMembers[6]; } }
  }

  /// <summary>
  /// Narrows the inherited TicketsManager role to ITicketsManagerData and adds identifier support.
  /// </summary>
  public interface ITicketConceptAppointerData : IConceptAppointerData, IAbleToHaveIdData
  {
    // roles
    new ITicketsManagerData TicketsManager { get; set; }
  }
}
